/*
 * Labels a button with a club's display name and, on click, hands that club to the scene's
 * DebugClubSelect.
 */
using UnityEngine;
using UnityEngine.UI;
using TelreRex.Data;

public class ClubDebugButtonController : MonoBehaviour
{
    private GolfClub club;

    public void SetClub(GolfClub c)
    {
        club = c;
        GetComponentInChildren<Text>().text = club.DisplayName;
    }

    public void ButtonClicked()
    {
        FindObjectOfType<DebugClubSelect>().SetClub(club);
    }
}
