using TelreRex.Data;
using PlayFab.ClientModels;
using System;

public static class LevelInfo
{ 
    public struct RangedWeaponStats
    {
        public float damage;
        public float speed;
        public float range;
        public float cooldown;
        public float charges;
        public int specialProperty;
        public float spValue;

        public RangedWeaponStats(float damage, float speed, float range, float cooldown,
            float charges, int specialProperty, float spValue)
        {
            this.damage = damage;
            this.speed = speed;
            this.range = range;
            this.cooldown = cooldown;
            this.charges = charges;
            this.specialProperty = specialProperty;
            this.spValue = spValue;
        }

    }

    private const int SkinShardUnlock = 20;
    private const float WeaponLevelInc = 0.01f;
    private const float ClubLevelInc = 0.02f;

    #region SHARD/GOLD METHODS

    /// <summary>
    /// Returns true if both criterias are met for upgrade
    /// </summary>
    public static bool CanUpgrade(int currLevel, int numShards, int gold)
    {
       
        // An item at level L is priced by Upgrades[L], so the table needs one entry past the
        // highest reachable level or this index throws.
        return !(numShards < DataStore.UpgradeData.Upgrades[currLevel].Shards)
            && !(gold < DataStore.UpgradeData.Upgrades[currLevel].Gold);
    }


    /// <summary>
    /// Returns true if both criterias are met for upgrade
    /// </summary>
    public static bool CanUpgrade(ItemInstance item)
    {
        // Reading the level may initialise a missing "Level" entry as a side effect.
        int currLevel = GetItemLevel(item);
        int numShards = DataStore.LocalPlayerData.Inventory.ShardsForItem(item.ItemId);
        int gold = DataStore.LocalPlayerData.Gold;

        int requiredShards = DataStore.UpgradeData.Upgrades[currLevel].Shards;
        int requiredGold = DataStore.UpgradeData.Upgrades[currLevel].Gold; ;
        return !(numShards < requiredShards) && !(gold < requiredGold);
    }

    /// <summary>
    /// Returns true if the player has enough shards for the specified item
    /// </summary>
    public static bool CanUnlock(Item item, out int shardsNeeded)
    {
        int numShards = DataStore.LocalPlayerData.Inventory.ShardsForItem(item.ItemId);
        int gold = DataStore.LocalPlayerData.Gold;
        // Unlocking uses entry 0, while upgrades use the item's level, which starts at 1, so entry
        // 0 is reserved for the first unlock. Gold is read but unlocking checks shards only.
        shardsNeeded = DataStore.UpgradeData.Upgrades[0].Shards;
        return !(numShards < shardsNeeded);

    }

    /// <summary>
    /// Returns true if both criterias are met for upgrade. 
    /// Also returns the required shards and gold for this upgrade.
    /// </summary>
    public static bool CanUpgrade(ItemInstance item, out int shardsNeeded, out int goldNeeded)
    {
        int currLevel = GetItemLevel(item);
        int numShards = DataStore.LocalPlayerData.Inventory.ShardsForItem(item.ItemId);
        int gold = DataStore.LocalPlayerData.Gold;
        shardsNeeded = DataStore.UpgradeData.Upgrades[currLevel].Shards;
        goldNeeded = DataStore.UpgradeData.Upgrades[currLevel].Gold; ;
        return !(numShards < shardsNeeded) && !(gold < goldNeeded);
    }

    public static int ShardsForNextUpgrade(int currentLevel)
    {
        return DataStore.UpgradeData.Upgrades[currentLevel].Shards;
    }

    public static bool CanUnlockSkin(int numShards)
    {
        // Skins use a fixed count of 20 shards instead of the upgrade table.
        return numShards >= SkinShardUnlock;
    }

    public static int ShardsForSkinUnlock()
    {
        return SkinShardUnlock;
    }

