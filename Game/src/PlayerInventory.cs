using System.Collections.Generic;
using System.Linq;
using TelreRex.Data;

/// <summary>
/// What the local player owns and has chosen. The current club of each type is kept in one store,
/// CurrentClubs, which the per-type properties write.
/// </summary>
public class PlayerInventory
{
    public List<InventoryItem<GolfClub>> Clubs { get; } = new List<InventoryItem<GolfClub>>();
    public List<InventoryItem<Tour>> Tours { get; } = new List<InventoryItem<Tour>>();
    public List<InventoryItem<Chest>> Chests { get; } = new List<InventoryItem<Chest>>();
    public List<InventoryItem<NinjaSkin>> Skins { get; } = new List<InventoryItem<NinjaSkin>>();
    public List<InventoryItem<Weapon>> Weapons { get; } = new List<InventoryItem<Weapon>>();
    public List<InventoryItem<RangedWeapon>> RangedWeapons { get; } = new List<InventoryItem<RangedWeapon>>();
    public List<InventoryItem<Shard>> Shards { get; } = new List<InventoryItem<Shard>>();
    public List<InventoryItem<Ball>> Balls { get; } = new List<InventoryItem<Ball>>();

    public Dictionary<ClubType, InventoryItem<GolfClub>> CurrentClubs { get; } = new Dictionary<ClubType, InventoryItem<GolfClub>>();

    public InventoryItem<NinjaSkin> CurrentSkin { get; set; }
    public InventoryItem<Weapon> CurrentWeapon { get; set; }
    public InventoryItem<RangedWeapon> CurrentRangedWeapon { get; set; }

    public InventoryItem<GolfClub> CurrentDriver
    {
        set { CurrentClubs[ClubType.Driver] = value; }
    }

    public InventoryItem<GolfClub> CurrentWood
    {
        set { CurrentClubs[ClubType.Wood] = value; }
    }

    public InventoryItem<GolfClub> CurrentIron
    {
        set { CurrentClubs[ClubType.Iron] = value; }
    }

    public InventoryItem<GolfClub> CurrentNinjaIron
    {
        set { CurrentClubs[ClubType.NinjaIron] = value; }
    }

    public InventoryItem<GolfClub> CurrentWedge
    {
        set { CurrentClubs[ClubType.Wedge] = value; }
    }

    public InventoryItem<GolfClub> CurrentPutter
    {
        set { CurrentClubs[ClubType.Putter] = value; }
    }

    public IEnumerable<InventoryItem<GolfClub>> GetClubsOfType(ClubType clubType)
    {
        return Clubs.Where(club => club.CatalogData.ClubType == clubType);
    }

    /// <summary>
    /// How many shards the player holds for an item: the remaining uses of every shard stack
    /// whose ShardItemID is the item's id.
    /// </summary>
    public int ShardsForItem(string itemId)
    {
        return Shards.Where(shard => shard.CatalogData.ShardItemID == itemId)
            .Sum(shard => shard.InstanceData.RemainingUses ?? 0);
    }

    public int ShardsForItem(Item item)
    {
        return ShardsForItem(item.ItemId);
    }

    /// <summary>
    /// The shard item that belongs to an item, from the player's stacks or else the catalog; null
    /// when the item has no shards.
    /// </summary>
    public Shard GetShardItem(Item item)
    {
        InventoryItem<Shard> owned = Shards.FirstOrDefault(shard => shard.CatalogData.ShardItemID == item.ItemId);
        if (owned != null)
        {
            return owned.CatalogData;
        }
        return DataStore.ShardCatalog.GetItems().FirstOrDefault(shard => shard.ShardItemID == item.ItemId);
    }

    /// <summary>
    /// Takes count shards of the item off the player's stacks; a stack that runs out is removed.
    /// </summary>
    public void RemoveShards(Item item, int count)
    {
        foreach (InventoryItem<Shard> shard in Shards.Where(shard => shard.CatalogData.ShardItemID == item.ItemId).ToList())
        {
            if (count <= 0)
            {
                break;
            }
            int uses = shard.InstanceData.RemainingUses ?? 0;
            int taken = System.Math.Min(uses, count);
            shard.InstanceData.RemainingUses = uses - taken;
            count -= taken;
            if (shard.InstanceData.RemainingUses <= 0)
            {
                Shards.Remove(shard);
            }
        }
    }
}
