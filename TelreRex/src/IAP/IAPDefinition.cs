using System;

namespace TelreRex.IAP
{
    /// <summary>
    /// Class for defining data for an In-App Purchase
    /// </summary>
    [Serializable]
    public class IAPDefinition
    {
        public string ProductID; // product id for the platform store upload
        public string CurrencyType; // the currency to give (gold, gems)
        /// <summary>
        /// Plain int, so a zero or negative amount is not rejected here.
        /// </summary>
        public int CurrencyAmount; // how much currency to give (100, 250, 500, etc.)

        /// <summary>
        /// Parameterless constructor kept so serializers can create the object before filling
        /// fields.
        /// </summary>
        public IAPDefinition()
        {
        }

        public IAPDefinition(string productID, string currencyType, int currencyAmount)
        {
            ProductID = productID;
            CurrencyType = currencyType;
            CurrencyAmount = currencyAmount;
        }
    }
}
