/*
 * Describes one chest reward as a type, an amount and, for shard and ball rewards, the catalog
 * item looked up from DataStore by id. Gold and gem rewards come from an id string that carries
 * the amount after a dash. The other constructor takes the type and amount directly and does the
 * lookup.
 */
using TelreRex.Data;
using PlayFab.ClientModels;
using System;
using UnityEngine;

public class ChestReward
{
    public enum RewardType { GOLD, GEM, CLUB, WEAPON, SHARD, SKIN, Ball }

    public RewardType Type { get; private set; }
    public string Name { get; private set; }
    public int Amount { get; private set; }

    // Values for a random ingame-material
    private GolfClub _club;
    private Weapon _weapon;
    private Shard _shard;
    private Ball _ball;


    private string _ballInstId;


    // Gold or Gem reward
    public ChestReward(string id)
    {

        // "Gold-50" gives GOLD with 50. The second dash-separated part must be an integer or
        // int.Parse throws. An id with neither word leaves Type at GOLD, the enum's first value,
        // with Amount 0.
        if (id.Contains("Gold"))
        {
            Type = RewardType.GOLD;
            string[] strArr = id.Split('-');
            Amount = int.Parse(strArr[1]);
        }
        else if (id.Contains("Gem"))
        {
            Type = RewardType.GEM;
            string[] strArr = id.Split('-');
            Amount = int.Parse(strArr[1]);
        }
    }

    /// <summary>
    /// GOLD and GEM passed here fall to the default case and keep only the given amount.
    /// </summary>
    public ChestReward(RewardType type, string id, int amount, string instanceId = "")
    {
        Type = type;
        Amount = amount;
        switch (type)
        {


            /* Club reward */
            case RewardType.CLUB:
                // Club and weapon rewards keep only their type and amount; Club and Weapon stay
                // null.
                break;
            /* Weapon reward */
            case RewardType.WEAPON:
                break;
            /* Shard reward */
            case RewardType.SHARD:
                SetupShard(id);
                break;

            /* Ball reward */
            case RewardType.Ball:
                SetupBall(id,instanceId);
                break;

            default:
                break;

        }
    }

    /* Club rewards are no longer available*/
    private void SetupClub(string id)
    {
        if (DataStore.ClubCatalog.TryGetItemById(id, out _club))
            UnityEngine.Debug.Log("Club reward set");
        else UnityEngine.Debug.LogError("Club reward not set: ID = " + id);
    }

    /* Weapon rewards are no longer available*/
    private void SetupWeapon(string id)
    {
        if (DataStore.WeaponCatalog.TryGetItemById(id, out _weapon))
            UnityEngine.Debug.Log("Weapon reward set");
        else UnityEngine.Debug.LogError("Weapon reward not set: ID = " + id);
    }

    private void SetupShard(string id)
    {
        if (DataStore.ShardCatalog.TryGetItemById(id, out _shard))
            UnityEngine.Debug.Log("Shard reward set");
        else UnityEngine.Debug.LogError("Shard reward not set: ID = " + id);
    }

 
    /* Setup Ball */
    private void SetupBall(string id, string instanceId)
    {
        // The instance id is stored only when the catalog lookup succeeds; otherwise an error is
        // logged.
        if (DataStore.BallCatalog.TryGetItemById(id, out _ball))
        {
            _ballInstId = instanceId;
            UnityEngine.Debug.Log("Ball reward set");
        }
        else UnityEngine.Debug.LogError("Ball reward not set: ID = " + id);
    }

    public GolfClub Club { get { return _club; } }
    public Weapon Weapon { get { return _weapon; } }
    public Shard Shard { get { return _shard; } }

    public Ball Ball { get { return _ball; } }
    public string BallInstanceId { get { return _ballInstId; } }
}
