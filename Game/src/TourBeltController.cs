using System.Linq;
using TelreRex.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One belt of the tour carousel: shows a resort and the gold price of its tour, and when tapped
/// pays that price and goes to matchmaking.
/// </summary>
public class TourBeltController : MonoBehaviour
{
    [SerializeField] private Text nameText;
    [SerializeField] private Text priceText;

    private Resort _resort;
    private Tour _tour;
    private int _price;

    /// <summary>
    /// Shows the resort; its tour is the catalog tour whose TourNumber is the resort's number, the
    /// zero-based ID plus one, as the leaderboard's "Tour" labels count.
    /// </summary>
    public void SetupResort(Resort resort)
    {
        _resort = resort;
        _tour = DataStore.TourCatalog.GetItems().First(t => t.TourNumber == (resort.ID + 1).ToString());
        _price = _tour.CurrencyPrices.First(c => c.Currency == CurrencyType.Gold).Amount;

        nameText.text = resort.Name;
        priceText.text = _price.ToString();
        GetComponent<Button>().onClick.AddListener(StartTour);
    }

    /// <summary>
    /// Pays the tour's entry fee, then goes to matchmaking for a round in this resort; the tour is
    /// named as MainController.Tours names it ("WhiteBelt"). When the backend refuses the fee, the
    /// player stays on the menu.
    /// </summary>
    public void StartTour()
    {
        FindObjectOfType<PlayFabManager>().PurchaseGolfTour(_tour, () =>
        {
            MainMenuController.SelectedResortID = _resort.ID;
            FindObjectOfType<MainMenuController>().GoToMatchmaking(_price, _tour.Colour + "Belt");
        }, () => { });
    }
}
