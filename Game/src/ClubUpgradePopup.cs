using TelreRex.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The club upgrade popup: a club's level and what its next level costs in shards and gold, and
/// the button that upgrades it.
/// </summary>
public class ClubUpgradePopup : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Text currLevelText;
    [SerializeField] private Text shardCost;
    [SerializeField] private Text goldCost;

    private InventoryItem<GolfClub> _club;

    /// <summary>
    /// Shows the club's level and the shards and gold owned against what the next level costs.
    /// </summary>
    public void SetClub(InventoryItem<GolfClub> club)
    {
        _club = club;
        currLevelText.text = LevelInfo.GetItemLevel(club.InstanceData).ToString();
        LevelInfo.UpgradePrice(club.InstanceData, out int shards, out int gold);
        shardCost.text = DataStore.LocalPlayerData.Inventory.ShardsForItem(club.CatalogData) + "/" + shards;
        goldCost.text = DataStore.LocalPlayerData.Gold + "/" + gold;
    }

    /// <summary>
    /// The upgrade button: upgrades the club with its shards and gold; the gear tab is rebuilt
    /// whether the backend agrees or refuses.
    /// </summary>
    public void UpgradeClub()
    {
        GearTabController gearTab = FindObjectOfType<GearTabController>();
        CloudScriptFunctions.UpgradeItem(DataStore.LocalPlayerData.Inventory.GetShardItem(_club.CatalogData), ShardTypes.GolfClub, gearTab.RefreshSelection, gearTab.RefreshSelection);
    }
}
