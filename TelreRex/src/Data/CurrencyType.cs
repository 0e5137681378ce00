/*
 * Currencies a Cost can be priced in, with None first.
 */
namespace TelreRex.Data
{
    public enum CurrencyType
    {
        None, Gold, Gems, RealMoney
    }
}
