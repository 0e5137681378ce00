/*
 * Runs the chest-opening scene. On start it picks a chest from the local inventory by the chest
 * type set in MainController, removes that chest locally and asks PlayFabManager to open it,
 * passing SetupRewards as the callback. SetupRewards turns the returned item instances into
 * ChestReward entries, sets canOpen and fires the chest's Open animation. SetCards then spawns one
 * card per reward, numbers their spawn animations in order, and credits gold, gems, balls and
 * shards to DataStore.LocalPlayerData. CollectButton reloads read-only user data and returns to
 * the main menu. With no MainController in the scene, the chest opens at once and SetCards adds
 * four debug cards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFab.ClientModels;
using TelreRex;
using TelreRex.Data;

public class ChestScreenController : MonoBehaviour
{
    /// <summary>
    /// Found in Start. When it is absent the scene runs without real rewards, and SetCards checks
    /// it again to decide whether to add debug cards.
    /// </summary>
    private MainController mainController;
    private PlayFabManager playFabManager;
    /// <summary>
    /// Optional: both sound methods skip playback when it is not assigned.
    /// </summary>
    [SerializeField] private ChestSoundController chestSoundController;
    [Header("Prefabs")]
    public GameObject cardPrefab;

    [Header("References")]
    public Animator chest;
    public Transform worldSpaceCanvas;
    public GameObject collectButton;

    /// <summary>
    /// Filled by SetupRewards and read by SetCards, so SetCards shows real rewards only after the
    /// open callback has run.
    /// </summary>
    private List<ChestReward> rewards = new List<ChestReward>();
    /// <summary>
    /// Holds every spawned card, debug ones included; its count picks the next card's Spawn trigger
    /// number.
    /// </summary>
    private List<ChestCardController> cards = new List<ChestCardController>();

    private int currCard = 0;
    private int chestToOpen;
    /// <summary>
    /// Gate for OpenChest. It stays false until rewards have been received, or is set at once when
    /// there is no MainController.
    /// </summary>
    private bool canOpen = false;

    private void Start()
    {
        mainController = FindObjectOfType<MainController>();
        playFabManager = FindObjectOfType<PlayFabManager>();
        collectButton.SetActive(false);

        // With a MainController, the chest type decides which inventory chest is opened. STAR,
        // ENEMY and DAILY_CHALLENGE search by item id; any other type uses the index
        // MainController stored in chestToOpen.
        if (mainController)
        {
            if (mainController.Chest == MainController.ChestType.STAR)
            {
                GetStarRewards();
            }
            else if (mainController.Chest == MainController.ChestType.ENEMY)
            {
                GetEnemyRewards();
            }
            else if (mainController.Chest == MainController.ChestType.DAILY_CHALLENGE)
            {
                GetDailyChallengeRewards();
            }
            else
            {
                chestToOpen = mainController.chestToOpen;
                GetRewards();
            }
        }
        else
        {
            // No MainController means there is no inventory chest to open, so the chest animation
            // starts straight away with no rewards; SetCards then shows four debug cards.
            canOpen = true;
            OpenChest();
        }
    }

    /// <summary>
    /// Sets the animator's Open trigger and returns true only once canOpen is set; before that it
    /// does nothing and returns false.
    /// </summary>
    public bool OpenChest()
    {
        if (canOpen)
        {
            chest.SetTrigger("Open");
            
            return true;
        }

        return false;
    }

    /// <summary>
    /// Hands the chest's instance data to PlayFabManager.OpenChest before removing it, because
    /// after Remove the index chestToOpen would point at a different chest or past the end of the
    /// list.
    /// </summary>
    private void GetRewards()
    {
        PlayFabManager.OpenChest(DataStore.LocalPlayerData.Inventory.Chests[chestToOpen].InstanceData, SetupRewards);
        DataStore.LocalPlayerData.Inventory.Chests.Remove(DataStore.LocalPlayerData.Inventory.Chests[chestToOpen]);
    }

    /// <summary>
    /// Opens the first chest with item id StarChest, if there is one. With none, no open is
    /// requested here, so canOpen stays false.
    /// </summary>
    private void GetStarRewards()
    {
        // The break right after Remove leaves the foreach before the enumerator moves on;
        // continuing to iterate a List after changing it throws InvalidOperationException.
        foreach (var chest in DataStore.LocalPlayerData.Inventory.Chests)
        {
            if (chest.InstanceData.ItemId == "StarChest")
            {
                PlayFabManager.OpenChest(chest.InstanceData, SetupRewards);
                DataStore.LocalPlayerData.Inventory.Chests.Remove(chest);
                break;
            }
        }
    }

    /// <summary>
    /// Same search as GetStarRewards, for the first EnemyChest.
    /// </summary>
    private void GetEnemyRewards()
    {
        foreach (var chest in DataStore.LocalPlayerData.Inventory.Chests)
        {
            if (chest.InstanceData.ItemId == "EnemyChest")
            {
                PlayFabManager.OpenChest(chest.InstanceData, SetupRewards);
                DataStore.LocalPlayerData.Inventory.Chests.Remove(chest);
                break;
            }
        }
    }

    /// <summary>
    /// Takes whichever Tier2Chest or Tier1Chest comes first in inventory order; neither tier is
    /// preferred.
    /// </summary>
    private void GetDailyChallengeRewards()
    {
        foreach (var chest in DataStore.LocalPlayerData.Inventory.Chests)
        {
            if (chest.InstanceData.ItemId == "Tier2Chest" || chest.InstanceData.ItemId == "Tier1Chest")
            {
                PlayFabManager.OpenChest(chest.InstanceData, SetupRewards);
                DataStore.LocalPlayerData.Inventory.Chests.Remove(chest);
                break;
            }
        }
    }

    /// <summary>
    /// Callback for PlayFabManager.OpenChest. It converts each returned item by its ItemClass and
    /// ignores any other class, then allows and starts the opening animation.
    /// </summary>
    public void SetupRewards(List<PlayFab.ClientModels.ItemInstance> items)
    {
        foreach (var item in items)
        {
            // A currency bundle becomes a reward built from its item id alone.
            if (item.ItemClass == "CurrencyBundle")
            {
                // Currency stuff
                ChestReward reward = new ChestReward(item.ItemId);
                rewards.Add(reward);
            }
            else if (item.ItemClass == "ShardBundle")
            {
                // Shard and ball bundles use the first entry of BundleContents as the item and the
                // number of entries as the amount, so a bundle listing one id three times gives
                // Amount 3. A null list logs an error and the break leaves the whole foreach, so
                // later items are not converted, yet the chest still opens below.
                if (item.BundleContents == null)
                {
                    Debug.LogError("Trying to access a null array element");
                    break;
                }
                // Shard stuff
                ChestReward reward = new ChestReward(ChestReward.RewardType.SHARD, item.BundleContents[0], item.BundleContents.Count, "");
                rewards.Add(reward);
            }
            else if (item.ItemClass == "BallBundle")
            {
                if( item.BundleContents == null )
                {
                    Debug.LogError("Trying to access a null array element");
                    break;
                }
                // Ball stuff
                ChestReward reward = new ChestReward(ChestReward.RewardType.Ball, item.BundleContents[0], item.BundleContents.Count, items.Find(i => i.ItemId == item.BundleContents[0]).ItemInstanceId);
                rewards.Add(reward);
            }
        }
        // Set even when no item produced a reward, so the chest opens once the callback arrives.
        canOpen = true;
        OpenChest();
    }

    /// <summary>
    /// Both spawns the cards and applies each reward to DataStore.LocalPlayerData, so each call
    /// shows and credits the current rewards list again.
    /// </summary>
    public void SetCards()
    {
        ChestCardController card;
        // Without MainController, four placeholder cards with the fixed triggers Spawn1 to Spawn4
        // come first.
        if (!mainController)
        {
            card = Instantiate(cardPrefab, worldSpaceCanvas).GetComponent<ChestCardController>();
            card.SetRewardDebug();
            card.GetComponent<Animator>().SetTrigger("Spawn1");
            cards.Add(card);

            card = Instantiate(cardPrefab, worldSpaceCanvas).GetComponent<ChestCardController>();
            card.SetRewardDebug();
            card.GetComponent<Animator>().SetTrigger("Spawn2");
            cards.Add(card);

            card = Instantiate(cardPrefab, worldSpaceCanvas).GetComponent<ChestCardController>();
            card.SetRewardDebug();
            card.GetComponent<Animator>().SetTrigger("Spawn3");
            cards.Add(card);

            card = Instantiate(cardPrefab, worldSpaceCanvas).GetComponent<ChestCardController>();
            card.SetRewardDebug();
            card.GetComponent<Animator>().SetTrigger("Spawn4");
            cards.Add(card);
        }

        // Each reward gets a new card; the reward type decides both the label shown and which part
        // of the local data changes.
        for( int i = 0; i < rewards.Count; i++)
        {
            card = Instantiate(cardPrefab, worldSpaceCanvas).GetComponent<ChestCardController>();
            var reward = rewards[i];
            // Set skin etc.
            if (reward.Type == ChestReward.RewardType.GOLD)
            {
                card.SetReward("Gold", "GOLD", reward.Amount, reward.Type);
                // Gold and gems are added to the local totals as each card is created.
                DataStore.LocalPlayerData.Gold += reward.Amount;
            }
            else if (reward.Type == ChestReward.RewardType.GEM)
            {
                card.SetReward("Gems", "GEM", reward.Amount, reward.Type);
                DataStore.LocalPlayerData.Gems += reward.Amount;
            }
            else if (reward.Type == ChestReward.RewardType.Ball)
            {
                Ball ball = reward.Ball;
                string ballInstanceId = reward.BallInstanceId;
                card.SetReward(ball.DisplayName, ball.ItemId, reward.Amount, ChestReward.RewardType.Ball);
                // Balls stack: a held ball with the same catalog id has its RemainingUses raised
                // by the amount. A new inventory entry is added only when no such ball is held,
                // using the instance id found in SetupRewards.
                bool found = false;
                foreach( var heldBall in DataStore.LocalPlayerData.Inventory.Balls)
                {
                    if( heldBall.CatalogData.ItemId == ball.ItemId )
                    {
                        heldBall.InstanceData.RemainingUses += reward.Amount;
                        found = true;
                        break;
                    }
                }
                if( !found )
                {
                    var ballInstance = new ItemInstance() { ItemInstanceId = ballInstanceId, RemainingUses = reward.Amount };
                    var invenballItem = new InventoryItem<Ball>(ball, ballInstance);
                    DataStore.LocalPlayerData.Inventory.Balls.Add(invenballItem);
                }
            }
            else if (reward.Type == ChestReward.RewardType.SHARD)
            {
                Shard shard = reward.Shard;
                // Each shard kind looks up its owning item in the matching catalog to label the
                // card with that club, skin or weapon. It then adds the amount to a held shard
                // with the same ItemId, or adds a new shard entry holding the amount as
                // RemainingUses.
                if (shard.ShardType == ShardTypes.GolfClub)
                {
                    GolfClub club;
                    // If the club is not in the catalog, only an error is logged; the card is
                    // still spawned below, without SetReward. The skin and weapon branches behave
                    // the same way.
                    if (DataStore.ClubCatalog.TryGetItemById(shard.ShardItemID, out club))
                    {
                        card.SetReward(club.DisplayName, club.ItemId, reward.Amount, ChestReward.RewardType.CLUB);
                        bool found = false;
                        foreach (var heldShard in DataStore.LocalPlayerData.Inventory.Shards)
                        {
                            if (heldShard.InstanceData.ItemId == shard.ItemId)
                            {
                                heldShard.InstanceData.RemainingUses += reward.Amount;
                                found = true;
                                break;
                            }
                        }
                        if( !found )
                        {
                            var shardInstance = new ItemInstance();
                            shardInstance.RemainingUses = reward.Amount;
                            var invenShardItem = new InventoryItem<Shard>(shard, shardInstance);
                            DataStore.LocalPlayerData.Inventory.Shards.Add(invenShardItem);
                        }
                    }
                    else
                    {
                        Debug.LogError("No club with ID: " + shard.ShardItemID);
                    }
                }
                else if (shard.ShardType == ShardTypes.Skin)
                {
                    NinjaSkin skin;
                    if (DataStore.SkinCatalog.TryGetItemById(shard.ShardItemID, out skin))
                    {
                        card.SetReward(skin.DisplayName, skin.ItemId, reward.Amount, ChestReward.RewardType.SKIN);
                        bool found = false;
                        foreach (var heldShard in DataStore.LocalPlayerData.Inventory.Shards)
                        {
                            if (heldShard.InstanceData.ItemId == shard.ItemId)
                            {
                                heldShard.InstanceData.RemainingUses += reward.Amount;
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            var shardInstance = new ItemInstance();
                            shardInstance.RemainingUses = reward.Amount;
                            var invenShardItem = new InventoryItem<Shard>(shard, shardInstance);
                            DataStore.LocalPlayerData.Inventory.Shards.Add(invenShardItem);
                        }
                    }
                    else
                    {
                        Debug.LogError("No skin with ID: " + shard.ShardItemID);
                    }
                }
                else if (shard.ShardType == ShardTypes.Weapon)
                {
                    Weapon weap;
                    if (DataStore.WeaponCatalog.TryGetItemById(shard.ShardItemID, out weap))
                    {
                        card.SetReward(weap.DisplayName, weap.ItemId, reward.Amount, ChestReward.RewardType.WEAPON);
                        bool found = false;
                        foreach (var heldShard in DataStore.LocalPlayerData.Inventory.Shards)
                        {
                            if (heldShard.InstanceData.ItemId == shard.ItemId)
                            {
                                heldShard.InstanceData.RemainingUses += reward.Amount;
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            var shardInstance = new ItemInstance();
                            shardInstance.RemainingUses = reward.Amount;
                            var invenShardItem = new InventoryItem<Shard>(shard, shardInstance);
                            DataStore.LocalPlayerData.Inventory.Shards.Add(invenShardItem);
                        }
                    }
                    else
                    {
                        Debug.LogError("No weapon with ID: " + shard.ShardItemID);
                    }
                }
            }
            // Trigger numbers continue from the cards already made: with four debug cards the
            // first reward uses Spawn5, otherwise it uses Spawn1.
            card.GetComponent<Animator>().SetTrigger("Spawn" + (cards.Count + 1));
            cards.Add(card);
        }
    }

    /// <summary>
    /// The only place the collect button is turned on; Start hides it.
    /// </summary>
    public void ShowCollectButton()
    {
        collectButton.SetActive(true);
    }

    /// <summary>
    /// Moves to the main menu only in the reload callback, after the read-only data has been
    /// fetched. It uses the mainController that Start looked up.
    /// </summary>
    public void CollectButton()
    {
        PlayFabManager.ReloadUserReadOnlyData(() => mainController.TransitionToMainMenu());
    }

    public void PlayThudSound()
    {
        if (chestSoundController)
        {
            chestSoundController.PlayThud();
        }
    }

    public void PlayOpenSound()
    {
        if (chestSoundController)
        {
            chestSoundController.PlayOpen();
        }
    }
}
