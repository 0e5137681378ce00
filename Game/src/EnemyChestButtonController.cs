/*
 * Drives the enemy-chest button through three display states: a cooldown countdown with a gem
 * reset option, a kill-progress slider, and an unlock-ready state. Update runs every frame and
 * reads DataStore each time. A chest item in the inventory takes priority over everything else
 * each frame. Otherwise a running countdown ticks down locally, and when no countdown runs,
 * CheckTimeRem re-reads the stored cooldown and kill count. The gem reset asks the server to clear
 * the cooldown and, on success, deducts gems locally and drops back to the slider.
 */
using System;
using TelreRex.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EnemyChestButtonController : MonoBehaviour
{
    private MainController mainController;
    [Header("References")]
    [SerializeField] private Button enemyButton;
    [SerializeField] private Slider chestSlider;
    [SerializeField] private TextMeshProUGUI sliderText;
    [SerializeField] private TextMeshProUGUI timeRemainingText;
    [SerializeField] private GemResetButton gemResetButton;
    
    /// <summary>
    /// True while a countdown is running; set only by ShowTime and cleared by OnTimerRollover, it
    /// picks which branch Update takes.
    /// </summary>
    private bool timer;
    /// <summary>
    /// Remaining cooldown in seconds, counted down locally with Time.deltaTime instead of being
    /// re-read from DataStore while the timer runs.
    /// </summary>
    private float timeRem;
    private int enemiesToAdd;
    /// <summary>
    /// Gem price for skipping the remaining cooldown, refreshed every frame of the countdown and
    /// sent as-is when the reset is clicked.
    /// </summary>
    private int gemCostToReset;
    /// <summary>
    /// Blocks repeat reset requests while one is pending; both the success and failure callbacks
    /// clear it.
    /// </summary>
    private bool waitingForServerResponse;

    private void Start()
    {
        mainController = FindObjectOfType<MainController>();
        CheckTimeRem();
    }

    private void Update()
    {
        // A held chest item overrides the countdown and slider every frame.
        if (CheckChest())
        {
            ShowUnlock();
            return;
        }
            
        if (timer)
        {
            // The seconds are truncated before formatting, e.g. 3725.6 s shows 01:02:05.
            var timeSpan = new TimeSpan(0, 0, (int)timeRem);
            timeRemainingText.text = timeSpan.Hours.ToString("00") + ":" + timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
            timeRem -= Time.deltaTime;

            gemCostToReset = Economy.GetGemValueOfTimeSeconds(timeRem);
            gemResetButton.GemCost = gemCostToReset;

            // Once the countdown passes zero the stored value is zeroed too, so the next frame's
            // CheckTimeRem does not restart the timer.
            if (timeRem <= 0)
                OnTimerRollover();
        }
        else
        {
            // Not timing: re-read the data each frame so the slider follows new kills and a newly
            // stored cooldown starts the timer.
            CheckTimeRem();
        }
    }

    private void CheckTimeRem()
    {
        timeRem = DataStore.LocalPlayerData.SecondsRemainingNinjasKilledChest;
        if (timeRem <= 0)
        {
            var enemies = DataStore.LocalPlayerData.CurrentEnemiesKilled;
            // Reaching the required kills with no cooldown left makes the button openable only
            // once the chest item is present; until then the slider shows the kills.
            if (enemies >= DataStore.EnemyChestEnemiesRequired && CheckChest())
            {
                ShowUnlock();
                return;
            }
            ShowSlider();
            // The float cast avoids integer division, e.g. 3 of 10 kills gives 0.3 instead of 0.
            chestSlider.value = (float)enemies / DataStore.EnemyChestEnemiesRequired;
            sliderText.text = enemies + "/" + DataStore.EnemyChestEnemiesRequired;
        }
        else
        {
            ShowTime();
        }
    }

    private void OnTimerRollover()
    {
        DataStore.LocalPlayerData.SecondsRemainingNinjasKilledChest = 0;
        timer = false;
        ShowSlider();
    }

    private void ShowTime()
    {
        gemResetButton.gameObject.SetActive(true);
        timeRemainingText.gameObject.SetActive(true);
        chestSlider.gameObject.SetActive(false);
        enemyButton.interactable = false;
        timer = true;
    }

    private void ShowSlider()
    {
        gemResetButton.gameObject.SetActive(false);
        timeRemainingText.gameObject.SetActive(false);
        chestSlider.gameObject.SetActive(true);
        enemyButton.interactable = false;
    }

    /// <summary>
    /// The only state that makes the button clickable; it leaves timer untouched.
    /// </summary>
    private void ShowUnlock()
    {
        gemResetButton.gameObject.SetActive(false);
        timeRemainingText.gameObject.SetActive(true);
        chestSlider.gameObject.SetActive(false);
        enemyButton.interactable = true;
        timeRemainingText.text = "Ready For Unlock";
    }

    /// <summary>
    /// Scans the whole chest inventory for an item id match; an empty inventory returns false.
    /// </summary>
    private bool CheckChest()
    {
        foreach (var chest in DataStore.LocalPlayerData.Inventory.Chests)
        {
            if (chest.InstanceData.ItemId == "EnemyChest")
                return true;
        }
        return false;
    }

    public void OpenChest()
    {
        if (CheckChest())
        {
            // Unity's overloaded null check also treats a destroyed controller as missing.
            if(mainController)
                mainController.TransitionToChestScreen(MainController.ChestType.ENEMY);
        }
    }
    
    public void OnGemResetButtonClicked()
    {
        if(waitingForServerResponse) return;
        waitingForServerResponse = true;
        
        // The cost sent is the value from the last frame, while the success callback deducts the
        // GemCost the server reports back.
        CloudScriptFunctions.GemSpendResetChestTimer(MainController.ChestType.ENEMY,
            gemCostToReset,
            (CloudScriptFunctions.GemSpendResetChestTimerResult result) =>
            {
                waitingForServerResponse = false;
                var playFabManager = FindObjectOfType<PlayFabManager>();
                playFabManager.AddVirtualCurrency(CurrencyType.Gems, -result.GemCost);
                OnTimerRollover();
            }, 
            () =>
            {
                waitingForServerResponse = false;
            });
    }
}
