/*
 * Fills a card with a club's type name and its icon from Resources/ClubIcons, falling back to
 * DefaultClub when no sprite matches the club's ItemId; missing UI references are skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClubCardController : MonoBehaviour
{
    private TelreRex.Data.GolfClub club;
    public Text clubName;
    public Image clubIcon;

    void Start()
    {
        
    }

    public void SetClub(TelreRex.Data.GolfClub club)
    {
        this.club = club;
        if (clubName)
        {
            clubName.text = club.ClubType.ToString();
        }
        var icon = Resources.Load<Sprite>("ClubIcons/"+club.ItemId);
        if (!icon)
        {
            icon = Resources.Load<Sprite>("ClubIcons/DefaultClub");
        }
        if (clubIcon)
        {
            clubIcon.sprite = icon;
        }
    }
}
