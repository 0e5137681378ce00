using UnityEngine;

/// <summary>
/// A countdown: while started, the time remaining falls with real time and stops at zero.
/// </summary>
public class Timer
{
    private float remaining;
    private float setAt;

    public Timers.TimerState CurrentState { get; set; }

    public float TimeRemaining
    {
        get
        {
            if (CurrentState != Timers.TimerState.Started)
            {
                return remaining;
            }
            return Mathf.Max(0f, remaining - (Time.realtimeSinceStartup - setAt));
        }
        set
        {
            remaining = value;
            setAt = Time.realtimeSinceStartup;
        }
    }
}
