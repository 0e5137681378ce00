/// <summary>
/// Keeps game data in static properties so any code can reach the local player's data, the nine
/// item catalogs, resort, daily challenge, IAP and upgrade data, and a few numeric settings. The
/// static constructor runs Reset once, so the player data and catalogs exist before first use. Each
/// later Reset call swaps in fresh, empty ones.
/// </summary>
public static class DataStore
{
    public static PlayerData LocalPlayerData { get; set; }

    public static ItemCatalog<TelreRex.Data.GolfClub> ClubCatalog { get; set; }
    public static ItemCatalog<TelreRex.Data.Tour> TourCatalog { get; set; }
    public static ItemCatalog<TelreRex.Data.Chest> ChestCatalog { get; set; }
    public static ItemCatalog<TelreRex.Data.NinjaSkin> SkinCatalog { get; set; }
    public static ItemCatalog<TelreRex.Data.Weapon> WeaponCatalog { get; set; }
    public static ItemCatalog<TelreRex.Data.RangedWeapon> RangedWeaponCatalog { get; set; }
    public static ItemCatalog<TelreRex.Data.Ball> BallCatalog { get; set; }
    public static ItemCatalog<TelreRex.Data.IapItem> IapCatalog { get; set; }
    public static ItemCatalog<TelreRex.Data.Shard> ShardCatalog { get; set; }

    public static ResortData ResortData { get; set; }
    public static DailyChallengeData DailyChallengeData { get; set; }
    public static IAPData IAPData { get; set; }

    /// <summary>
    /// The Key strings are not read within this class; each sits beside the int setting it names.
    /// </summary>
    public static readonly string StarChestStarsRequiredKey = "StarChestStarsRequired";
    public static int StarChestStarsRequired { get; set; }

    public static readonly string EnemyChestEnemiesRequiredKey = "EnemyChestEnemiesRequired";
    public static int EnemyChestEnemiesRequired { get; set; }

    public static UpgradeData UpgradeData { get; set; }

    public static readonly string DailyChallengeGemCostKey = "DailyChallengeGemCost";
    public static int DailyChallengeGemCost { get; set; }

    /// <summary>
    /// Runs before the first access to any member, so LocalPlayerData and every catalog already
    /// exist when callers read them.
    /// </summary>
    static DataStore()
    {
        Reset();
    }

    /// <summary>
    /// Replaces the player data and all nine catalogs with new empty objects. ResortData,
    /// DailyChallengeData, IAPData, UpgradeData and the three int settings keep whatever they held.
    /// </summary>
    public static void Reset()
    {
        LocalPlayerData = new PlayerData();

        ClubCatalog = new ItemCatalog<TelreRex.Data.GolfClub>();
        TourCatalog = new ItemCatalog<TelreRex.Data.Tour>();
        ChestCatalog = new ItemCatalog<TelreRex.Data.Chest>();
        SkinCatalog = new ItemCatalog<TelreRex.Data.NinjaSkin>();
        WeaponCatalog = new ItemCatalog<TelreRex.Data.Weapon>();
        IapCatalog = new ItemCatalog<TelreRex.Data.IapItem>();
        ShardCatalog = new ItemCatalog<TelreRex.Data.Shard>();
        RangedWeaponCatalog = new ItemCatalog<TelreRex.Data.RangedWeapon>();
        BallCatalog = new ItemCatalog<TelreRex.Data.Ball>();
    }
}
