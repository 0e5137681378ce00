/*
 * Runs the chest panel of the end-game screen in two rounds: first the enemy chest, then the star
 * chest. The animator's "In" flag slides the panel, and SlideInFinished and SlideOutFinished use
 * the slideIn and slideOut counters to pick the next step. After the enemy slide-in, the
 * controller spawns kill icons; IncEnemy counts them, and after the last one the panel slides out
 * and back in for the star chest, whose stars are counted by IncStar. Each setup shows progress
 * toward the chest's goal, or, while the chest's wait has time left, lets Update show that
 * countdown instead.
 */
using System;
using TelreRex.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EndGameChest : MonoBehaviour
{
    public EndGameController endGameController;

    [SerializeField, Header("References")]
    private Animator anim;

    [SerializeField] private Slider slider;
    [SerializeField] private TextMeshProUGUI sliderText;
    [SerializeField] private Image chestImage;

    [SerializeField, Header("Sprites")]
    private Sprite starChestSprite;

    [SerializeField] private Sprite enemyChestSprite;

    private int numberOfEnemies;
    private int numberOfStars;
    private int slideIn;
    private int slideOut;
    private bool updateEnemyTime;
    private bool updateStarTime;

    public void SlideIn()
    {
        // With no kills both counters start at 1, so the first slide shows the star chest.
        // SlideInFinished then starts the stars, and the later slide-out does not slide in again.
        if (endGameController.EnemiesKilled == 0 && slideIn == 0)
        {
	        slideIn++;
	        slideOut++;
        }
        
        if (slideIn == 0)
        {
	        SetupEnemyChest(endGameController.EnemyChest.prevValue);
        }
        else if (slideIn == 1)
        {
	        SetupStarChest(endGameController.StarChest.prevValue);
        }

        anim.SetBool("In", true);
    }

    public void SlideOut()
    {
        anim.SetBool("In", false);
    }

    public void SlideInFinished()
    {
        // When slideIn is 0 the enemy round has just appeared; when it is 1 the star round has.
        if (slideIn == 0)
            endGameController.ChestSlideFinished();
        else if (slideIn == 1)
            endGameController.StartStars();
        
        slideIn++;
    }

    public void SlideOutFinished()
    {
        // Only the first slide-out, which ends the enemy round, brings in the star round; later
        // ones do nothing.
        if (slideOut == 0)
        {
            SlideIn();
        }
        slideOut++;
    }

    public void IncEnemy()
    {
        numberOfEnemies++;
        // Shows a running total of the earlier value plus the icons counted so far; for example, a
        // prevValue of 40 shows 43 on the third icon.
        SetupEnemyChest(endGameController.EnemyChest.prevValue + numberOfEnemies);
        if (numberOfEnemies == endGameController.EnemiesKilled)
        {
            SlideOut();
        }
    }

    public void IncStar()
    {
        numberOfStars++;
        SetupStarChest(endGameController.StarChest.prevValue + numberOfStars);
        if (numberOfStars == endGameController.ParStars)
        {
            SlideOut();
        }
    }

    private void SetupEnemyChest(int numberOfEnemies)
    {
        chestImage.sprite = enemyChestSprite;
        var timeLeft = endGameController.EnemyChestTimeRem;
        // The shown count is capped at 100 enemies here and at 10 stars below; for example, 120
        // kills display as 100.
        if (numberOfEnemies > 100)
        {
            numberOfEnemies = 100;
        }
        // Progress is a fraction of the goal; with a goal of 50, for example, 30 enemies give 0.6
        // and the text "30/50".
        if (timeLeft <= 0)
        {
            var enemyChestProgress = (float) numberOfEnemies / DataStore.EnemyChestEnemiesRequired;
            sliderText.text = numberOfEnemies + "/" + DataStore.EnemyChestEnemiesRequired;
            slider.value = enemyChestProgress;
            return;
        }

        // The two flags are set opposite to each other, so Update draws only the current chest's
        // countdown.
        updateStarTime = false;
        updateEnemyTime = true;
    }

    private void SetupStarChest(int numberOfStars)
    {
        chestImage.sprite = starChestSprite;
        var timeLeft = endGameController.StarChestTimeRem;
        if (numberOfStars > 10)
        {
            numberOfStars = 10;
        }
        if (timeLeft <= 0)
        {
            var starChestProgress = (float)numberOfStars / DataStore.StarChestStarsRequired;
            sliderText.text = numberOfStars + "/" + DataStore.StarChestStarsRequired;
            slider.value = starChestProgress;
            return;
        }

        updateStarTime = true;
        updateEnemyTime = false;
    }

    private string SecondsToTime(float time)
    {
        var timeSpan = TimeSpan.FromSeconds(time);
        return timeSpan.Hours.ToString("00") + ":" + timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
    }

    private void Update()
    {
        if (updateStarTime)
        {
            var time = endGameController.StarChestTimeRem;
            sliderText.text = SecondsToTime(time);
            // The slider gets the raw seconds left, not a fraction, so how full it looks depends
            // on the slider's range.
            slider.value = time;
        }

        if (updateEnemyTime)
        {
            var time = endGameController.EnemyChestTimeRem;
            sliderText.text = SecondsToTime(time);
            slider.value = time;
        }
    }
}
