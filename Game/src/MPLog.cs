using UnityEngine;

/// <summary>
/// The multiplayer log: each event with the frame it happened in.
/// </summary>
public static class MPLog
{
    public static void LogFrameEvent(string message)
    {
        Debug.Log("[MP frame " + Time.frameCount + "] " + message);
    }
}
