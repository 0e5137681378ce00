/*
 * Builds the weapon screen, which lists either melee or ranged weapons in one shared content area
 * and shows the stats of the equipped one. Each tab switch destroys the buttons of both tabs. It
 * then spawns a button for every owned weapon, followed by one for each catalog weapon not owned,
 * and remembers the tab so RefreshSelection can rebuild the same view. When an owned weapon
 * matches the one currently equipped, its icon, name and leveled stats fill the matching info
 * panel. For melee, the preview ninja model is given that weapon too.
 */
using System.Collections.Generic;
using TelreRex.Data;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class WeaponScreenController : MonoBehaviour
{
    [Header("References")]
    public Transform weaponContent;
    [SerializeField] private GameObject meleeWeaponInfo;
    [SerializeField] private GameObject rangedWeaponInfo;
    
    [Header("Prefabs")] 
    
    public GameObject weaponPrefab;
    [SerializeField] private GameObject rangedWeaponPrefab;

    [Header("Melee Weapon Stats")]
    [FormerlySerializedAs("weaponImage")] public Image meleeImage;
    [FormerlySerializedAs("nameText")] public Text meleeNameText;
    [FormerlySerializedAs("damageText")] public Text meleeDamageText;
    [FormerlySerializedAs("healthText")] public Text meleeHealthText;
    [FormerlySerializedAs("speedText")] public Text meleeSpeedText;

    [Header("Ranged Weapon Stats")]
    [SerializeField] private Image rangedImage;
    [SerializeField] private Text rangedNameText;
    [SerializeField] private Text rangedDamageText;
    [SerializeField] private Text rangedSpeedText;
    [SerializeField] private Text rangedRangeText;
    [SerializeField] private Text rangedCooldownText;
    [SerializeField] private Text rangedChargesText;

    /// <summary>
    /// Buttons currently spawned for each tab; only one list is populated at a time because every
    /// rebuild clears both.
    /// </summary>
    private readonly List<WeaponController> _meleeWeapons = new List<WeaponController>();
    private readonly List<RangedWeaponButtonController> _rangedWeapons = new List<RangedWeaponButtonController>();
    /// <summary>
    /// Preview model on the main menu ninja, found once in Start.
    /// </summary>
    private NinjaModelController _ninjaModel;
    /// <summary>
    /// Last tab built; RefreshSelection uses it to rebuild the same view.
    /// </summary>
    private Tabs _currentTab;

    private void Start()
    {
        var ninja = FindObjectOfType<MainMenuController>().ninja;
        // Must be found before SetMeleeWeapons, which may pass the equipped weapon to the model.
        _ninjaModel = ninja.GetComponentInChildren<NinjaModelController>();
        SetMeleeWeapons();
    }

    public void SetMeleeWeapons()
    {
        // Both lists are cleared because melee and ranged buttons share weaponContent.
        ClearMeleeWeapons();
        ClearRangedWeapons();
        _currentTab = Tabs.Melee;
        var meleeWeaponInventoryItems = DataStore.LocalPlayerData.Inventory.Weapons;
        var ownedMeleeWeaponCatalogItems = new List<Weapon>();
        foreach (var meleeWeapon in meleeWeaponInventoryItems)
        {
            var weapon = Instantiate(weaponPrefab, weaponContent).GetComponent<WeaponController>();
            weapon.SetWeapon(meleeWeapon, false);
            _meleeWeapons.Add(weapon);
            ownedMeleeWeaponCatalogItems.Add(meleeWeapon.CatalogData);
            // Only owned weapons can fill the info panel; if none matches the equipped weapon, the
            // panel keeps whatever it showed before.
            if(weapon.SelectedWeapon == DataStore.LocalPlayerData.Inventory.CurrentWeapon)
                SetMeleeWeapon(meleeWeapon);
        }
        
        var catalogItems = DataStore.WeaponCatalog.GetItems();
        foreach (var meleeWeapon in catalogItems)
        {
            // Catalog entries already owned are skipped via List.Contains, which uses the Weapon
            // type's Equals.
            if (!ownedMeleeWeaponCatalogItems.Contains(meleeWeapon))
            {
                var weapon = Instantiate(weaponPrefab, weaponContent).GetComponent<WeaponController>();
                _meleeWeapons.Add(weapon);
                // Unowned buttons get true as SetWeapon's second argument, owned ones false.
                weapon.SetWeapon(meleeWeapon, true);
            }
        }
    }

    public void SetRangedWeapons()
    {
        ClearRangedWeapons();
        ClearMeleeWeapons();
        _currentTab = Tabs.Ranged;
        var ownedRangedWeaponInventoryItems = DataStore.LocalPlayerData.Inventory.RangedWeapons;
        var ownedRangedWeaponCatalogItems = new List<RangedWeapon>();
        foreach (var rangedWeapon in ownedRangedWeaponInventoryItems)
        {
            var weapon = Instantiate(rangedWeaponPrefab, weaponContent).GetComponent<RangedWeaponButtonController>();
            weapon.SetRangedWeapon(rangedWeapon, false);
            _rangedWeapons.Add(weapon);
            ownedRangedWeaponCatalogItems.Add(rangedWeapon.CatalogData);
            // The ranged panel is filled only for the equipped owned ranged weapon; the ninja
            // model is not changed for ranged weapons.
            if(weapon.SelectedRangedWeapon == DataStore.LocalPlayerData.Inventory.CurrentRangedWeapon)
                SetRangedWeapon(rangedWeapon);
        }

        var catalogItems = DataStore.RangedWeaponCatalog.GetItems();
        foreach (var rangedWeapon in catalogItems)
        {
            if (!ownedRangedWeaponCatalogItems.Contains(rangedWeapon))
            {
                var weapon = Instantiate(rangedWeaponPrefab, weaponContent).GetComponent<RangedWeaponButtonController>();
                _rangedWeapons.Add(weapon);
                // Unowned catalog entries are passed without the second argument used for owned
                // items.
                weapon.SetRangedWeapon(rangedWeapon);
            }
        }
    }

    private void CheckSelectedMelee()
    {
        // Stops at the first button whose weapon equals the equipped one, so only that weapon is
        // shown.
        foreach(var weapon in _meleeWeapons)
        {
            if (weapon.SelectedWeapon == DataStore.LocalPlayerData.Inventory.CurrentWeapon)
            {
                SetMeleeWeapon(weapon.SelectedWeapon);
                break;
            }
        }
    }

    private void SetMeleeWeapon(InventoryItem<Weapon> weapon)
    {
        meleeWeaponInfo.SetActive(true);
        rangedWeaponInfo.SetActive(false);
        // Icons are loaded from a Resources folder by item id; a missing file leaves the sprite
        // null.
        meleeImage.sprite = Resources.Load<Sprite>("WeaponIcons/" + weapon.CatalogData.ItemId);
        meleeNameText.text = weapon.CatalogData.DisplayName;
        var stats = LevelInfo.GetWeaponLeveledStats(weapon, true);
        // Formatted to at most two decimals, e.g. 12.345 shows 12.35 and 10 shows 10.
        meleeDamageText.text = stats.damage.ToString("0.##");
        meleeHealthText.text = stats.health.ToString("0.##");
        meleeSpeedText.text = stats.speed.ToString("0.##");
        
        // Also swaps the weapon on the preview ninja so the model matches the panel.
        _ninjaModel.SetWeapon(weapon.CatalogData);
    }
    
    private void SetRangedWeapon(InventoryItem<RangedWeapon> rangedWeapon)
    {
        meleeWeaponInfo.SetActive(false);
        rangedWeaponInfo.SetActive(true);
        rangedImage.sprite = Resources.Load<Sprite>("WeaponIcons/" + rangedWeapon.CatalogData.ItemId);
        rangedNameText.text = rangedWeapon.CatalogData.DisplayName;
        var stats = LevelInfo.GetRangedWeaponLeveledStats(rangedWeapon, true);
        // Ranged stats use plain ToString, without the two-decimal format of the melee panel.
        rangedDamageText.text = stats.damage.ToString();
        rangedSpeedText.text = stats.speed.ToString();
        rangedCooldownText.text = stats.cooldown.ToString();
        rangedChargesText.text = stats.charges.ToString();
        rangedRangeText.text = stats.range.ToString();
    }

    public void RefreshSelection()
    {
        foreach (var weapon in _meleeWeapons)
        {
            Destroy(weapon.gameObject);
        }

        // The currency display is refreshed only if a MainMenuController is in the scene.
        var mainMenuController = FindObjectOfType<MainMenuController>();
        if(mainMenuController)
            mainMenuController.UpdateCurrency();
        _meleeWeapons.Clear();
        // The tab builders clear both lists again, so ranged buttons are destroyed there before
        // the rebuild.
        if (_currentTab == Tabs.Melee)
        {
            SetMeleeWeapons();
        }
        else if(_currentTab == Tabs.Ranged)
        {
            SetRangedWeapons();
        }
    }

    private void ClearMeleeWeapons()
    {
        foreach (var weapon in _meleeWeapons)
        {
            Destroy(weapon.gameObject);
        }
        _meleeWeapons.Clear();
    }
    
    private void ClearRangedWeapons()
    {
        foreach (var weapon in _rangedWeapons)
        {
            Destroy(weapon.gameObject);
        }
        _rangedWeapons.Clear();
    }
    
    /// <summary>
    /// Which list the screen shows; stored in _currentTab.
    /// </summary>
    private enum Tabs{
        Melee,
        Ranged
    }
}
