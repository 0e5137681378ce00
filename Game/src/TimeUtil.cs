using System;

/// <summary>
/// Conversions of the server's times.
/// </summary>
public static class TimeUtil
{
    /// <summary>
    /// Milliseconds since the Unix epoch as a UTC time, e.g. 86400000 gives 2 January 1970.
    /// </summary>
    public static DateTime ConvertEpoch(long msSinceEpoch)
    {
        return DateTimeOffset.FromUnixTimeMilliseconds(msSinceEpoch).UtcDateTime;
    }
}
