using System;

namespace TelreRex.Data
{
    /// <summary>
    /// Class used to represent data for a melee weapon
    /// </summary>
    [Serializable]
    public class Weapon : Item
    {
        public float Damage;
        public float Health;
        public float Speed;
        public int SpecialProperty;
        /// <summary>
        /// Strength of the effect selected by SpecialProperty.
        /// </summary>
        public float SpValue;
    }
}
