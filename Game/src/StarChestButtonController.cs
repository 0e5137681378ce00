/*
 * Controls the star-chest button, switching between a cooldown countdown with a gem skip, a
 * star-progress slider and a ready-to-unlock state. Each frame Update checks the inventory for the
 * star chest item first. If the item is missing, Update either counts the locally held cooldown
 * down or calls CheckTimeRem to re-read the stored cooldown and star count from DataStore. A gem
 * reset goes to the server one request at a time and, on success, removes the charged gems locally
 * and ends the cooldown.
 */
using System;
using TelreRex.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StarChestButtonController : MonoBehaviour
{
    private MainController mainController;
    [Header("References")]
    [SerializeField] private Button starButton;
    [SerializeField] private Slider chestSlider;
    [SerializeField] private TextMeshProUGUI sliderText;
    [SerializeField] private TextMeshProUGUI timeRemainingText;
    [SerializeField] private GemResetButton gemResetButton;
    
    /// <summary>
    /// Set by ShowTime and cleared by OnTimerRollover; while set, Update counts timeRem down
    /// instead of re-reading DataStore.
    /// </summary>
    private bool timer;
    private float timeRem;
    private int starsToAdd;
    /// <summary>
    /// Recomputed every countdown frame so the gem button shows, and the reset request sends, the
    /// current price.
    /// </summary>
    private int gemCostToReset;
    /// <summary>
    /// Guards against sending a second reset while the first has not answered.
    /// </summary>
    private bool waitingForServerResponse;
    
    private void Start()
    {
        mainController = FindObjectOfType<MainController>();
        CheckTimeRem();
    }

    private void Update()
    {
        // Holding the chest item short-circuits everything else, including the countdown.
        if (CheckChest())
        {
            ShowUnlock();
            return;
        }
        
        if (timer)
        {
            // Only whole seconds are shown: 59.9 s displays as 00:00:59.
            var timeSpan = new TimeSpan(0, 0, (int)timeRem);
            timeRemainingText.text = timeSpan.Hours.ToString("00") + ":" + timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
            timeRem -= Time.deltaTime;
            
            gemCostToReset = Economy.GetGemValueOfTimeSeconds(timeRem);
            gemResetButton.GemCost = gemCostToReset;

            // Reaching zero clears the stored seconds so CheckTimeRem on the next frame reads 0
            // and shows the slider.
            if (timeRem <= 0)
                OnTimerRollover();
        }
        else
        {
            // Polling here lets the slider pick up new stars, and a newly set cooldown switches
            // the button to the timer.
            CheckTimeRem();
        }
    }

    /// <summary>
    /// Zeroes the stored cooldown so it matches the local countdown, then leaves timer mode.
    /// </summary>
    private void OnTimerRollover()
    {
        DataStore.LocalPlayerData.SecondsRemainingStarChest = 0;
        timer = false;
        ShowSlider();
    }
    
    private void CheckTimeRem()
    {
        timeRem = DataStore.LocalPlayerData.SecondsRemainingStarChest;
        if (timeRem <= 0)
        {
            var stars = DataStore.LocalPlayerData.CurrentStars;
            // Enough stars with no cooldown left opens the button only once the chest item is
            // present; until then the slider shows the stars.
            if (stars >= DataStore.StarChestStarsRequired && CheckChest())
            {
                ShowUnlock();
                return;
            }
            ShowSlider();
            // Progress fraction, e.g. 7 of 20 stars gives 0.35; the cast keeps it from truncating
            // to 0.
            chestSlider.value = (float)stars / DataStore.StarChestStarsRequired;
            sliderText.text = stars + "/" + DataStore.StarChestStarsRequired;
        }
        else
        {
            ShowTime();
        }
    }

    private void ShowTime()
    {
        gemResetButton.gameObject.SetActive(true);
        timeRemainingText.gameObject.SetActive(true);
        chestSlider.gameObject.SetActive(false);
        starButton.interactable = false;
        timer = true;
    }
    
    private void ShowSlider()
    {
        gemResetButton.gameObject.SetActive(false);
        timeRemainingText.gameObject.SetActive(false);
        chestSlider.gameObject.SetActive(true);
        starButton.interactable = false;
    }

    /// <summary>
    /// Enables the button and replaces the countdown text; timer is left as is, but Update returns
    /// before the countdown while the chest is held.
    /// </summary>
    private void ShowUnlock()
    {
        gemResetButton.gameObject.SetActive(false);
        timeRemainingText.gameObject.SetActive(true);
        chestSlider.gameObject.SetActive(false);
        starButton.interactable = true;
        timeRemainingText.text = "Ready For Unlock";
    }

    private bool CheckChest()
    {
        foreach (var chest in DataStore.LocalPlayerData.Inventory.Chests)
        {
            if (chest.InstanceData.ItemId == "StarChest")
                return true;
        }
        return false;
    }
    
    public void OpenChest()
    {
        // Checked again so a click after the chest is gone does nothing.
        if (CheckChest())
        {
            if(mainController)
                mainController.TransitionToChestScreen(MainController.ChestType.STAR);
        }
    }

    public void OnGemResetButtonClicked()
    {
        if(waitingForServerResponse) return;
        waitingForServerResponse = true;
        
        CloudScriptFunctions.GemSpendResetChestTimer(MainController.ChestType.STAR,
            gemCostToReset,
            (CloudScriptFunctions.GemSpendResetChestTimerResult result) =>
        {
            waitingForServerResponse = false;
            var playFabManager = FindObjectOfType<PlayFabManager>();
            // The deduction uses the cost the server returns rather than the value that was sent.
            playFabManager.AddVirtualCurrency(CurrencyType.Gems, -result.GemCost);
            OnTimerRollover();
        }, 
        () =>
        {
            // On failure only the guard is released, so the timer keeps running and the player can
            // retry.
            waitingForServerResponse = false;
        });
    }
}
