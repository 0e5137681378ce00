/*
 * Describes one hole of a resort: its par, an asset path and its wind speed bounds.
 */
using System;

namespace TelreRex.Data
{
    /// <summary>
    /// Represents a hole in a resort
    /// </summary>
    [Serializable]
    public class Hole
    {
        public int ID;
        public string Name;
        public string Path;
        public int Par;
        public int MinWindSpeed;
        public int MaxWindSpeed;

        public Hole() {}
        /// <summary>
        /// The wind bounds are stored as given, with no check that the minimum is below the
        /// maximum.
        /// </summary>
        public Hole(int id, string name, string path, int par, int minWindSpeed, int maxWindSpeed)
        {
            this.ID = id;
            this.Name = name;
            this.Path = path;
            this.Par = par;
            this.MinWindSpeed = minWindSpeed;
            this.MaxWindSpeed = maxWindSpeed;
        }
    }
}
