/*
 * Holds one player's end-of-round figures, filled by the constructor; FinalScore is not set there
 * and stays 0 until assigned.
 */
using UnityEngine;

public class PlayerStats
{
    public string Name;
    public int FinalScore { get; set; }
    public int Strokes;
    public int NinjasKilled;
    public int CoinsCollected;
    public float BallTraveled;


    public PlayerStats(string name, int strokes, int ninjasKilled, int coinsCollected, float ballTraveled)
    {
        this.Name = name;
        this.Strokes = strokes;
        this.NinjasKilled = ninjasKilled;
        this.CoinsCollected = coinsCollected;
        this.BallTraveled = ballTraveled;
    }
}