    public static void UpgradePrice(int level, out int shardPrice, out int goldPrice)
    {
        shardPrice =  DataStore.UpgradeData.Upgrades[level].Shards;
        goldPrice = DataStore.UpgradeData.Upgrades[level].Gold;
    }

    /// <summary>
    /// Returns upgrade shard and gold prices for upgrading item to next level
    /// </summary>
    public static void UpgradePrice(ItemInstance item, out int shardPrice, out int goldPrice)
    {
        int level = GetItemLevel(item);
        shardPrice = DataStore.UpgradeData.Upgrades[level].Shards;
        goldPrice = DataStore.UpgradeData.Upgrades[level].Gold;
    }
    #endregion

    #region STAT LEVELING

    #region CLUB


    /// <summary>
    /// Returns a stat struct of an instance of an item, based on its level.
    /// If normalize is false, the stats will be a multiplier.
    /// If true, it will be a whole number for ingame representation.
    /// </summary>
    public static ClubStats GetClubLeveledStats(InventoryItem<GolfClub> club, bool normalize)
    {
        int level = GetItemLevel(club.InstanceData);
        // Level 1 gives the catalog values unchanged and each extra level adds 0.02. Example:
        // Power 0.5 at level 3 gives 0.5 + 0.02 * 2 = 0.54, or 54 once normalized.
        ClubStats stats = new ClubStats(club.CatalogData.Power + (ClubLevelInc * (level-1)),
                                        club.CatalogData.Accuracy + (ClubLevelInc * (level-1)),
                                        club.CatalogData.Focus + (ClubLevelInc * (level-1)),
                                        club.CatalogData.TopSpin + (ClubLevelInc * (level-1)),
                                        club.CatalogData.BackSpin + (ClubLevelInc * (level-1)),
                                        club.CatalogData.SpecialProperty,
                                        club.CatalogData.SpecialValue);
        // Normalizing only scales the five levelled stats; the special property and its value are
        // passed through unchanged.
        if (normalize)
        {
            stats.power *= 100;
            stats.accuracy *= 100;
            stats.focus *= 100;
            stats.topSpin *= 100;
            stats.backSpin *= 100;
            return stats;
        }
        else
        {
            return stats;
        }

    }

    /// <summary>
    /// Returns a stat struct of a level up of the item instance.
    /// If normalize is false, the stats will be a multiplier.
    /// If true, it will be a whole number for ingame representation.
    /// </summary>
    public static ClubStats GetClubLevelUpStats(InventoryItem<GolfClub> club, bool normalize)
    {
        int level = GetItemLevel(club.InstanceData);
        // Same formula as the levelled stats, but using the level itself in place of level - 1,
        // which previews the next level.
        ClubStats stats = new ClubStats(club.CatalogData.Power + (ClubLevelInc * level),
                                        club.CatalogData.Accuracy + (ClubLevelInc * level),
                                        club.CatalogData.Focus + (ClubLevelInc * level),
                                        club.CatalogData.TopSpin + (ClubLevelInc * level),
                                        club.CatalogData.BackSpin + (ClubLevelInc * level),
                                        club.CatalogData.SpecialProperty,
                                        club.CatalogData.SpecialValue);
        if (normalize)
        {
            stats.power *= 100;
            stats.accuracy *= 100;
            stats.focus *= 100;
            stats.topSpin *= 100;
            stats.backSpin *= 100;
            return stats;
        }
        else
        {
            return stats;
        }
    }
    #endregion

    #region WEAPON

