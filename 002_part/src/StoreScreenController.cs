using System.Linq;
using TelreRex.Data;
using UnityEngine;

/// <summary>
/// The store screen: one daily-deal tile for each catalog club that is sold for gold.
/// </summary>
public class StoreScreenController : MonoBehaviour
{
    [Header("References")]
    public Transform dailyDealContent;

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
}
