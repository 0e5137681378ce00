/*
 * A debug panel for choosing one club of each type for offline play. Start sorts every catalog
 * club into per-type lists and adds a button under each type's content area, handing each button
 * its club. SetClub records the chosen club for its type and shows the club's name. AcceptButton
 * fills any type left unchosen with an offline club, hands all six to the local player's golf
 * controller and hides the panel. CloseButton hides the panel without applying anything.
 */
using System.Collections.Generic;
using TelreRex;
using TelreRex.Data;
using UnityEngine;
using UnityEngine.UI;

public class DebugClubSelect : MonoBehaviour
{
    /// <summary>
    /// These per-type lists are filled only in Start and used only to build the buttons.
    /// </summary>
    List<GolfClub> drivers = new List<GolfClub>();
    List<GolfClub> woods = new List<GolfClub>();
    List<GolfClub> irons = new List<GolfClub>();
    List<GolfClub> ninjaIrons = new List<GolfClub>();
    List<GolfClub> wedges = new List<GolfClub>();
    List<GolfClub> putters = new List<GolfClub>();

    /// <summary>
    /// The current pick for each type, which stays null until SetClub or SetOfflineClubs fills it.
    /// </summary>
    GolfClub driver;
    GolfClub iron;
    GolfClub ninjaIron;
    GolfClub wood;
    GolfClub wedge;
    GolfClub putter;

    public GameObject DebugClubPrefab;

    [Header("Club Contents")]
    public GameObject driversContent;
    public GameObject woodContent;
    public GameObject ironContent;
    public GameObject ninjaIronContent;
    public GameObject wedgeContent;
    public GameObject putterContent;

    [Header("Club Text")]
    public Text driverText, woodText, ironText, ninjaIronText, wedgeText, putterText;

	void Start ()
    {
        foreach(GolfClub gc in DataStore.ClubCatalog.GetItems())
        {
            // A club type outside these six cases is skipped and gets no button.
            switch (gc.ClubType)
            {
                case ClubType.Driver:
                    drivers.Add(gc);
                    break;

                case ClubType.Wood:
                    woods.Add(gc);
                    break;

                case ClubType.Iron:
                    irons.Add(gc);
                    break;

                case ClubType.NinjaIron:
                    ninjaIrons.Add(gc);
                    break;

                case ClubType.Wedge:
                    wedges.Add(gc);
                    break;

                case ClubType.Putter:
                    putters.Add(gc);
                    break;
            }
        }

        foreach(GolfClub gc in drivers)
        {
            // The prefab must carry a ClubDebugButtonController; otherwise GetComponent returns
            // null and the SetClub call that follows throws.
            GameObject newClub = Instantiate(DebugClubPrefab, driversContent.transform);
            ClubDebugButtonController cdbc = newClub.GetComponent<ClubDebugButtonController>();
            cdbc.SetClub(gc);
        }

        foreach (GolfClub gc in woods)
        {
            GameObject newClub = Instantiate(DebugClubPrefab, woodContent.transform);
            ClubDebugButtonController cdbc = newClub.GetComponent<ClubDebugButtonController>();
            cdbc.SetClub(gc);
        }

        foreach (GolfClub gc in irons)
        {
            GameObject newClub = Instantiate(DebugClubPrefab, ironContent.transform);
            ClubDebugButtonController cdbc = newClub.GetComponent<ClubDebugButtonController>();
            cdbc.SetClub(gc);
        }

        foreach (GolfClub gc in ninjaIrons)
        {
            GameObject newClub = Instantiate(DebugClubPrefab, ninjaIronContent.transform);
            ClubDebugButtonController cdbc = newClub.GetComponent<ClubDebugButtonController>();
            cdbc.SetClub(gc);
        }

        foreach (GolfClub gc in wedges)
        {
            GameObject newClub = Instantiate(DebugClubPrefab, wedgeContent.transform);
            ClubDebugButtonController cdbc = newClub.GetComponent<ClubDebugButtonController>();
            cdbc.SetClub(gc);
        }

        foreach (GolfClub gc in putters)
        {
            GameObject newClub = Instantiate(DebugClubPrefab, putterContent.transform);
            ClubDebugButtonController cdbc = newClub.GetComponent<ClubDebugButtonController>();
            cdbc.SetClub(gc);
        }
    }

    public void SetOfflineClubs()
    {
        // A local player must exist when this runs, because its golf controller receives the
        // clubs.
        GolfController golfController = GamePlayerManager.LocalPlayer.GolfController;

        // Only empty slots get an offline club, so a club picked earlier is kept. An offline club,
        // once created, stays in its field, so a later accept reuses it. For example, picking only
        // a driver gives that driver plus five offline clubs.
        if (driver == null)
        {
            // Every offline club gets the same numeric arguments; only the name and club type
            // differ.
            driver = new GolfClub("Offline Driver", ClubType.Driver, 1, 1, 1, 1, 1, 0, 0);
        }

        if (wood == null)
        {
            wood = new GolfClub("Offline Wood", ClubType.Wood, 1, 1, 1, 1, 1, 0, 0);
        }

        if (iron == null)
        {
            iron = new GolfClub("Offline Iron", ClubType.Iron, 1, 1, 1, 1, 1, 0, 0);
        }

        if(ninjaIron == null)
        {
            ninjaIron = new GolfClub("Offline Ninja Iron", ClubType.NinjaIron, 1, 1, 1, 1, 1, 0, 0);
        }

        if (wedge == null)
        {
            wedge = new GolfClub("Offline Wedge", ClubType.Wedge, 1, 1, 1, 1, 1, 0, 0);
        }

        if (putter == null)
        {
            putter = new GolfClub("Offline Putter", ClubType.Putter, 1, 1, 1, 1, 1, 0, 0);
        }

        // The clubs are passed in the order driver, wood, iron, ninja iron, wedge, putter.
        golfController.SetDebugGolfClubs(driver, wood, iron, ninjaIron, wedge, putter);
    }

    public void SetClub(GolfClub club)
    {
        // A club whose type matches none of these cases changes nothing.
        switch (club.ClubType)
        {
            case ClubType.Driver:
                driver = club;
                driverText.text = club.DisplayName;
                break;

            case ClubType.Wood:
                wood = club;
                woodText.text = club.DisplayName;
                break;

            case ClubType.Iron:
                iron = club;
                ironText.text = club.DisplayName;
                break;

            case ClubType.NinjaIron:
                ninjaIron = club;
                ninjaIronText.text = club.DisplayName;
                break;

            case ClubType.Wedge:
                wedge = club;
                wedgeText.text = club.DisplayName;
                break;

            case ClubType.Putter:
                putter = club;
                putterText.text = club.DisplayName;
                break;
        }
    }

    public void CloseButton()
    {
        gameObject.SetActive(false);
    }

    public void AcceptButton()
    {
        // The picks are applied before the panel hides, so chosen and offline clubs reach the golf
        // controller even when nothing was picked.
        SetOfflineClubs();
        gameObject.SetActive(false);
    }
}
