/*
 * Fills one skin button on the skin screen from an inventory entry or a bare catalog skin: avatar
 * image, name, shard progress toward unlocking, locked state and equipped banner. SkinSelected
 * then either spends shards to unlock a locked skin through a cloud script, or saves and reloads
 * it as the current skin. In both cases it asks the skin screen to refresh its selection.
 */
using UnityEngine;
using UnityEngine.UI;
using TelreRex.Data;

public class SkinController : MonoBehaviour
{
    private MainMenuController mainMenuController;
    private SkinScreenController skinScreenController;

    public Image skinImage;
    public Text skinNameText;

    public GameObject selectedBanner;
    public GameObject lockedIcon;
    public Slider progress;
    public Text progressText;
    public GameObject newBanner;

    private InventoryItem<NinjaSkin> selectedSkin;

    public NinjaSkin Skin { get; private set; }
    public bool Locked { get; private set; }
    public bool ReadyForUpgrade { get; private set; }
    public bool Equipped { get; private set; }

    private string skinId;
    private string skinName;
    private float currentShards;
    private float shardsNeeded;

    void Start()
    {
        mainMenuController = FindObjectOfType(typeof(MainMenuController)) as MainMenuController;
        skinScreenController = FindObjectOfType<SkinScreenController>();
    }

    public void SetSkin(InventoryItem<NinjaSkin> skin, bool locked = false)
    {
        selectedSkin = skin;
        SetID(skin.CatalogData.ItemId);
        SetName(skin.CatalogData.DisplayName);
        SetImage(skinId);

        // Shards are held as floats so the ratio is a fraction; for example, 5 of 10 gives a
        // half-full bar and 5/10.
        currentShards = DataStore.LocalPlayerData.Inventory.ShardsForItem(skin.CatalogData);
        shardsNeeded = LevelInfo.ShardsForSkinUnlock();
        progress.value = currentShards / shardsNeeded;
        progressText.text = currentShards + "/" + shardsNeeded;

        // SetSkin can run before Start when it is called right after Instantiate, so the menu
        // controller is looked up here if it is still missing.
        if (!mainMenuController)
        {
            mainMenuController = FindObjectOfType(typeof(MainMenuController)) as MainMenuController;
        }

        if (currentShards >= shardsNeeded)
        {
            ReadyForUpgrade = true;

            if (locked)
            {
                progressText.text = "Unlock";
            }
        }

        Locked = locked;
        // Owned skins hide the progress bar; the Unlock label above is likewise set only for
        // locked ones.
        if (!Locked)
        {
            progress.gameObject.SetActive(false);
        }
        if (locked && !ReadyForUpgrade)
        {
            lockedIcon.SetActive(true);
            GetComponent<Button>().interactable = false;
        }
        else
        {
            GetComponent<Button>().interactable = true;
            lockedIcon.SetActive(false);
        }

        Skin = skin.CatalogData;
        // Equipped compares the whole inventory entry with the current skin, whereas CheckSelected
        // compares only catalog data.
        if (DataStore.LocalPlayerData.Inventory.CurrentSkin == selectedSkin)
        {
            Equipped = true;
        }
        else
        {
            Equipped = false;
        }
        CheckSelected();
        CheckIfNew();
    }

    public void SetSkin(NinjaSkin skin, bool locked = false)
    {
        var inv = new InventoryItem<NinjaSkin>(skin, new PlayFab.ClientModels.ItemInstance());
        SetSkin(inv, locked);
    }

    public void CheckSelected()
    {
        if (DataStore.LocalPlayerData.Inventory.CurrentSkin.CatalogData == Skin)
        {
            selectedBanner.SetActive(true);
        }
        else
        {
            selectedBanner.SetActive(false);
        }
    }

    public void SetID(string ID)
    {
        skinId = ID;
    }

    public void SetImage(string id)
    {
        // Each skin's avatar lives under its own resources folder, with the NinjaMale avatar as
        // the fallback.
        Sprite sprite = Resources.Load<Sprite>("NinjaSkins/" + id + "/Avatar");

        if (!sprite)
        {
            sprite = Resources.Load<Sprite>("NinjaSkins/NinjaMale/" + "Avatar");
        }
        skinImage.sprite = sprite;
    }

    public void SetName(string name)
    {
        skinNameText.text = name;
        skinName = name;
    }

    public void SkinSelected()
    {
        // A locked skin with enough shards is unlocked through the cloud script, and the screen is
        // refreshed from either callback.
        if (ReadyForUpgrade && Locked)
        {
            Debug.Log("Try to Unlock");
            CloudScriptFunctions.UnlockSkinWithShards(DataStore.LocalPlayerData.Inventory.GetShardItem(Skin), skinScreenController.RefreshSelection, skinScreenController.RefreshSelection);
        }
        else
        {
            PlayFabManager pfm = FindObjectOfType<PlayFabManager>();

            // Nothing is saved or refreshed when no PlayFabManager is in the scene.
            if (pfm == null) return;

            pfm.SaveCurrentSkin(selectedSkin);

            NinjaSkinLoader loader = FindObjectOfType<NinjaSkinLoader>();

            if (loader != null)
            {
                loader.ReloadSkin();
            }

            skinScreenController.RefreshSelection();
        }
    }

    public void CheckIfNew()
    {
    }

    /// <summary>
    /// Marks the skin equipped locally without checking the inventory, unlike CheckSelected.
    /// </summary>
    public void Select()
    {
        Equipped = true;
        selectedBanner.SetActive(Equipped);
    }
}
