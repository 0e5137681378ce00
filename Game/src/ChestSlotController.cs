/*
 * Shows one chest slot in one of four states by activating one of the empty, locked, unlocking and
 * unlocked objects, and fills that state's texts and images. Only the empty state disables the
 * slot's Button. The time texts use hours, minutes and seconds, and the unlocking gem cost is the
 * number of whole minutes left.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChestSlotController : MonoBehaviour
{
    public GameObject empty;
    public GameObject locked;
    public GameObject unlocking;
    public GameObject unlocked;

    public Text lockedTimeToUnlockText;
    public Text lockedChestTypeText;
    public Image lockedChestImage;
    public Text unlockingTimeText;
    public Text unlockingGemsText;
    public Image unlockingChestImage;
    public Text unlockedChestTypeText;
    public Image unlockedChestImage;

    /// <summary>
    /// Each Set method turns one state object on and the other three off, so callers do not need to
    /// clear the previous state.
    /// </summary>
    public void SetEmpty()
    {
        empty.SetActive(true);
        locked.SetActive(false);
        unlocking.SetActive(false);
        unlocked.SetActive(false);

        GetComponent<Button>().interactable = false;
    }

    public void SetLocked()
    {
        empty.SetActive(false);
        locked.SetActive(true);
        unlocking.SetActive(false);
        unlocked.SetActive(false);

        GetComponent<Button>().interactable = true;
    }

    public void SetUnlocking()
    {
        empty.SetActive(false);
        locked.SetActive(false);
        unlocking.SetActive(true);
        unlocked.SetActive(false);

        GetComponent<Button>().interactable = true;
    }

    public void SetUnlocked()
    {
        empty.SetActive(false);
        locked.SetActive(false);
        unlocking.SetActive(false);
        unlocked.SetActive(true);

        GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Hours and minutes appear only when nonzero, while seconds always appear, so 1 h 0 m 5 s
    /// shows 1H 5S. Hours is the TimeSpan component, so whole days are left out of the text.
    /// </summary>
    public void SetTimeRemaining(TimeSpan timeRem)
    {
        string timeString = "";
        if (timeRem.Hours > 0)
        {
            timeString += timeRem.Hours + "H ";
        }
        if (timeRem.Minutes > 0)
        {
            timeString += timeRem.Minutes + "M ";
        }
        timeString += timeRem.Seconds + "S";
        unlockingTimeText.text = timeString;
        // The gem cost is total minutes truncated: 90.5 minutes costs 90, and less than a minute
        // costs 0.
        SetGemCost((int)timeRem.TotalMinutes);
    }

    private void SetGemCost(int minutesRemaining)
    {
        unlockingGemsText.text = minutesRemaining.ToString();
    }

    public void SetChestType(string type)
    {
        lockedChestTypeText.text = type;
        unlockedChestTypeText.text = type;
    }

    /// <summary>
    /// Shows hours and minutes only, so 90 gives 1H 30M, 60 gives 1H with a trailing space, and 0
    /// gives empty text.
    /// </summary>
    public void SetTimeToUnlock(int minutes)
    {
        var timeSpan = new TimeSpan(0, minutes, 0);
        string timeString = "";
        if (timeSpan.Hours > 0)
        {
            timeString += timeSpan.Hours + "H ";
        }
        if (timeSpan.Minutes > 0)
        {
            timeString += timeSpan.Minutes + "M";
        }
        lockedTimeToUnlockText.text = timeString;
    }

    public void SetImage(Sprite sprite)
    {
        lockedChestImage.sprite = sprite;
        unlockingChestImage.sprite = sprite;
        unlockedChestImage.sprite = sprite;
    }
}
