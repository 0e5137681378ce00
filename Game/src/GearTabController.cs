/*
 * Builds the gear tab's club lists on Start: one ClubSelectController list per ClubType value, set
 * up by that type's Init method and then given a locked entry for each catalog club of that type
 * the player does not own. The lists are kept in clubLists so that RefreshSelection can destroy
 * and rebuild all of them, then update the main menu's currency if a MainMenuController exists.
 * While the tab is enabled, a club selection change only makes each list refresh its selected
 * mark.
 */
using System.Collections.Generic;
using System.Linq;
using TelreRex.Data;
using UnityEngine;

/// <summary>
/// The gear tab's clubs: one list per club type, the owned clubs first, then the catalog's other
/// clubs of that type, locked.
/// </summary>
public class GearTabController : MonoBehaviour
{
    [Header("References")]
    public Transform clubListContent;

    [Header("Prefabs")]
    public GameObject clubListPrefab;

    private readonly List<ClubSelectController> clubLists = new List<ClubSelectController>();

    void Start()
    {
        SetClubLists();
    }

    void OnEnable()
    {
        EventManager.OnClubSelectionChanged += OnClubSelectionChanged;
    }

    void OnDisable()
    {
        EventManager.OnClubSelectionChanged -= OnClubSelectionChanged;
    }

    private void SetClubLists()
    {
        // Enum.GetValues returns values in their numeric order, so the lists appear in that order.
        // A ClubType value with no case in the switch still gets a list, just without an Init
        // call.
        foreach (ClubType clubType in System.Enum.GetValues(typeof(ClubType)))
        {
            var clubList = Instantiate(clubListPrefab, clubListContent).GetComponent<ClubSelectController>();
            clubList.SetClubType(clubType.ToString());
            switch (clubType)
            {
                case ClubType.Driver:
                    clubList.InitDriver();
                    break;
                case ClubType.Wood:
                    clubList.InitWood();
                    break;
                case ClubType.Iron:
                    clubList.InitIron();
                    break;
                case ClubType.NinjaIron:
                    clubList.InitNinjaIron();
                    break;
                case ClubType.Wedge:
                    clubList.InitWedge();
                    break;
                case ClubType.Putter:
                    clubList.InitPutter();
                    break;
            }

            foreach (GolfClub club in DataStore.ClubCatalog.GetItems())
            {
                // A catalog club is skipped when any owned club has it as CatalogData, so a club
                // owned at least once never also shows as locked.
                if (club.ClubType == clubType && !DataStore.LocalPlayerData.Inventory.Clubs.Any(owned => owned.CatalogData == club))
                {
                    Instantiate(clubList.clubPrefab, clubList.content.transform).GetComponent<ClubController>().SetClub(club, true);
                }
            }
            clubLists.Add(clubList);
        }
    }

    /// <summary>
    /// Rebuilds the lists, so that an unlock or upgrade shows, and refreshes the shown currency.
    /// </summary>
    public void RefreshSelection()
    {
        foreach (ClubSelectController clubList in clubLists)
        {
            // Destroy takes effect at the end of the frame, so the old lists stay in the hierarchy
            // beside the new ones until then. Clearing clubLists at once keeps them out of later
            // refreshes.
            Destroy(clubList.gameObject);
        }
        clubLists.Clear();
        SetClubLists();

        MainMenuController mainMenu = FindObjectOfType<MainMenuController>();
        if (mainMenu)
        {
            mainMenu.UpdateCurrency();
        }
    }

    private void OnClubSelectionChanged(InventoryItem<GolfClub> club)
    {
        foreach (ClubSelectController clubList in clubLists)
        {
            clubList.RefreshSelected();
        }
    }
}
