/*
 * Pairs an item's catalog entry of type T with the PlayFab instance the player owns.
 */
using TelreRex.Data;
using PlayFab.ClientModels;

public class InventoryItem<T> where T : Item
{
    public T CatalogData { get; set; }
    public ItemInstance InstanceData { get; set; }

    public InventoryItem(T catalogData, ItemInstance instanceData)
    {
        CatalogData = catalogData;
        InstanceData = instanceData;
    }
}
