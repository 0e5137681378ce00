/*
 * Fills the profile popup with the local player's name, avatar and statistics. Start shows the
 * name and avatar at once from stored data, then asks PlayFabManager for statistics, which come
 * back through SetPlayerStats.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TelreRex.Data;

public class ProfilePopupController : MonoBehaviour 
{
    [Header("References")]
    public Text nameText;
    public Image avatarImage;
    public Slider expSlider;
    public Text levelText;
    public Text strokesText;
    public Text enemyText;
    public Text coinsText;
    public Text yardageText;
    public Text gamesPlayedText;

    private PlayFabManager pfm;

    private void Start()
    {
        pfm = FindObjectOfType<PlayFabManager>();
        SetInfo();
        GetPlayerStats();
    }

    private void SetInfo()
    {
        nameText.text = PlayFabManager.DisplayName;
        avatarImage.sprite = NinjaSkinLoader.GetAvatar(DataStore.LocalPlayerData.Inventory.CurrentSkin.CatalogData.ItemId);
    }

    private void GetPlayerStats()
    {
        pfm.GetPlayerStatistics(SetPlayerStats);
    }

    /// <summary>
    /// Expects the keys Exp, Strokes, EnemyKills, CoinsCollected, BallDistanceTraveled and
    /// GamesPlayed; if a key is missing, the dictionary indexer throws.
    /// </summary>
    public void SetPlayerStats(Dictionary<string, int> stats)
    {
        int playerLevel = Leveling.GetLevelFromExp(stats["Exp"]);
        levelText.text = "Level " + playerLevel;
        int expOwned = stats["Exp"] - Leveling.GetExpForLevel(playerLevel);
        float expNeeded = Leveling.GetExpForLevelUp(playerLevel);
        // The slider shows progress within the current level: if GetExpForLevel returns 200 and
        // GetExpForLevelUp returns 100, then 250 exp gives 50 / 100 = 0.5.
        expSlider.value = (float)expOwned / expNeeded;
        strokesText.text = stats["Strokes"].ToString();
        enemyText.text = stats["EnemyKills"].ToString();
        coinsText.text = stats["CoinsCollected"].ToString();
        yardageText.text = stats["BallDistanceTraveled"].ToString();
        gamesPlayedText.text = stats["GamesPlayed"].ToString();

    }
}
