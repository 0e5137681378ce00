using UnityEngine;
using UnityEngine.UI;
using TelreRex.Data;

/// <summary>
/// One melee-weapon card showing shard progress toward unlocking or upgrading, level, and whether
/// it is equipped; tapped, it unlocks or opens the upgrade popup. The counterpart of
/// RangedWeaponButtonController.
/// </summary>
public class WeaponController : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Image weaponImage;
    [SerializeField] private Text weaponNameText;
    [SerializeField] private GameObject selectedBanner;
    [SerializeField] private GameObject lockedIcon;
    [SerializeField] private Slider progressSlider;
    [SerializeField] private Text progressText;
    [SerializeField] private Text levelText;

    private InventoryItem<Weapon> _selectedWeapon;
    private int _shardsNeeded;
    private bool _readyForUpgrade;
    private bool _locked;

    public InventoryItem<Weapon> SelectedWeapon => _selectedWeapon;

    /// <summary>
    /// locked marks a catalog weapon the player does not own; its upgrade and level data are not
    /// read.
    /// </summary>
    public void SetWeapon(InventoryItem<Weapon> weapon, bool locked = false)
    {
        _selectedWeapon = weapon;
        _locked = locked;
        weaponNameText.text = weapon.CatalogData.DisplayName;

        SetImage(weapon.CatalogData.ItemId);
        int currentShards = DataStore.LocalPlayerData.Inventory.ShardsForItem(weapon.CatalogData);

        if (!locked)
        {
            int cost;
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

        if (_shardsNeeded != 0)
        {
            progressSlider.value = (float)currentShards / _shardsNeeded;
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

        // A locked weapon stays clickable only when enough shards exist to unlock it.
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

        selectedBanner.SetActive(DataStore.LocalPlayerData.Inventory.CurrentWeapon.CatalogData == weapon.CatalogData);
    }

    /// <summary>
    /// Wraps a catalog weapon the player does not own in an empty instance.
    /// </summary>
    public void SetWeapon(Weapon weapon, bool locked)
    {
        SetWeapon(new InventoryItem<Weapon>(weapon, new PlayFab.ClientModels.ItemInstance()), locked);
    }

    /// <summary>
    /// The card's tap: a locked weapon, tappable only with enough shards, is unlocked with them
    /// and the weapon screen rebuilt; an owned weapon opens the upgrade popup.
    /// </summary>
    public void WeaponSelected()
    {
        if (_locked)
        {
            WeaponScreenController screen = FindObjectOfType<WeaponScreenController>();
            CloudScriptFunctions.UnlockWeaponWithShards(DataStore.LocalPlayerData.Inventory.GetShardItem(_selectedWeapon.CatalogData), screen.RefreshSelection, screen.RefreshSelection);
        }
        else
        {
            FindObjectOfType<MainMenuController>().OpenWeaponUpgradePopup(_selectedWeapon);
        }
    }

    private void SetImage(string id)
    {
        Sprite sprite = Resources.Load<Sprite>("WeaponIcons/" + id);
        if (!sprite)
        {
            sprite = Resources.Load<Sprite>("WeaponIcons/DefaultWeapon");
        }
        weaponImage.sprite = sprite;
    }
}
