using System.Collections.Generic;
using TelreRex.Data;

/// <summary>
/// Keys of the player's saved choices in PlayFab user data.
/// </summary>
public static class SaveDataKeys
{
    public const string CurrentSkin = "CurrentSkin";
    public const string CurrentWeapon = "CurrentWeapon";
    public const string CurrentRangedWeapon = "CurrentRangedWeapon";

    /// <summary>
    /// The key of the current club of a type, "Current" and the type's name, e.g. "CurrentDriver".
    /// </summary>
    public static string ClubTypeToSaveKey(ClubType clubType)
    {
        return "Current" + clubType;
    }

    /// <summary>
    /// Every saved-choice key: one per club type, then the skin and the two weapons.
    /// </summary>
    public static List<string> GetSaveDataKeys()
    {
        var keys = new List<string>();
        foreach (ClubType clubType in System.Enum.GetValues(typeof(ClubType)))
        {
            keys.Add(ClubTypeToSaveKey(clubType));
        }
        keys.Add(CurrentSkin);
        keys.Add(CurrentWeapon);
        keys.Add(CurrentRangedWeapon);
        return keys;
    }
}
