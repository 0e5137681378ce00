/*
 * Drives one club tile in the gear list. SetClub shows the club's name, icon, shard progress,
 * level, lock state and selection banner, and works out whether the club can be upgraded or, when
 * locked, unlocked with shards. ClubSelected then routes a tap, using the state SetClub left
 * behind, to a shard unlock through CloudScriptFunctions, to the upgrade popup, or to selection
 * and the compare popup. Start only finds the MainMenuController and GearTabController that
 * ClubSelected needs.
 */
using UnityEngine;
using UnityEngine.UI;
using TelreRex.Data;
using PlayFab.ClientModels;

using TelreRex;

public class ClubController : MonoBehaviour
{
    private MainMenuController _mainMenuController;
    private GearTabController _gearTabController;

    public Image clubImage;
    public Text clubNameText;
    public GameObject selectedBanner;
    public GameObject lockedIcon;
    public Slider progress;
    public Text progressText;
    public Text levelText;

    private InventoryItem<GolfClub> _selectedClub;


    /// <summary>
    /// Written through the out parameters of LevelInfo.CanUpgrade or CanUnlock in SetClub. When it
    /// ends up as 0, the progress bar and its text are left unchanged.
    /// </summary>
    private int _shardsNeeded;

    private bool _locked;

    /// <summary>
    /// Set again by each SetClub, so a reused tile does not keep the result of an earlier club.
    /// </summary>
    private bool _readyForUpgrade;
    private void Start()
    {
        _mainMenuController = FindObjectOfType<MainMenuController>();
        _gearTabController = FindObjectOfType<GearTabController>();
    }

    public void SetClub(InventoryItem<GolfClub> club, bool locked = false)
    {
        _selectedClub = club;
        clubNameText.text = club.CatalogData.DisplayName;
        SetImage(club.CatalogData.ItemId);
        _locked = locked;
        _readyForUpgrade = false;
        // Shards held for this club, compared below with the number needed.
        int shards = DataStore.LocalPlayerData.Inventory.ShardsForItem(club.CatalogData);
        if (!locked)
        {
            int gemcost;
            if (LevelInfo.CanUpgrade(club.InstanceData, out _shardsNeeded, out gemcost))
            {
                _readyForUpgrade = true;
                progressText.text = "Upgrade";
            }

        }
        else
        {
            if (LevelInfo.CanUnlock(club.CatalogData, out _shardsNeeded))
            {
                _readyForUpgrade = true;
                progressText.text = "Unlock";
            }
        }

        // Runs after the Upgrade or Unlock label is set, so whenever a shard count is needed the
        // count replaces that label. For example, 3 shards out of 10 gives a bar value of 0.3 and
        // the text 3/10.
        if (_shardsNeeded != 0)
        {
            progress.value = (float)shards / _shardsNeeded;
            progressText.text = shards + "/" + _shardsNeeded;
        }

        if (!locked)
        {
            string level;
            // The level comes from the CustomData key Level; an instance without it, such as the
            // empty one made by the other SetClub overload, shows Level 1.
            if(club.InstanceData.CustomData != null && club.InstanceData.CustomData.TryGetValue("Level", out level))
            {
                levelText.text = "Level " + level;
            }
            else
            {
                levelText.text = "Level 1";
            }
        }
        else
        {
            levelText.text = "";
        }

        // A locked club that cannot yet be unlocked shows the lock icon and cannot be tapped.
        // Every other tile is made tappable again, which matters when a tile is reused.
        if ( locked && !_readyForUpgrade )
        {
            lockedIcon.SetActive(true);
            GetComponent<Button>().interactable = false;
        }
        else
        {
            var button = GetComponent<Button>();
            button.interactable = true;
            lockedIcon.SetActive(false);
        }

        CheckSelected();
    }

    /// <summary>
    /// Wraps a catalog club in an empty ItemInstance so the main overload can display it.
    /// </summary>
    public void SetClub( GolfClub club, bool locked = false )
    {
        var clubInstance = new ItemInstance();
        var clubItem = new InventoryItem<GolfClub>(club, clubInstance);
        SetClub(clubItem, locked);
    }

    /// <summary>
    /// Shows the banner when the player's current club for this club's type is this tile's item.
    /// </summary>
    public void CheckSelected()
    {
        if (DataStore.LocalPlayerData.Inventory.CurrentClubs[_selectedClub.CatalogData.ClubType] == _selectedClub)
        {
            selectedBanner.SetActive(true);
        }
        else
        {
            selectedBanner.SetActive(false);
        }
    }

    private void SetImage(string id)
    {
        var sprite = Resources.Load<Sprite>("ClubIcons/"+id);
        if(!sprite)
        {
            sprite = Resources.Load<Sprite>("ClubIcons/DefaultClub");
        }
        clubImage.sprite = sprite;
    }


    /// <summary>
    /// Branch order matters. A ready, locked club is unlocked. Because &amp;&amp; binds tighter
    /// than ||, a ready unlocked club or the one already equipped opens the upgrade popup. Any
    /// other tap selects the club and opens the compare popup with its lock and readiness state.
    /// </summary>
    public void ClubSelected()
    {
        if( _readyForUpgrade && _locked)
        {
            // Disabled so the tile cannot start a second unlock while the cloud call runs;
            // RefreshSelection is passed as both the success and the failure callback.
            GetComponent<Button>().interactable = false;
            Debug.Log("Try to Unlock");
            CloudScriptFunctions.UnlockClubWithShards(DataStore.LocalPlayerData.Inventory.GetShardItem(_selectedClub.CatalogData), _gearTabController.RefreshSelection, _gearTabController.RefreshSelection);
        }
        else if( _readyForUpgrade && !_locked || DataStore.LocalPlayerData.Inventory.CurrentClubs[_selectedClub.CatalogData.ClubType] == this._selectedClub)
        {

            Debug.Log("Upgrade");
            _mainMenuController.OpenClubUpgradePopup(_selectedClub);

        }

        else
        {
            _mainMenuController.SetSelectClub(_selectedClub);
            _mainMenuController.OpenPopupCompare(_locked, _readyForUpgrade);
        }
    }
    
}
