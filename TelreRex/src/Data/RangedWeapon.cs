using System;

namespace TelreRex.Data
{
    /// <summary>
    /// Class used to represent data for a ranged weapon
    /// </summary>
    [Serializable]
    public class RangedWeapon : Item
    {
        public float Damage;
        public float Range;
        public float Speed;
        public float Cooldown;
        public int Charges;
        public int SpecialProperty;
        /// <summary>
        /// Strength of the effect selected by SpecialProperty.
        /// </summary>
        public float SpValue;
    }
}
