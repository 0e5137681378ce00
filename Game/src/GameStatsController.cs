using System;
using UnityEngine;

/// <summary>
/// One player's round: strokes, kills, coins, how far the ball travelled and the time taken. The
/// clock runs while the golf timer has started and the round is not over.
/// </summary>
public class GameStatsController : MonoBehaviour
{
    private float elapsedSeconds;
    private GamePlayer player;

    public int Strokes { get; set; }
    public int NinjasKilled { get; set; }
    public int CoinsCollected { get; set; }
    public float BallDistanceTraveled { get; set; }

    public TimeSpan TotalTime
    {
        get { return TimeSpan.FromSeconds(elapsedSeconds); }
    }

    /// <summary>
    /// The round's score by Score's rules, against the current course's par.
    /// </summary>
    public int TotalScore
    {
        get { return Score.GetTotalScore(Strokes, MainController.CourseInfo.par, (int)TotalTime.TotalSeconds, NinjasKilled); }
    }

    void Awake()
    {
        player = this.GetGamePlayer();
    }

    void Update()
    {
        if (player == null || player.IsGameOver)
        {
            return;
        }
        GolfController golfController = player.GolfController;
        if (golfController != null && golfController.IsTimerStarted)
        {
            elapsedSeconds += Time.deltaTime;
        }
    }

    /// <summary>
    /// Counts a coin; a DOUBLECOINS power-up in effect counts it twice.
    /// </summary>
    public void IncCoinsCollected()
    {
        PowerupController powerups = player != null ? player.PowerupController : null;
        CoinsCollected += powerups != null && powerups.IsActive(PickupController.PickupType.DOUBLECOINS) ? 2 : 1;
    }

    public void IncNinjasKilled()
    {
        NinjasKilled++;
    }
}
