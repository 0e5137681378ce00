using PlayFab;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Contains methods to check and 
/// level up the player's level.
/// </summary>
public static class Leveling
{

    /// <summary>
    /// Returns the player's level, represented by the number of exp they have.
    /// </summary>
    public static int GetLevelFromExp(int exp)
    {
        int playerLevel = 0;
        if (exp < 30)
        {
            playerLevel = 1;
        }
        else if (exp >= 30 && exp < 80)
        {
            playerLevel = 2;
        }
        else
        {

            // The loop stops before level 200, so exp at or above the level-199 threshold leaves
            // playerLevel at 0.
            for (int level = 2; level < 200; level++)
            {
                // Threshold for reaching level: (level-1)(level-2)*25 + 30. Example: level 3 needs
                // 80 and level 4 needs 180.
                int threshold = (level - 1) * (level - 2) * 25 + 30;
                if (exp < threshold)
                {
                    // The first threshold above exp belongs to the next level, so the player is
                    // one level below it. Example: 100 exp stops at level 4 (180), giving 3.
                    playerLevel = level - 1;
                    break;
                    
                }
            }
        }
        return playerLevel;
    }

    /// <summary>
    /// Returns the amount of exp the player holds at a certain level.
    /// </summary>
    public static int GetExpForLevel(int level)
    {
        int exp = 0;

        // Level 1 starts from zero; the formula would give 30 for it.
        if (level == 1)
        {
            exp = 0;
        }
        else
        {
            exp = (level - 1) * (level - 2) * 25 + 30;
        }

        return exp;
    }

    public static int GetExpForLevelUp(int level)
    {
        int exp = 0;

        if (level == 1)
        {
            // Level 1 to 2 costs 30. Example: 3 to 4 costs 180 - 80 = 100.
            exp = 30;
        }
        else
        {
            int current = GetExpForLevel(level);
            int next = GetExpForLevel(level + 1);

            exp = next - current;
        }

        return exp;
    }
}
