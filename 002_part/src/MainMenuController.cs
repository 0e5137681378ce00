using System;
using TelreRex.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu: its screens and popups, the currency display, and the ways out of the menu into
/// matchmaking or the daily challenge.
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

    private void Awake()
    {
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
    /// Asks the backend to start the current daily challenge; once it agrees, the challenge's hole
    /// and the wind it gave are set and the round starts. onComplete runs either way.
    /// </summary>
    public void StartDailyChallenge(Action onComplete)
    {
        CloudScriptFunctions.StartDailyChallenge((CloudScriptFunctions.StartDailyChallengeResult result) =>
        {
            TelreRex.DailyChallenge.DailyChallenge challenge = DataStore.LocalPlayerData.DailyChallenge;
            Hole hole = DataStore.ResortData.Resorts.Find(r => r.ID == challenge.ResortID).Holes.Find(h => h.ID == challenge.HoleID);
            MainController.IsDailyChallengeAttempt = true;
            HoleScenePath = hole.Path;
            mainController.SetCourseInfo(challenge.ResortID, challenge.HoleID, hole.Name, hole.Par, result.windSpeed, result.windDir);
            onComplete();
            mainController.StartGame(0, challenge.Name);
        }, onComplete);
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
