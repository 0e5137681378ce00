/*
 * Saves DataStore.ClubCatalog as JSON to one fixed file under Unity's persistent data folder, and
 * loads it back by replacing the catalog.
 */
using System.IO;
using TelreRex.Data;
using Newtonsoft.Json;
using UnityEngine;

public static class DataStoreClubSave
{
    private static string GetClubSavePath()
    {
        return Path.Combine(UnityEngine.Application.persistentDataPath, "DataStoreClubCatalog.json");
    }

    public static void SaveClubs()
    {
        // Overwrites any earlier save.
        File.WriteAllText(GetClubSavePath(), JsonConvert.SerializeObject(DataStore.ClubCatalog));
    }

    public static void LoadClubs()
    {
        // With no file, logs an error and keeps the current catalog.
        if (!File.Exists(GetClubSavePath()))
        {
            Debug.LogError("Can't load clubs, the file doesn't exist: " + GetClubSavePath());
            return;
        }

        DataStore.ClubCatalog = JsonConvert.DeserializeObject<ItemCatalog<GolfClub>>(File.ReadAllText(GetClubSavePath()));
    }
}
