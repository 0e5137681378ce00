/*
 * Shows one daily challenge tile with its name, prizes, entry button label and a countdown redrawn
 * every frame. A tap enters the challenge in one of three ways. A held ticket starts it at once.
 * Enough gems buy an entry through a cloud script call, which then takes the gems off locally and
 * starts it. Otherwise the gem shop popup opens. A busy flag shared by ButtonClick and
 * StartChallenge allows only one entry at a time, and Start must have found the main menu
 * controller before any tap.
 */
using System;
using Newtonsoft.Json;
using TelreRex;
using TelreRex.DailyChallenge;
using TelreRex.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengeCarrouselItem : MonoBehaviour
{
    [SerializeField] private Text nameText;
    [SerializeField] private Image biomeImage;
    [SerializeField] private Text firstPrize;
    [SerializeField] private Text secondPrize;
    [SerializeField] private Text timeLeftText;
    [SerializeField] private Text buttonText;
    private bool _isWaitingForButtonCallback;
    private MainMenuController _mainMenuController;

    public bool IsFreeTry
    {
        set
        {
            // The gem label reads the current cost each time it is set; for example, a cost of 50
            // shows "Fee: 50 Gems".
            buttonText.text = value ? "Free Try!" : $"Fee: {DataStore.DailyChallengeGemCost} Gems";
        }
    }

    public string Name
    {
        set
        {
            nameText.text = value;
        }
    }

    public string FirstPrize
    {
        set
        {
            firstPrize.text =  "First Prize: " + value;
        }
    }

    public string SecondPrize
    {
        set
        {
            secondPrize.text = "Second Prize: " + value;
        }
    }

    void Start()
    {
        _mainMenuController = FindObjectOfType<MainMenuController>();
    }

    public void ButtonClick()
    {
        // Blocks repeat taps while an entry is in flight; the flag is cleared once the entry has
        // been answered or has turned to the gem shop.
        if (_isWaitingForButtonCallback)
        {
            return;
        }

        _isWaitingForButtonCallback = true;

        // Tickets are checked before gems, so a player who holds a ticket never spends gems here.
        if (DataStore.LocalPlayerData.DailyChallengeTicketCount > 0)
        {
            StartChallenge();
        }
        else if (DataStore.LocalPlayerData.Gems >= DataStore.DailyChallengeGemCost)
        {
            CloudScriptFunctions.BuyDailyChallenge(() =>
            {
                // Gems are taken off the local balance only after the purchase call succeeds; the
                // cost is negated to turn it into a deduction.
                FindObjectOfType<PlayFabManager>().AddVirtualCurrency(CurrencyType.Gems,
                    -DataStore.DailyChallengeGemCost);
                StartChallenge();
            }, () =>
            {
                // On a failed purchase only the flag is cleared, so the player can tap again;
                // nothing else is shown.
                _isWaitingForButtonCallback = false;
            });
        }
        else
        {
            _mainMenuController.OpenPopupBuyGems();
            _isWaitingForButtonCallback = false;
        }
    }

    private void StartChallenge()
    {
        // The callback clears the busy flag, so taps stay blocked until the main menu controller
        // calls it.
        _mainMenuController.StartDailyChallenge(() => { _isWaitingForButtonCallback = false; });
    }

    private void Update()
    {
        // Only hours, minutes and seconds are shown, so whole days are dropped; for example, 90061
        // seconds (1 day, 1 h, 1 min, 1 s) shows as 01:01:01.
        var timeLeft = TimeSpan.FromSeconds(Timers.DailyChallengeTimer.TimeRemaining);
        timeLeftText.text = $"Time Left: {timeLeft.Hours:D2}:{timeLeft.Minutes:D2}:{timeLeft.Seconds:D2}";
    }
}
