using System;
using System.Collections.Generic;
using System.Linq;
using TelreRex.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu: its screens and popups, the currency display, the held chests' slots, and the
/// ways out of the menu into matchmaking or the daily challenge.
/// </summary>
public class MainMenuController : MonoBehaviour
{
    MainController mainController;
    private Button playButton;

    /// <summary>
    /// The hole scene a started round loads, set when the round's hole is known.
    /// </summary>
    public static string HoleScenePath { get; set; }

    /// <summary>
    /// The resort of the tour belt the player chose; matchmaking starts the round there.
    /// </summary>
    public static int SelectedResortID { get; set; }

    [Header("Screens")]
    [SerializeField] private GameObject homeScreen;
    [SerializeField] private GameObject rankScreen;

    [Header("Popups")]
    [SerializeField] private GameObject profilePopup;
    [SerializeField] private GameObject optionsPopup;
    [SerializeField] private GameObject languagesPopup;
    [SerializeField] private GameObject buyGemsPopup;
    [SerializeField] private GameObject debugCourseSelectPopup;
    [SerializeField] private GameObject clubComparePopup;
    [SerializeField] private GameObject clubUpgradePopup;
    [SerializeField] private GameObject weaponComparePopup;
    [SerializeField] private GameObject weaponUpgradePopup;

    [Header("Header")]
    [SerializeField] private ProfileImageController profileImage;
    [SerializeField] private Text goldText;
    [SerializeField] private Text gemsText;

    /// <summary>
    /// The ninja model shown in the menu.
    /// </summary>
    public GameObject ninja;

    private InventoryItem<GolfClub> selectedClub;
    private InventoryItem<GolfClub> replacedClub;

    /// <summary>
    /// The slots of the held chests, other than the star and enemy chests (they have their own
    /// buttons); a slot's button calls OnChestSlotClicked with its index.
    /// </summary>
    [SerializeField] private ChestSlotController[] chestSlots;

    /// <summary>
    /// The server's time, as last fetched and then moved on by the frames' time.
    /// </summary>
    private DateTime serverNow = PlayFabManager.ServerTime;

    private void Awake()
    {
        PlayFabManager.GetServerTime(time => serverNow = time, () => { });
    }

    void Start ()
    {
        // Looks up MainController once at start-up; this stays null if the scene has none.
        mainController = FindObjectOfType(typeof(MainController)) as MainController;
        UpdateCurrency();
        FindObjectOfType<PlayFabManager>().GetExperience(OnExperience);
    }

    /// <summary>
    /// Keeps the player's exp on MainController and shows it on the profile badge: at once the
    /// first time, and as a gain from the last known exp after that.
    /// </summary>
    private void OnExperience(int exp)
    {
        bool known = mainController.InitExp;
        mainController.SetExp(exp);
        if (known)
        {
            profileImage.AnimateExpGain(mainController.PrevExp, mainController.CurrentExp);
        }
        else
        {
            profileImage.SetExp(exp, true);
        }
    }

    void OnEnable()
    {
        PlayFabManager.OnVirtualCurrenciesUpdated += OnVirtualCurrenciesUpdated;
    }

    void OnDisable()
    {
        PlayFabManager.OnVirtualCurrenciesUpdated -= OnVirtualCurrenciesUpdated;
    }

    void PlayGolf ()
    {
        Debug.Log("Test");
    }

    void Update ()
    {
        serverNow = serverNow.AddSeconds(Time.deltaTime);
        ShowChestSlots();
    }

    private void OnVirtualCurrenciesUpdated(object sender, EventArgs args)
    {
        UpdateCurrency();
    }

    /// <summary>
    /// Shows the player's gold and gems.
    /// </summary>
    public void UpdateCurrency()
    {
        goldText.text = DataStore.LocalPlayerData.Gold.ToString();
        gemsText.text = DataStore.LocalPlayerData.Gems.ToString();
    }

    /// <summary>
    /// Leaves the menu for matchmaking at the tour's price; the tour name is kept for the round.
    /// </summary>
    public void GoToMatchmaking(int price, string tour = null)
    {
        MainController.SelectedTourName = tour;
        mainController.TransitionToMatchmaking(price);
    }

