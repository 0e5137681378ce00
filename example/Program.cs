/*
 * Boots the game without a display: it builds the boot scene, runs frames until the loading screen
 * finishes or shows its connection error, then prints the loaded player's name, gold, gems,
 * equipped items, chests and balls. It returns 1 on either failure and 0 otherwise.
 */
using System;
using System.Linq;
using TelreRex.Data;
using UnityEngine;

/// <summary>
/// The start: the boot scene logs in to the backend and loads the player, then the loading screen
/// and the loaded player are printed.
/// </summary>
public static class Program
{
    public static int Main()
    {
        Debug.Verbose = false;
        BootScene boot = BootScene.Create();
        // False means the frame limit, by default 3600, ran out before either end condition held.
        if (!boot.RunUntilLoaded())
        {
            Console.WriteLine("The loading screen did not finish.");
            return 1;
        }
        // RunUntilLoaded also stops when this popup appears, so a finished run can still be a
        // failure.
        if (boot.ConnectionErrorPopup.activeSelf)
        {
            Console.WriteLine("Loading screen: connection failure");
            return 1;
        }

        PlayerInventory inventory = DataStore.LocalPlayerData.Inventory;
        // An empty label still counts as the login button being shown.
        string loginText = boot.LoginButtonText == "" ? "login button shown" : "login button \"" + boot.LoginButtonText + "\"";
        Console.WriteLine("Loading screen: " + loginText + (PlayFabManager.IsNewPlayer ? " (new player, first-run setup next)" : ""));
        Console.WriteLine("Player: " + PlayFabManager.DisplayName);
        Console.WriteLine("Gold: " + DataStore.LocalPlayerData.Gold + "  Gems: " + DataStore.LocalPlayerData.Gems);
        foreach (ClubType clubType in Enum.GetValues(typeof(ClubType)))
        {
            InventoryItem<GolfClub> club;
            // A club type with nothing equipped leaves club null, which is printed as "none".
            inventory.CurrentClubs.TryGetValue(clubType, out club);
            Console.WriteLine("Club " + clubType + ": " + (club != null ? club.CatalogData.DisplayName : "none"));
        }
        // An unequipped item prints an empty name rather than throwing.
        Console.WriteLine("Skin: " + inventory.CurrentSkin?.CatalogData.DisplayName);
        Console.WriteLine("Melee weapon: " + inventory.CurrentWeapon?.CatalogData.DisplayName);
        Console.WriteLine("Ranged weapon: " + inventory.CurrentRangedWeapon?.CatalogData.DisplayName);
        Console.WriteLine("Chests: " + inventory.Chests.Count + (inventory.Chests.Count > 0 ? " (" + string.Join(", ", inventory.Chests.Select(c => c.CatalogData.DisplayName)) + ")" : ""));
        Console.WriteLine("Balls: " + string.Join(", ", inventory.Balls.Select(b => b.CatalogData.DisplayName + " x" + b.InstanceData.RemainingUses)));
        return 0;
    }
}
