/// <summary>
/// Holds the two short currency codes as shared read-only strings.
/// </summary>
public static class CurrencyTypes
{
    public static readonly string CurrencyTypeGold = "GC";
    public static readonly string CurrencyTypeGems = "NG";
}
