using System;

namespace TelreRex.Data
{
    /// <summary>
    /// Class used to represent data about a tour in-game
    /// </summary>
    [Serializable]
    public class Tour : Item
    {
        public string TourNumber;
        public string Colour;
        public int Level;

        public Tour() {}
        public Tour(string number, string colour, string level)
        {
            TourNumber = number;
            Colour = colour;
            // int.Parse throws on null, empty or non-numeric text, so a malformed level stops
            // construction.
            Level = int.Parse(level);
        }
    }
}