    /// <summary>
    /// Returns a stat struct of an instance of an item, based on its level.
    /// If normalize is false, the stats will be a multiplier.
    /// If true, it will be a whole number for ingame representation.
    /// </summary>
    public static WeaponStats GetWeaponLeveledStats(InventoryItem<Weapon> weapon, bool normalize)
    {
        int level = GetItemLevel(weapon.InstanceData);

        // Only damage and speed grow with level, by 0.01 each; health is fixed by the catalog.
        WeaponStats stats = new WeaponStats(weapon.CatalogData.Damage + (WeaponLevelInc * (level - 1)),
                                            weapon.CatalogData.Health,
                                            weapon.CatalogData.Speed + (WeaponLevelInc * (level - 1)),
                                            weapon.CatalogData.SpecialProperty,
                                            weapon.CatalogData.SpValue);
        if (normalize)
        {
            stats.damage *= 100;
            // Health is scaled by 100 here as well, even though it never grows with level.
            stats.health *= 100;
            stats.speed *= 100;
            return stats;
        }
        else
        {
            return stats;
        }
    }

    /// <summary>
    /// Returns a stat struct of a level up of the item instance.
    /// If normalize is false, the stats will be a multiplier.
    /// If true, it will be a whole number for ingame representation.
    /// </summary>
    public static WeaponStats GetWeaponLevelUpStats(InventoryItem<Weapon> weapon, bool normalize)
    {
        int level = GetItemLevel(weapon.InstanceData);
        // Same as the levelled stats with the level in place of level - 1; the special property
        // and value are the catalog's.
        WeaponStats stats = new WeaponStats(weapon.CatalogData.Damage + (WeaponLevelInc * level),
                                            weapon.CatalogData.Health,
                                            weapon.CatalogData.Speed + (WeaponLevelInc * level),
                                            weapon.CatalogData.SpecialProperty,
                                            weapon.CatalogData.SpValue);
        if (normalize)
        {
            stats.damage *= 100;
            stats.health *= 100;
            stats.speed *= 100;
            return stats;
        }
        else
        {
            return stats;
        }
    }
    #endregion

    #region RANGED_WEAPON

    public static RangedWeaponStats GetRangedWeaponLeveledStats(InventoryItem<RangedWeapon> rangedWeapon,
                                                                    	bool normalize)
    {
        // Ranged weapon stats do not depend on level or normalize; both this method and the
        // level-up one return the catalog values.
        int level = GetItemLevel(rangedWeapon.InstanceData);


        return new RangedWeaponStats(rangedWeapon.CatalogData.Damage,
                                                              rangedWeapon.CatalogData.Speed,
                                                              rangedWeapon.CatalogData.Range,
                                                              rangedWeapon.CatalogData.Cooldown,
                                                              rangedWeapon.CatalogData.Charges,
                                                              rangedWeapon.CatalogData.SpecialProperty,
                                                              rangedWeapon.CatalogData.SpValue);
    }

    public static RangedWeaponStats GetRangedWeaponLevelUpStats(InventoryItem<RangedWeapon> rangedWeapon,
                                                                   bool normalize)
    {
        int level = GetItemLevel(rangedWeapon.InstanceData);


        return new RangedWeaponStats(rangedWeapon.CatalogData.Damage,
                                                              rangedWeapon.CatalogData.Speed,
                                                              rangedWeapon.CatalogData.Range,
                                                              rangedWeapon.CatalogData.Cooldown,
                                                              rangedWeapon.CatalogData.Charges,
                                                              rangedWeapon.CatalogData.SpecialProperty,
                                                              rangedWeapon.CatalogData.SpValue);
    }
    #endregion

    #endregion

    #region LEVEL

    /// <summary>
    /// Extracts the level from an item instance, and casts to an int. 
    /// Assumes that the instance has customdata["Level"].
    /// </summary>
    public static int GetItemLevel(ItemInstance item)
    {
        // Defaults to 1 when the item has no "Level" entry, so a fresh item is priced and scaled
        // as level 1.
        int level = 1;

        string val;
        if (item.CustomData != null && item.CustomData.TryGetValue("Level", out val))
        {
            // A "Level" value that is not an integer string makes this throw.
            level = Convert.ToInt32(val);
        }
        else
        {
            //This should never happen, but in case... 
            CloudScriptFunctions.InitItemLevel(item);
        }

        return level;
    }
    #endregion
}
