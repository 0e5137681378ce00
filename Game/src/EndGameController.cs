/*
 * Collects the round's results for the end-game screen and runs its animations in order. Awake
 * reads course, strokes, kills, time and gold from MainController and works out the star count
 * from strokes against par. It then calls the server to add the kills and stars to the player's
 * chests before sliding in the results. Without a MainController, the inspector debug fields
 * supply the values when debug is set. The chest panel calls back into ChestSlideFinished and
 * StartStars, which spawn kill and star icons on coroutines. Update counts both chest waits down
 * once a second, and ExitRewardScreen reloads the chest inventory before the game's player manager
 * is destroyed and the game ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TelreRex;
using TelreRex.Data;
using PlayFab.ClientModels;
using UnityEngine;

public class EndGameController : MonoBehaviour
{
    private MainController mainController;
    
    [Header("Sections")]
    public EndGameHeader header;
    public EndGameResults results;
    public EndGameChest chest;

    [Header("Prefabs")]
    public GameObject enemyKillPrefab;
    public GameObject starPrefab;

    /// <summary>
    /// Spawn counters stay with the object, so each coroutine spawns only up to the count still
    /// missing.
    /// </summary>
    private int enemiesSpawned;
    private int starsSpawned;
    /// <summary>
    /// Collects frame time so that the chest waits drop in whole-second steps.
    /// </summary>
    private float timer = 0.0f;

    public string CourseName { get; private set; }
    public string TourName { get; private set; }
    public int Par { get; private set; }
    public int ParStars { get; private set; }
    public int Strokes { get; private set; }
    public TimeSpan GameTime { get; private set; }
    public int EnemiesKilled { get; private set; }
    public int GoldEarned { get; set; }
    /// <summary>
    /// Seconds left on each chest's wait. Update counts them down, and EndGameChest reads them
    /// every frame.
    /// </summary>
    public long EnemyChestTimeRem { get; private set; }
    public long StarChestTimeRem { get; private set; }

    private ChestInformation _starChest;
    public ChestInformation StarChest { get { return _starChest; } }
    
    private ChestInformation _enemyChest;
    public ChestInformation EnemyChest { get { return _enemyChest; } }
    
    /// <summary>
    /// prevValue is the chest's count before this round and newValue the count after adding this
    /// round.
    /// </summary>
    public struct ChestInformation
    {
        public int prevValue;
        public int newValue;
    }

    [Header("Debug")]
    public bool debug;
    public string course;
    public string tour;
    public int par;
    public int strokes;
    public int time;
    public int enemiesKilled;
    public int currStars;
    public int chestTime;
    
    private void Awake()
    {
        mainController = FindObjectOfType<MainController>();
        
        if (mainController != null)
        {
            // debug is cleared whenever a MainController exists, so the inspector values are used
            // only in scenes without one.
            debug = false;
            CourseName = MainController.CourseInfo.name;
            TourName = "Also Testing";
            Par = MainController.CourseInfo.par;
            Strokes = MainController.RewardInfo.strokes;
            EnemiesKilled = MainController.RewardInfo.enemiesKilled;
            // Play time is floored to whole seconds; for example, 83.7 becomes 1 min 23 s.
            GameTime = new TimeSpan(0, 0, Mathf.FloorToInt(MainController.RewardInfo.time));
            GoldEarned = GamePlayerManager.LocalPlayer.GameStats.CoinsCollected;

            // Stars for strokes against par: par gives 1, each stroke under adds one up to 4 at
            // par minus 3 or better; over par gives 0. Example: par 4 with 2 strokes gives 3.
            if (Strokes == Par)
            {
                ParStars = 1;
            }
            else if (Strokes == Par - 1) 
            {
                ParStars = 2;
            } 
            else if (Strokes == Par - 2) 
            {
                ParStars = 3;
            }   
            else if (Strokes <= Par - 3) 
            {
                ParStars = 4;
            } 
            else 
            {
                ParStars = 0;
            }
            
            // These are read once here; later server answers update DataStore but not these
            // properties.
            EnemyChestTimeRem = DataStore.LocalPlayerData.SecondsRemainingNinjasKilledChest;
            StarChestTimeRem = DataStore.LocalPlayerData.SecondsRemainingStarChest;

            SetupChests();
        }
        else
        {
            // With no MainController and debug off, nothing is set and nothing slides in.
            if (debug)
            {
                CourseName = course;
                TourName = tour;
                Par = par;
                Strokes = strokes;
                EnemiesKilled = enemiesKilled;
                GameTime = new TimeSpan(0, 0, time);

                if (Strokes == Par)
                {
                    ParStars = 1;
                }
                else if (Strokes == Par - 1) 
                {
                    ParStars = 2;
                } 
                else if (Strokes == Par - 2) 
                {
                    ParStars = 3;
                }   
                else if (Strokes <= Par - 3) 
                {
                    ParStars = 4;
                } 
                else 
                {
                    ParStars = 0;
                }
                
                // In debug the star chest starts from currStars and the enemy chest from zero.
                _starChest.prevValue = currStars;
                _starChest.newValue = _starChest.prevValue + ParStars;

                _enemyChest.prevValue = 0;
                _enemyChest.newValue = enemiesKilled;
                
                EnemyChestTimeRem = chestTime;
                StarChestTimeRem = chestTime;
                
                StartCoroutine(results.SlideIn());
            }
        }
    }

    private void Update()
    {
        timer += Time.deltaTime;
        if (timer >= 1.0f)
        {
            // Subtracting one second instead of resetting keeps the leftover time; for example, a
            // timer of 1.02 goes on from 0.02. The waits keep falling below zero, and the chest
            // treats anything at or below zero as no wait.
            EnemyChestTimeRem--;
            StarChestTimeRem--;
            timer--;
        }
    }

    public void SlideInFinish()
    {
        chest.SlideIn();
    }

    public void ChestSlideFinished()
    {
        StartCoroutine(NinjaKilledChest());
    }

    IEnumerator NinjaKilledChest()
    {
        // Spawns one kill icon every 0.1 seconds, so five kills take about 0.5 seconds; each icon
        // is given the chest panel.
        while(enemiesSpawned < EnemiesKilled)
        {
            Instantiate(enemyKillPrefab, results.EnemySpawn).GetComponent<EnemyKillController>().SetChest(chest);
            enemiesSpawned++;
            yield return new WaitForSeconds(.1f);
        }
    }

    public void StartStars()
    {
        StartCoroutine(StartStarChest());
    }

    IEnumerator StartStarChest()
    {
        List<EndgameStarController> stars = new List<EndgameStarController>();
        while (starsSpawned < ParStars)
        {
            // StarSpawn is indexed by the stars spawned so far, so it needs at least ParStars
            // entries, which can be up to 4.
            EndgameStarController newStar = Instantiate(starPrefab, results.StarSpawn[starsSpawned]).GetComponent<EndgameStarController>();
            newStar.SetChest(chest);
            stars.Add(newStar);
            starsSpawned++;
            yield return new WaitForSeconds(.25f);
        }

        // All stars appear first, then after half a second they start moving together.
        yield return new WaitForSeconds(.5f);

        foreach (EndgameStarController esc in stars)
        {
            esc.StartMove();
        }
    }

    public void ExitRewardScreen()
    {
        // Without a MainController, as in a debug run, exiting does nothing.
        if (mainController)
        {
            PlayFabManager.ReloadChestInventory(EndGame);
        }
    }

    private void EndGame()
    {
        // The player manager is destroyed before the main controller ends the game.
        DeleteGameNinjas();
        mainController.EndGame();
    }

    private void DeleteGameNinjas()
    {
        var gameManager = FindObjectOfType<GamePlayerManager>();
        if (gameManager != null)
        {
            Destroy(gameManager.gameObject);
        }
    }

    /// <summary>
    /// The kill count update and the star grant run one after the other, and the results slide in
    /// once the star grant has answered; a failed kill count update still goes on to the star grant.
    /// </summary>
    void SetupChests()
    {
        // The previous counts come from local data, and the new counts add this round's kills and
        // stars.
        _enemyChest.prevValue = DataStore.LocalPlayerData.CurrentEnemiesKilled;
        _enemyChest.newValue = _enemyChest.prevValue + EnemiesKilled;
        _starChest.prevValue = DataStore.LocalPlayerData.CurrentStars;
        _starChest.newValue = _starChest.prevValue + ParStars;

        CloudScriptFunctions.UpdateKillChest(EnemiesKilled, result =>
        {
            DataStore.LocalPlayerData.CurrentEnemiesKilled = result.killCount;
            DataStore.LocalPlayerData.SecondsRemainingNinjasKilledChest = result.killChestWaitTime;

            CloudScriptFunctions.GiveStars(ParStars, StartSequence, FailedSequence);

        }, () =>
        {
            Debug.LogError("Failed to update kill chest count");
            CloudScriptFunctions.GiveStars(ParStars, StartSequence, FailedSequence);
        });
    }

    void StartSequence(CloudScriptFunctions.GiveStarsResult result)
    {
        // The server's star count and chest wait are kept locally, as the kill path does.
        DataStore.LocalPlayerData.CurrentStars = result.starCount;
        DataStore.LocalPlayerData.SecondsRemainingStarChest = result.starChestWaitTime;

        StartCoroutine(results.SlideIn());
    }

    void FailedSequence()
    {
        // Without the server's star count the round's results still slide in, as they do
        // after a granted one, so the end screen does not stall.
        StartCoroutine(results.SlideIn());
    }
}
