/*
 * Fills one ranged-weapon button on the weapon screen from an inventory entry: icon, name, level,
 * shard progress toward the next upgrade or unlock, a locked state, and a banner when it is the
 * equipped weapon. Owned weapons are checked for upgrade. Catalog-only weapons are wrapped with an
 * empty instance and checked for unlock. Both paths share the shard count and button-state logic.
 */
using UnityEngine;
using UnityEngine.UI;
using TelreRex.Data; 

public class RangedWeaponButtonController : MonoBehaviour
{
    private MainMenuController _mainMenuController;
    private WeaponScreenController _weaponScreenController;

    [SerializeField]
    [Header("References")]
    private Image rangedImage;
    [SerializeField] private Text rangedNameText;
    [SerializeField] private GameObject selectedBanner;
    [SerializeField] private GameObject lockedIcon;
    [SerializeField] private Slider progressSlider;
    [SerializeField] private Text progressText;
    [SerializeField] private Text levelText;

    private InventoryItem<RangedWeapon> _selectedRangedWeapon;
    private int _shardsNeeded;
    private RangedWeapon _rangedWeapon;
    private bool _locked;
    private bool _readyForUpgrade;

    public InventoryItem<RangedWeapon> SelectedRangedWeapon => _selectedRangedWeapon;

    private void Start()
    {
        _mainMenuController = FindObjectOfType<MainMenuController>();
        _weaponScreenController = FindObjectOfType<WeaponScreenController>();
    }

    public void SetRangedWeapon(InventoryItem<RangedWeapon> weapon, bool locked = false)
    {
        _selectedRangedWeapon = weapon;
        rangedNameText.text = weapon.CatalogData.DisplayName;

        SetImage(weapon.CatalogData.ItemId);
        int currentShards = DataStore.LocalPlayerData.Inventory.ShardsForItem(weapon.CatalogData);

        _locked = locked;
        
        if (!locked)
        {
            int cost;
            // Both checks assign _shardsNeeded through their out parameter whichever way they
            // return, so the progress step below always uses this call's value.
            if (LevelInfo.CanUpgrade(weapon.InstanceData, out _shardsNeeded, out cost))
            {
                _readyForUpgrade = true; 
                progressText.text = "Upgrade";
            }
        }
        else
        {
            if (LevelInfo.CanUnlock(weapon.CatalogData, out _shardsNeeded))
            {
                _readyForUpgrade = true;
                progressText.text = "Unlock";
            }
        }
        
        // The zero check avoids dividing by zero. When it passes, the count text replaces any
        // Upgrade or Unlock label set above; for example, 15 of 30 shards gives a half-full slider
        // and 15/30.
        if (_shardsNeeded != 0)
        {
            progressSlider.value = (float) currentShards / _shardsNeeded;
            progressText.text = currentShards + "/" + _shardsNeeded;
        }

        if (locked)
        {
            levelText.text = "";
        }
        else
        {
            levelText.text = "Level " + LevelInfo.GetItemLevel(weapon.InstanceData);
        }
        
        // A locked weapon stays clickable only when it already has enough shards to unlock.
        if (locked && !_readyForUpgrade)
        {
            lockedIcon.SetActive(true);
            GetComponent<Button>().interactable = false; 
        }
        else
        {
            GetComponent<Button>().interactable = true;
            lockedIcon.SetActive(false);
        }

        _rangedWeapon = weapon.CatalogData;
        CheckSelected();
    }

    public void SetRangedWeapon(RangedWeapon weapon)
    {
        // Catalog-only weapons get an empty item instance and are always shown as locked.
        var inv = new InventoryItem<RangedWeapon>(weapon, new PlayFab.ClientModels.ItemInstance());
        SetRangedWeapon(inv, true);
    }

    private void SetImage(string id)
    {
        Sprite sprite = Resources.Load<Sprite>("WeaponIcons/" + id);

        // Falls back to a shared default icon when no sprite exists for this item ID.
        if (!sprite)
        {
            sprite = Resources.Load<Sprite>("WeaponIcons/DefaultWeapon");
        }

        rangedImage.sprite = sprite;
    }

    private void CheckSelected()
    {
        bool weaponSelected = DataStore.LocalPlayerData.Inventory.CurrentRangedWeapon.CatalogData == _rangedWeapon;
        selectedBanner.SetActive(weaponSelected);
    }
}