    /// <summary>
    /// Asks the backend to start the current daily challenge; once it agrees, the tickets it has
    /// left are read back, the challenge's hole and the wind it gave are set and the round starts.
    /// onComplete runs either way.
    /// </summary>
    public void StartDailyChallenge(Action onComplete)
    {
        CloudScriptFunctions.StartDailyChallenge((CloudScriptFunctions.StartDailyChallengeResult result) =>
        {
            PlayFabManager.ReloadUserReadOnlyData(null);
            TelreRex.DailyChallenge.DailyChallenge challenge = DataStore.LocalPlayerData.DailyChallenge;
            Hole hole = DataStore.ResortData.Resorts.Find(r => r.ID == challenge.ResortID).Holes.Find(h => h.ID == challenge.HoleID);
            MainController.IsDailyChallengeAttempt = true;
            HoleScenePath = hole.Path;
            mainController.SetCourseInfo(challenge.ResortID, challenge.HoleID, hole.Name, hole.Par, result.windSpeed, result.windDir);
            onComplete();
            mainController.StartGame(0, challenge.Name);
        }, onComplete);
    }

    /// <summary>
    /// The held chests in the slots: a chest set to a slot in it, the others in the free slots in
    /// turn.
    /// </summary>
    private InventoryItem<Chest>[] SlotChests()
    {
        var shown = new InventoryItem<Chest>[chestSlots.Length];
        var unset = new Queue<InventoryItem<Chest>>();
        foreach (var chest in DataStore.LocalPlayerData.Inventory.Chests.Where(c => c.InstanceData.ItemId != "StarChest" && c.InstanceData.ItemId != "EnemyChest"))
        {
            string slot = null;
            if (chest.InstanceData.CustomData != null && chest.InstanceData.CustomData.TryGetValue("Slot", out slot))
            {
                shown[int.Parse(slot)] = chest;
            }
            else
            {
                unset.Enqueue(chest);
            }
        }
        for (int i = 0; i < shown.Length && unset.Count > 0; i++)
        {
            shown[i] = shown[i] ?? unset.Dequeue();
        }
        return shown;
    }

    private TimeSpan TimeLeft(Chest chest)
    {
        return chest.UnlockedTime.AddMinutes(chest.MinutesToOpen) - serverNow;
    }

    /// <summary>
    /// Shows each slot's chest: locked with the time its unlock takes, unlocking with its time left
    /// and gem price, or unlocked once its time has passed or it was finished for gems.
    /// </summary>
    private void ShowChestSlots()
    {
        InventoryItem<Chest>[] chests = SlotChests();
        for (int i = 0; i < chestSlots.Length; i++)
        {
            if (chests[i] == null)
            {
                chestSlots[i].SetEmpty();
                continue;
            }
            chestSlots[i].SetChestType(chests[i].CatalogData.DisplayName);
            if (!chests[i].CatalogData.Unlocking)
            {
                chestSlots[i].SetLocked();
                chestSlots[i].SetTimeToUnlock(chests[i].CatalogData.MinutesToOpen);
            }
            else if (TimeLeft(chests[i].CatalogData) > TimeSpan.Zero)
            {
                chestSlots[i].SetUnlocking();
                chestSlots[i].SetTimeRemaining(TimeLeft(chests[i].CatalogData));
            }
            else
            {
                chestSlots[i].SetUnlocked();
            }
        }
    }

    /// <summary>
    /// A chest slot's tap: a locked chest is set to this slot and starts unlocking; an unlocking
    /// one is finished for the gems its time left costs, which the backend refuses when the gems
    /// are short; an unlocked one is opened on the chest screen.
    /// </summary>
    public void OnChestSlotClicked(int slot)
    {
        InventoryItem<Chest> chest = SlotChests()[slot];
        int index = DataStore.LocalPlayerData.Inventory.Chests.IndexOf(chest);
        var playFabManager = FindObjectOfType<PlayFabManager>();
        if (!chest.CatalogData.Unlocking)
        {
            playFabManager.SetChestSlot(chest.InstanceData, slot);
            playFabManager.StartChestOpen(chest.InstanceData);
            (chest.InstanceData.CustomData ??= new Dictionary<string, string>())["Slot"] = slot.ToString();
            chest.CatalogData.Unlocking = true;
            chest.CatalogData.UnlockedTime = serverNow;
        }
        else if (TimeLeft(chest.CatalogData) > TimeSpan.Zero)
        {
            int gemCost = Economy.GetGemValueOfTimeSeconds((float)TimeLeft(chest.CatalogData).TotalSeconds);
            playFabManager.FinishUnlockChest(gemCost, index, finished => chest.CatalogData.UnlockedTime = DateTime.MinValue);
        }
        else
        {
            mainController.TransitionToChestScreen(index);
        }
    }

