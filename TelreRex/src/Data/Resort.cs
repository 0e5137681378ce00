/*
 * Groups a resort's holes under an ID and a name.
 */
using System;
using System.Collections.Generic;

namespace TelreRex.Data
{
    /// <summary>
    /// Class used to represent a golf resort
    /// </summary>
    [Serializable]
    public class Resort
    {
        public int ID;
        public string Name;
        public List<Hole> Holes;

        /// <summary>
        /// Both constructors create an empty Holes list, so holes can be added without a null
        /// check.
        /// </summary>
        public Resort()
        {
            Holes = new List<Hole>();
        }
        public Resort(int id, string name)
        {
            ID = id;
            Name = name;
            Holes = new List<Hole>();
        }
    }
}
