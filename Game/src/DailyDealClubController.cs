/*
 * Shows one daily-deal club tile. SetClub fills in the name, the icon loaded from Resources by
 * item ID, and the gold price. It also keeps the club and the store, so SetClub must run before
 * OnTap can open the compare popup.
 */
using TelreRex.Data;
using UnityEngine;
using UnityEngine.UI;

public class DailyDealClubController : MonoBehaviour
{
    StoreScreenController storeScreenController;

    [Header("References")]
    public Text clubNameText;
    public Text rarityText;
    public Image rarityColor;
    public Image clubImage;
    public Slider collectedSlider;
    public Text collectedText;
    public Text price;

    GolfClub club;

    public void SetClub(GolfClub club, StoreScreenController store)
    {
        this.club = club;

        clubNameText.text = club.DisplayName;
        clubImage.sprite = Resources.Load<Sprite>("ClubIcons/" + club.ItemId);

        // Only a gold price sets the label, and if several gold entries exist the last one wins.
        // If there is none, the label keeps its earlier text.
        foreach (Cost cost in club.CurrencyPrices)
        {
            if (cost.Currency == CurrencyType.Gold)
            {
                price.text = cost.Amount.ToString();
            }
        }

        storeScreenController = store;
    }

    /// <summary>
    /// Opens the store's compare popup for this tile's club.
    /// </summary>
    public void OnTap()
    {
        storeScreenController.OpenPopupCompare(club);
    }
}
