using System;

namespace TelreRex.Data
{
    /// <summary>
    /// Represents a cost to get something based on currency type
    /// </summary> 
    [Serializable]
    public class Cost
    {
        /// <summary>
        /// One price entry; an item can list several, one per currency.
        /// </summary>
        public CurrencyType Currency;
        public int Amount;

        public Cost(){}
    }
}
