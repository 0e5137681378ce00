/*
 * Shows a weapon's current and next-level stats, its upgrade costs and an equip option, and sends
 * upgrade requests. SetWeapon fills every field from the weapon and the local player's data. It
 * must run before UpgradeWeapon or EquipWeapon use the stored weapon. UpgradeWeapon sends one
 * request at a time and has the weapon screen refresh when the request finishes, whether it
 * succeeded or failed.
 */
using TelreRex.Data;
using UnityEngine;
using UnityEngine.UI;

public class WeaponUpgradePopup : MonoBehaviour
{
    [Header( "References" )]
    [SerializeField] private Text weaponName;
    [SerializeField] private Image weaponAvatar;
    [SerializeField] private Text damageStat;
    [SerializeField] private Text damageStatNew;
    [SerializeField] private Text healthStat;
    [SerializeField] private Text healthStatNew;
    [SerializeField] private Text speedStat;
    [SerializeField] private Text speedStatNew;
    [SerializeField] private Text shardCost;
    [SerializeField] private Text goldCost;
    [SerializeField] private Text currLevelText;
    [SerializeField] private Text upgradeLevelText;
    [SerializeField] private Button upgradeButton;
    [SerializeField] private Button equipButton;

    private InventoryItem<Weapon> _weapon;
    private bool isWaitingForServer;

    private WeaponStats currStats;
    private WeaponStats upgradeStats;

    /// <summary>
    /// Pairs what the player owns with what the next upgrade costs, for one resource.
    /// </summary>
    private struct UpgradeCost
    {
        public int Owned;
        public int Cost;
    }

    private UpgradeCost _shards;
    private UpgradeCost _gold;

    public void SetWeapon( InventoryItem<Weapon> weapon )
    {
        _weapon = weapon;

        weaponName.text = weapon.CatalogData.DisplayName;
        weaponAvatar.sprite = Resources.Load<Sprite>( "WeaponIcons/" + weapon.CatalogData.ItemId );
        currLevelText.text = LevelInfo.GetItemLevel( weapon.InstanceData ).ToString();    

        WeaponStats weapStats = LevelInfo.GetWeaponLeveledStats( weapon, true );
	    upgradeStats = LevelInfo.GetWeaponLevelUpStats( weapon, true );
        // The format "0.##" drops trailing zeros and keeps at most two decimals: 12.5 shows as
        // 12.5, 3.456 as 3.46 and 4.0 as 4.
        damageStat.text = weapStats.damage.ToString("0.##");
        damageStatNew.text = upgradeStats.damage.ToString("0.##");

        healthStat.text = weapStats.health.ToString("0.##");
        healthStatNew.text = upgradeStats.health.ToString("0.##");

        speedStat.text = weapStats.speed.ToString("0.##");
        speedStatNew.text = upgradeStats.speed.ToString("0.##");

        _shards.Owned = DataStore.LocalPlayerData.Inventory.ShardsForItem(weapon.CatalogData);
        _gold.Owned = DataStore.LocalPlayerData.Gold;

        // UpgradePrice writes both costs through out parameters straight into the structs.
        LevelInfo.UpgradePrice(weapon.InstanceData, out _shards.Cost, out _gold.Cost);

        shardCost.text = _shards.Owned + "/" + _shards.Cost;
        goldCost.text = _gold.Owned + "/" + _gold.Cost;

        int itemLevel = LevelInfo.GetItemLevel( weapon.InstanceData );
        currLevelText.text = itemLevel.ToString();
        // The next level is always shown as the current level plus one.
        upgradeLevelText.text = (itemLevel + 1).ToString();


        // Can we afford the upgrade? The popup is reused, so the button is switched on again first.
        upgradeButton.interactable = true;
        // Both resources must cover their costs for the button to stay on. Owning 3 of 5 shards
        // shows "3/5" in red and disables upgrading even when there is enough gold.
        if( _shards.Owned >= _shards.Cost )
        {
            shardCost.color = Color.green;
        }
        else
        {
            shardCost.color = Color.red;
            upgradeButton.interactable = false;
        }

        if( _gold.Owned >= _gold.Cost )
        {
            goldCost.color = Color.green;
        }
        else
        {
            goldCost.color = Color.red;
            upgradeButton.interactable = false;
        }

        // The equip button is hidden when this weapon compares equal to the one currently
        // equipped.
        if( DataStore.LocalPlayerData.Inventory.CurrentWeapon == weapon )
        {
            equipButton.gameObject.SetActive( false );
        }
        else
        {
            equipButton.gameObject.SetActive( true );
        }
    }

	public void UpgradeWeapon() {

        if( isWaitingForServer ) return;
        isWaitingForServer = true;

        // Looked up before the request so both callbacks can refresh the same screen.
        WeaponScreenController weaponTab = FindObjectOfType<WeaponScreenController>();

        CloudScriptFunctions.UpgradeItem(
            DataStore.LocalPlayerData.Inventory.GetShardItem( _weapon.CatalogData ),
            TelreRex.Data.ShardTypes.Weapon, () => 
            {
                // Success and failure both clear the flag and refresh, so the popup accepts
                // another upgrade afterwards.
                isWaitingForServer = false;
                weaponTab.RefreshSelection();
            }, 
            () => 
            {
                isWaitingForServer = false;
                weaponTab.RefreshSelection();
            }
        );
    }

    public void EquipWeapon()
    {
        MainMenuController mainMenu = FindObjectOfType<MainMenuController>();
        // The weapon is handed to MainMenuController.CompareWeapons rather than changing the
        // inventory here.
        mainMenu.CompareWeapons( _weapon );
    }
}
