/*
 * Maps two-letter currency codes to CurrencyType values and back.
 */
using System;

namespace TelreRex.Data
{
    /// <summary>
    /// Converts between a string and a CurrencyType enum
    /// </summary>
    public static class CurrencyTypeConverter
    {
        /// <summary>
        /// Matching ignores case, so "gc" or "Gc" both give Gold; any code other than RM, GC or NG
        /// falls through to None.
        /// </summary>
        public static CurrencyType FromString(string currencyString)
        {
            if (currencyString.Equals("RM", StringComparison.OrdinalIgnoreCase))
            {
                return CurrencyType.RealMoney;
            }
            else if (currencyString.Equals("GC", StringComparison.OrdinalIgnoreCase))
            {
                return CurrencyType.Gold;
            }
            else if (currencyString.Equals("NG", StringComparison.OrdinalIgnoreCase))
            {
                return CurrencyType.Gems;
            }
            else
            {
                return CurrencyType.None;
            }
        }
        public static string FromCurrencyType(CurrencyType currencyType)
        {
            switch (currencyType)
            {
                case CurrencyType.Gems:
                    return "NG";
                case CurrencyType.Gold:
                    return "GC";
                case CurrencyType.RealMoney:
                    return "RM";
                default:
                    // None, and any value without a case above, maps to an empty string, which
                    // FromString turns back into None.
                    return "";
            }
        }
    }
}
