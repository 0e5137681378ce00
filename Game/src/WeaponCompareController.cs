/*
 * Shows two weapons side by side in a popup and lets the player equip the selected one.
 * SetCurrWeapon and SetSelectWeapon each store an inventory item and fill their panel with the
 * item's leveled stats and icon. CompareStats then works out both stat sets again and colours the
 * selected panel's values against the current ones. ClickAccept saves the selected weapon through
 * PlayFabManager, refreshes the weapon screen and closes the popup.
 */
using TelreRex.Data;
using UnityEngine;
using UnityEngine.UI;

public class WeaponCompareController : MonoBehaviour {
	private MainMenuController mainMenuController;
	private WeaponScreenController weaponScreenController;

	[Header("Current Club")]
	public GameObject current;
	public Text currName;
	public Image currIcon;

	public Text currDamage;
	public Text currHealth;
	public Text currSpeed;

	[Header("Selected Club")]
	public GameObject selected;
	public Text selectName;
	public Image selectIcon;

	public Text selectDamage;
	public Text selectHealth;
	public Text selectSpeed;

	[Header("Buttons")]
	public Button equipButton;

	/// <summary>
	/// Both items are kept so CompareStats can recompute stats from them; CompareStats reads both,
	/// so each setter must have run first.
	/// </summary>
	private InventoryItem<Weapon> currWeaponItem;
	private InventoryItem<Weapon> selectWeaponItem;
	// Use this for initialization
	void Start () {
		mainMenuController = FindObjectOfType(typeof(MainMenuController)) as MainMenuController;
		weaponScreenController = FindObjectOfType<WeaponScreenController>();

	}

	public void SetCurrWeapon(InventoryItem<Weapon> weap) {
		currWeaponItem = weap;
		currName.text = currWeaponItem.CatalogData.DisplayName;

	    // Stats are shown at the weapon's current level rather than its base catalog values.
	    WeaponStats stats = LevelInfo.GetWeaponLeveledStats(weap,true);
		// The format "0.##" prints at most two decimals and drops trailing zeros, so 12.50 shows
		// as 12.5 and 3.0 shows as 3.
		currDamage.text = stats.damage.ToString("0.##");
		currHealth.text = stats.health.ToString("0.##");
		currSpeed.text = stats.speed.ToString("0.##");
		// Icons are loaded from the WeaponIcons Resources folder by catalog ItemId, so each weapon
		// needs a sprite of that exact name there.
		currIcon.sprite = Resources.Load<Sprite>( "WeaponIcons/" + weap.CatalogData.ItemId );

	}

	public void SetSelectWeapon(InventoryItem<Weapon> weap) {
		selectWeaponItem = weap;
		selectName.text = selectWeaponItem.CatalogData.DisplayName;

	    // The same true flag as in SetCurrWeapon is passed, so both panels are leveled the same
	    // way and compare fairly.
	    WeaponStats stats = LevelInfo.GetWeaponLeveledStats(weap,true);
		selectDamage.text = stats.damage.ToString("0.##");
		selectSpeed.text = stats.speed.ToString("0.##");
		selectHealth.text = stats.health.ToString("0.##");
		selectIcon.sprite = Resources.Load<Sprite>("WeaponIcons/" + weap.CatalogData.ItemId);
	}

	/// <summary>
	/// The stats are worked out again from the stored items, so both SetCurrWeapon and
	/// SetSelectWeapon must have run. Equal values leave the colour unchanged.
	/// </summary>
	public void CompareStats() {

	    WeaponStats currStats = LevelInfo.GetWeaponLeveledStats(currWeaponItem,true);
	    WeaponStats selStats = LevelInfo.GetWeaponLeveledStats(selectWeaponItem,true);

		// Only the selected panel is coloured: green where it beats the current weapon, red where
		// it falls short.
		if (selStats.damage > currStats.damage) {
			selectDamage.color = new Color32(0, 255, 0, 255); // GREEN
		}
		else if (selStats.damage < currStats.damage) {
			selectDamage.color = new Color32(255, 0, 0, 255); // RED
		}

		if (selStats.health > currStats.health) {
			selectHealth.color = new Color32(0, 255, 0, 255); // GREEN
		}
		else if (selStats.health < currStats.health) {
			selectHealth.color = new Color32(255, 0, 0, 255); // RED
		}

		if (selStats.speed > currStats.speed) {
			selectSpeed.color = new Color32(0, 255, 0, 255); // GREEN
		}
		else if (selStats.speed < currStats.speed) {
			selectSpeed.color = new Color32(255, 0, 0, 255); // RED
		}
	}	

	private void GetCurrClub() {
	}

	public void ClickCancel() {
		GetComponent<PopupController>().CloseCurrentScreen();
	}

	/// <summary>
	/// Does nothing without a PlayFabManager or a selected weapon.
	/// </summary>
	public void ClickAccept() {
		PlayFabManager pfm = FindObjectOfType<PlayFabManager>();
		if( pfm == null || selectWeaponItem == null ) return;

		pfm.SaveCurrentWeapon( selectWeaponItem );

	    // Force refresh
		WeaponScreenController weapTab = FindObjectOfType<WeaponScreenController>();
		// The weapon screen is refreshed before ClickCancel closes this popup through
		// PopupController.
		weapTab.RefreshSelection();

		ClickCancel();
	}

}
