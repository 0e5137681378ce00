/*
 * A skin item that finds its resource by ItemId.
 */
using System;

namespace TelreRex.Data
{
    [Serializable]
    public class NinjaSkin : Item
    {
        public NinjaSkin() {}

        public string GetResourcePath()
        {
            // An ItemId of "red" gives "NinjaSkins/red".
            return "NinjaSkins/" + ItemId;
        }
    }
}
