/*
 * Fills a scroll list with ClubController tiles for the player's clubs of one type, with one Init
 * method per club type. It keeps the created objects so RefreshSelected can update every tile's
 * selected banner after the current club changes. Each tile is set up as unlocked, since SetClub
 * is called with its default locked value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TelreRex.Data;

public class ClubSelectController : MonoBehaviour
{
    public GameObject clubPrefab;
    private List<GameObject> clubObjects = new List<GameObject>();
    public GameObject content;
    public Text clubType;

    void Start()
    {
        
    }

    public void SetClubType(string clubType)
    {
        // Sets only the heading text; which clubs appear depends on the Init method called.
        this.clubType.text = clubType;
    }

    public void InitDriver()
    {
        foreach( var club in DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.Driver))
        {
            // SetClub runs right after Instantiate, before the tile's Start. This works because
            // SetClub does not use the controllers that Start looks up.
            var obj = Instantiate(clubPrefab, content.transform);
            obj.GetComponent<ClubController>().SetClub(club);
            clubObjects.Add(obj);
        }
    }

    public void InitWood()
    {
        foreach (var club in DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.Wood))
        {
            var obj = Instantiate(clubPrefab, content.transform);
            obj.GetComponent<ClubController>().SetClub(club);
            clubObjects.Add(obj);
        }
    }

    public void InitIron()
    {
        foreach( var club in DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.Iron))
        {
            var obj = Instantiate(clubPrefab, content.transform);
            obj.GetComponent<ClubController>().SetClub(club);
            clubObjects.Add(obj);
        }
    }

    public void InitNinjaIron()
    {
        foreach (var club in DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.NinjaIron))
        {
            var obj = Instantiate(clubPrefab, content.transform);
            obj.GetComponent<ClubController>().SetClub(club);
            clubObjects.Add(obj);
        }
    }

    public void InitWedge()
    {
        foreach (var club in DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.Wedge))
        {
            var obj = Instantiate(clubPrefab, content.transform);
            obj.GetComponent<ClubController>().SetClub(club);
            clubObjects.Add(obj);
        }
    }

    public void InitPutter()
    {
        foreach( var club in DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.Putter))
        {
            var obj = Instantiate(clubPrefab, content.transform);
            obj.GetComponent<ClubController>().SetClub(club);
            clubObjects.Add(obj);
        }
    }

    /// <summary>
    /// Only tiles made by the Init methods are checked, because only they are stored in
    /// clubObjects.
    /// </summary>
    public void RefreshSelected()
    {
        foreach(var obj in clubObjects)
        {
            obj.GetComponent<ClubController>().CheckSelected();
        }
    }
}
