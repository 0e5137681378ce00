/*
 * Shows the current golf club and a candidate club side by side in a store comparison popup, and
 * lets the player buy the candidate. SetClubs fills both columns and stores the clubs.
 * CompareStats then colours the candidate's stats against the current ones. The buy buttons pass
 * the stored candidate and a currency to PlayFabManager, and Cancel closes the popup through its
 * PopupController.
 */
using TelreRex.Data;
using UnityEngine;
using UnityEngine.UI;

public class StoreCompareController : MonoBehaviour {
	private MainMenuController mainMenuController;
	private StoreScreenController storeScreenController;
	public Text currName;
	public Text selectName;

	public Text currPower;
	public Text currAcc;

	public Text currTop;
	public Text currBack;
	public Text currFocus;

	public Text selectPower;
	public Text selectAcc;

	public Text selectTop;
	public Text selectBack;
	public Text selectFocus;

	public Text goldPriceText;
	public Text gemPriceText;
	/// <summary>
	/// Filled from the candidate club's price list in SetSelectClub.
	/// </summary>
	int goldPrice;
	int gemPrice;

	private TelreRex.Data.GolfClub currClubItem;
	private TelreRex.Data.GolfClub selectClubItem;
	// Use this for initialization
	void Start () {
		mainMenuController = FindObjectOfType(typeof(MainMenuController)) as MainMenuController;
		storeScreenController = FindObjectOfType<StoreScreenController>();
	}

	public void SetClubs(TelreRex.Data.GolfClub curr, TelreRex.Data.GolfClub selected) {
		SetCurrClub (curr);
		SetSelectClub (selected);
	}

	public void SetCurrClub(TelreRex.Data.GolfClub club) {
		currClubItem = club;
		// Stats are shown as plain numbers; joining each one to an empty string turns it into
		// text.
		currName.text = currClubItem.DisplayName;
		currPower.text = "" + club.Power;
		currAcc.text = "" + club.Accuracy;
		currTop.text = "" + club.TopSpin;
		currBack.text = "" + club.BackSpin;
		currFocus.text = "" + club.Focus;
	}

	public void SetSelectClub(TelreRex.Data.GolfClub club) {
		selectClubItem = club;
		selectName.text = selectClubItem.DisplayName;
		selectPower.text = "" + club.Power;
		selectAcc.text = "" + club.Accuracy;
		selectTop.text = "" + club.TopSpin;
		selectBack.text = "" + club.BackSpin;
		selectFocus.text = "" + club.Focus;

		// Walks every listed cost; if a currency appears twice, the last amount is kept.
		foreach ( Cost cost in club.CurrencyPrices ) {
			if ( cost.Currency == CurrencyType.Gold ) {
				goldPrice = cost.Amount;
			}
			else if ( cost.Currency == CurrencyType.Gems ) {
				gemPrice = cost.Amount;
			}
		}

		// For example, a club listing 500 Gold and 20 Gems shows "500 Gold" and "20 Gems".
		goldPriceText.text = goldPrice + " Gold";
		gemPriceText.text = gemPrice + " Gems";
	}
	/// <summary>
	/// Requires SetClubs to have run first. Equal stats take the current club's colour, so a colour
	/// set by an earlier comparison does not stay.
	/// </summary>
	public void CompareStats() {
		selectPower.color = selectAcc.color = selectTop.color = selectBack.color = selectFocus.color = currPower.color;
		// Each stat is checked the same way: a higher candidate value turns green and a lower one
		// red. For example, candidate power 8 against current power 6 shows green.
		if (selectClubItem.Power > currClubItem.Power) {
			selectPower.color = new Color32(0, 255, 0, 255); // GREEN
		}
		else if (selectClubItem.Power < currClubItem.Power) {
			selectPower.color = new Color32(255, 0, 0, 255); // RED
		}

		if (selectClubItem.Accuracy > currClubItem.Accuracy) {
			selectAcc.color = new Color32(0, 255, 0, 255); // GREEN
		}
		else if (selectClubItem.Accuracy < currClubItem.Accuracy) {
			selectAcc.color = new Color32(255, 0, 0, 255); // RED
		}

		if (selectClubItem.TopSpin > currClubItem.TopSpin) {
			selectTop.color = new Color32(0, 255, 0, 255); // GREEN
		}
		else if (selectClubItem.TopSpin < currClubItem.TopSpin) {
			selectTop.color = new Color32(255, 0, 0, 255); // RED
		}

		if (selectClubItem.BackSpin > currClubItem.BackSpin) {
			selectBack.color = new Color32(0, 255, 0, 255); // GREEN
		}
		else if (selectClubItem.BackSpin < currClubItem.BackSpin) {
			selectBack.color = new Color32(255, 0, 0, 255); // RED
		}

		if (selectClubItem.Focus > currClubItem.Focus) {
			selectFocus.color = new Color32(0, 255, 0, 255); // GREEN
		}
		else if (selectClubItem.Focus < currClubItem.Focus) {
			selectFocus.color = new Color32(255, 0, 0, 255); // RED
		}
	}	

	private void GetCurrClub() {
	}

	public void ClickCancel() {
		// Requires a PopupController on the same object. Closing goes through its exit transition
		// rather than destroying the object here.
		GetComponent<PopupController>().CloseCurrentScreen();
	}

	public void BuyWithGold() {
		// PlayFabManager is looked up on each purchase. The club bought is the one last passed to
		// SetSelectClub.
		FindObjectOfType<PlayFabManager>().PurchaseGolfClub(selectClubItem, CurrencyType.Gold);
	}

	public void BuyWithGems() {
		FindObjectOfType<PlayFabManager>().PurchaseGolfClub(selectClubItem, CurrencyType.Gems);
	}
}
