// Stand-in for the PlayFab SDK's settings and error types (PlayFab.PlayFabSettings, PlayFab.PlayFabError).
namespace PlayFab
{
    /// <summary>Client settings; the device id is settable so that a host or test can pick the device.</summary>
    public static class PlayFabSettings
    {
        public static string DeviceUniqueIdentifier { get; set; } = "local-device";
    }

    /// <summary>A failed call's error.</summary>
    public class PlayFabError
    {
        public string ApiEndpoint;
        public string ErrorMessage;

        public string GenerateErrorReport()
        {
            return ApiEndpoint + ": " + ErrorMessage;
        }
    }
}
