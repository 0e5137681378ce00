using System;
using System.Collections.Generic;

namespace TelreRex.Data
{
    /// <summary>
    /// Class representing an item in PlayFab's inventory
    /// </summary>
    [Serializable]
    public class Item
    {
        /// <summary>
        /// Key used to look items up; NinjaSkin also builds its resource path from it.
        /// </summary>
        public string ItemId;
        /// <summary>
        /// Expected to hold one of the ItemClass constants so the matching subclass can be chosen.
        /// </summary>
        public string ItemClass;
        public string DisplayName;
        public string Description;
        /// <summary>
        /// May be null when an item has no prices.
        /// </summary>
        public IList<Cost> CurrencyPrices;
    }

    /// <summary>
    /// Static class storing item classes to make comparing them simple.
    /// </summary>
    public static class ItemClass
    {
        public const string GolfClub = "GolfClub";
        public const string Tour = "Tour";
        public const string CurrencyBundle = "CurrencyBundle";
        public const string Chest = "Chest";
        public const string NinjaSkin = "NinjaSkin";
        public const string Weapon = "Weapon";
        public const string IAP = "IAP";
        public const string Shard = "Shard";
        public const string RangedWeapon = "RangedWeapon";
        public const string Ball = "Ball";
    }
}
