/*
 * Holds a golf club's type and shot stats as an inventory item; the full constructor fills them
 * and starts each new club at level 1.
 */
using System;

namespace TelreRex.Data
{
    /// <summary>
    /// Class used to represent data for a golf club
    /// </summary>
    [Serializable]
    public class GolfClub : Item
    {
        public float Power;
        public float Accuracy;
        public float Focus;
        public float TopSpin;
        public float BackSpin;
        public int Level;
        public ClubType ClubType;
        public int SpecialProperty;
        public float SpecialValue;

        public GolfClub() {}
        /// <summary>
        /// Parameters run power, acc, top, back, foc, so focus comes after both spin values, unlike
        /// the field order; callers must follow this order.
        /// </summary>
        public GolfClub(string name, ClubType type, float power, float acc, float top, float back, float foc, int sp, float sv)
        {
            // DisplayName is inherited from Item; ItemId and the other Item fields stay unset
            // here.
            this.DisplayName = name;
            this.ClubType = type;
            this.Power = power;
            this.Accuracy = acc;
            this.Focus = foc;
            this.TopSpin = top;
            this.BackSpin = back;
            this.Level = 1;
            this.SpecialProperty = sp;
            this.SpecialValue = sv;
        }
    }

    /// <summary>
    /// Types of golf clubs
    /// </summary>
    public enum ClubType
    {
        Driver, Iron, Wedge, Putter, NinjaIron, Wood
    }
}
