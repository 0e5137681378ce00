/*
 * Drives the main-menu profile header. On the home screen it shows the player's name, avatar and
 * experience bar; on other screens it becomes a back button titled with the screen name. The
 * isHome flag, set by GoToScreen and GoToHome, decides what ButtonPress does. AnimateExpGain sets
 * a start and a target experience, and Update then steps the shown value toward the target each
 * frame through SetExp, which fires the LevelUp animation when the level rises.
 */
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using TelreRex.Data;

public class ProfileImageController : MonoBehaviour
{
    [SerializeField]
    private MainMenuController mainMenuController;
    private PlayFabManager playFabManager;
    
    [Header("References")]
    public Text displayName;
    public Image avatarImage;

    [Header("Sprites")]
    [SerializeField] private Sprite backArrow;
    private Sprite avatar;

    [Header("Experience")]
    public Slider expSlider;
    public Text levelText;
    public Text expText;
    private int totalExperience;
    private int level;

    [Header("Leveling")]
    public float gainExpRate;
    private bool gainExp, gainLevel;
    /// <summary>
    /// Kept as floats so that small per-frame increments add up instead of being truncated away.
    /// </summary>
    private float prevExp, currExp;
    private int prevLevel, orgLevel;

    private bool isHome = true;

    private void Start()
    {
        UpdateAvatar();
    }

    /// <summary>
    /// Subscribed only while enabled, so name changes made elsewhere refresh the label without
    /// leaving a handler on a disabled object.
    /// </summary>
    private void OnEnable()
    {
        EventManager.OnSaveUserName += OnSaveUserName;
    }

    private void OnDisable()
    {
        EventManager.OnSaveUserName -= OnSaveUserName;
    }

    private void OnSaveUserName(string userName)
    {
        displayName.text = userName;
    }

    private void Update()
    {
        if (gainExp)
        {
            // Shows the truncated current value, then advances it by gainExpRate per second. For
            // example, with rate 100, prevExp 40, currExp 45 and 0.1 s frames, it shows 40 and
            // steps to 50; the next frame overshoots, so it shows 45 exactly and stops.
            if (prevExp < currExp)
            {
                SetExp((int)prevExp, false);
                prevExp += gainExpRate * Time.deltaTime;
            }
            else if (prevExp > currExp)
            {
                SetExp((int)currExp, false);
                gainExp = false;
            }
            else
            {
                SetExp((int)prevExp, false);
                gainExp = false;
            }
        }
    }

    public void UpdateAvatar()
    {
        displayName.text = PlayFabManager.DisplayName;
        avatar = NinjaSkinLoader.GetAvatar(DataStore.LocalPlayerData.Inventory.CurrentSkin.CatalogData.ItemId);
        if (avatar != null)
        {
            avatarImage.sprite = avatar;
        }
    }

    public void GoToScreen(string screen)
    {
        avatarImage.sprite = backArrow;
        displayName.text = screen;
        expSlider.gameObject.SetActive(false); 
        levelText.gameObject.SetActive(false);
        isHome = false;
    }

    public void GoToHome()
    {
        displayName.text = PlayFabManager.DisplayName;
        UpdateAvatar();
        expSlider.gameObject.SetActive(true);
        levelText.gameObject.SetActive(true);
        isHome = true;
    }

    public void ButtonPress()
    {
        if (!isHome)
        {
            mainMenuController.GoToHomeScreen();
        }
        else
        {
            mainMenuController.OpenProfilePopup();
        }
    }

    public void SetExp(int exp, bool instant)
    {
        level = Leveling.GetLevelFromExp(exp);
        levelText.text = level.ToString();

        // prevLevel starts at the level AnimateExpGain computed and is raised here, so the trigger
        // fires once per newly reached level and never for instant updates.
        if (level > prevLevel && !instant)
        {
            prevLevel = level;
            GetComponent<Animator>().SetTrigger("LevelUp");
        }

        float exactExp = 0;
        // The slider shows progress within the current level. For example, if exp is 250, the
        // level starts at 200 and needs 100 more, the value is 0.5 and the text reads 50/100.
        float newExp = exp - Leveling.GetExpForLevel(level);
        float expNeeded = Leveling.GetExpForLevelUp(level);
        exactExp = newExp / expNeeded;

        expSlider.value = exactExp;
        expText.text = newExp.ToString() + "/" + expNeeded.ToString();
    }

    public void AnimateExpGain(int prevExp, int currExp)
    {
        this.prevExp = prevExp;
        this.currExp = currExp;

        prevLevel = Leveling.GetLevelFromExp(prevExp);
        orgLevel = prevLevel;

        gainExp = true;
    }
}
