using System.Linq;
using TelreRex.Data;
using UnityEngine;

/// <summary>
/// The store screen: one daily-deal tile for each catalog club that is sold for gold, and the
/// popup that compares a tile's club with the current one.
/// </summary>
public class StoreScreenController : MonoBehaviour
{
    [Header("References")]
    public Transform dailyDealContent;
    [SerializeField] private GameObject comparePopup;

    [Header("Prefabs")]
    public GameObject dailyDealPrefab;

    void Start()
    {
        SetDailyDeals();
    }

    private void SetDailyDeals()
    {
        foreach (GolfClub club in DataStore.ClubCatalog.GetItems())
        {
            if (club.CurrencyPrices.Any(cost => cost.Currency == CurrencyType.Gold))
            {
                Instantiate(dailyDealPrefab, dailyDealContent).GetComponent<DailyDealClubController>().SetClub(club, this);
            }
        }
    }

    /// <summary>
    /// Opens the compare popup for a club on sale against the player's current club of its type;
    /// the popup's buttons buy it.
    /// </summary>
    public void OpenPopupCompare(GolfClub club)
    {
        comparePopup.SetActive(true);
        StoreCompareController compare = comparePopup.GetComponent<StoreCompareController>();
        compare.SetClubs(DataStore.LocalPlayerData.Inventory.CurrentClubs[club.ClubType].CatalogData, club);
        compare.CompareStats();
    }
}
