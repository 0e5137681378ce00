/// <summary>
/// A club's stats at a level, as LevelInfo computes them.
/// </summary>
public struct ClubStats
{
    public float power;
    public float accuracy;
    public float focus;
    public float topSpin;
    public float backSpin;
    public int specialProperty;
    public float specialValue;

    /// <summary>
    /// Takes the seven stats in field order. All are positional, so a call that swaps two of the
    /// same type, such as topSpin and backSpin, still compiles and silently stores the wrong
    /// values.
    /// </summary>
    public ClubStats(float power, float accuracy, float focus, float topSpin, float backSpin, int specialProperty, float specialValue)
    {
        this.power = power;
        this.accuracy = accuracy;
        this.focus = focus;
        this.topSpin = topSpin;
        this.backSpin = backSpin;
        this.specialProperty = specialProperty;
        this.specialValue = specialValue;
    }
}