    public void GoToHomeScreen()
    {
        ShowScreen(homeScreen);
        profileImage.GoToHome();
    }

    public void GoToRankScreen()
    {
        ShowScreen(rankScreen);
        profileImage.GoToScreen("Rank");
    }

    private void ShowScreen(GameObject screen)
    {
        homeScreen.SetActive(screen == homeScreen);
        rankScreen.SetActive(screen == rankScreen);
    }

    public void OpenProfilePopup()
    {
        profilePopup.SetActive(true);
    }

    public void OpenPopupOptions()
    {
        optionsPopup.SetActive(true);
    }

    public void OpenPopupLanguages()
    {
        languagesPopup.SetActive(true);
    }

    public void OpenPopupBuyGems()
    {
        buyGemsPopup.SetActive(true);
    }

    public void OpenPopupDebugCourseSelect()
    {
        debugCourseSelectPopup.SetActive(true);
    }

    /// <summary>
    /// Closes a popup once its closing animation is done.
    /// </summary>
    public void ClosePopup(GameObject popup)
    {
        popup.SetActive(false);
    }

    /// <summary>
    /// Makes the club the current club of its type: the ninja holds it and the choice is sent to
    /// the listeners of EventManager.OnClubSelectionChanged, which save it. The club it replaces
    /// is kept for the compare popup.
    /// </summary>
    public void SetSelectClub(InventoryItem<GolfClub> club)
    {
        DataStore.LocalPlayerData.Inventory.CurrentClubs.TryGetValue(club.CatalogData.ClubType, out replacedClub);
        selectedClub = club;
        DataStore.LocalPlayerData.Inventory.CurrentClubs[club.CatalogData.ClubType] = club;
        ninja.GetComponentInChildren<NinjaModelController>().SetClub(club.CatalogData);
        EventManager.SendClubSelectionChanged(club);
    }

    /// <summary>
    /// Compares the selected club with the club it replaced.
    /// </summary>
    public void OpenPopupCompare(bool locked, bool readyForUpgrade)
    {
        clubComparePopup.SetActive(true);
        clubComparePopup.GetComponent<StoreCompareController>().SetClubs((replacedClub ?? selectedClub).CatalogData, selectedClub.CatalogData);
    }

    /// <summary>
    /// Shows the club's upgrade popup.
    /// </summary>
    public void OpenClubUpgradePopup(InventoryItem<GolfClub> club)
    {
        selectedClub = club;
        clubUpgradePopup.SetActive(true);
        clubUpgradePopup.GetComponent<ClubUpgradePopup>().SetClub(club);
    }

    /// <summary>
    /// Shows an owned weapon's upgrade popup.
    /// </summary>
    public void OpenWeaponUpgradePopup(InventoryItem<Weapon> weapon)
    {
        weaponUpgradePopup.SetActive(true);
        weaponUpgradePopup.GetComponent<WeaponUpgradePopup>().SetWeapon(weapon);
    }

    /// <summary>
    /// Compares a weapon with the current one; accepting there equips it.
    /// </summary>
    public void CompareWeapons(InventoryItem<Weapon> weapon)
    {
        weaponComparePopup.SetActive(true);
        var compare = weaponComparePopup.GetComponent<WeaponCompareController>();
        compare.SetCurrWeapon(DataStore.LocalPlayerData.Inventory.CurrentWeapon);
        compare.SetSelectWeapon(weapon);
        compare.CompareStats();
    }
}
