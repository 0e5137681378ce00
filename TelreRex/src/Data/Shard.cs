using System;

namespace TelreRex.Data
{
    /// <summary>
    /// Component class to store data about a skin or hot clubs shard
    /// </summary>
    [Serializable]
    public class Shard : Item
    {
        public ShardTypes ShardType;
        /// <summary>
        /// ItemId of the skin, club or weapon this shard belongs to.
        /// </summary>
        public string ShardItemID; // id of skin or club to be shards
        public Shard() {}
        public Shard(ShardTypes type, string id)
        {
            ShardType = type;
            ShardItemID = id;
        }
    }

    public enum ShardTypes
    {
        GolfClub, Skin, Weapon, RangedWeapon
    }
}
