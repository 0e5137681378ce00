/// <summary>
/// Sums three parts into a round score: a stroke bonus from strokes minus par (1 over 25, par 50, 1
/// under 150, 2 or more under 250, else 0), one point per second under 240, and 2 per kill. E.g. 3
/// strokes on par 4, 100 seconds, 5 kills give 150 + 140 + 10 = 300.
/// </summary>
public static class Score
{
    static readonly int fourMinutes = 240;
    public static int GetTotalScore(int strokes, int par, int secondsElasped, int kills)
    {
        int strokeScore = GetStrokesScore(strokes, par);
        int timeScore = GetTimeScore(secondsElasped);
        int enemyScore = GetEnemyScore(kills);
        return strokeScore + timeScore + enemyScore;
    }

    public static int GetStrokesScore(int strokes, int par)
    {
        int overPar = strokes - par;
        if (overPar == 1)
        {
            return 25;
        }
        if (overPar == 0)
        {
            return 50;
        }
        if (overPar == -1)
        {
            return 150;
        }
        if (overPar <= -2)
        {
            return 250;
        }
        return 0;
    }

    public static int GetTimeScore(int secondsPast)
    {
        if (secondsPast < fourMinutes)
        {
            return fourMinutes - secondsPast;
        }
        return 0;
    }

    public static int GetEnemyScore(int kills)
    {
        return kills * 2;
    }
}
