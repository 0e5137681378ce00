using System;
using System.Collections.Generic;
using TelreRex.Data;
using UnityEngine;

//This class represents a Catalog of game Items.  The items with the same itemId will be overwriten when added.
[Serializable]
public class ItemCatalog<T> where T : Item
{
    public IDictionary<string, T> Items { get; set; } = new Dictionary<string, T>();

    public void AddItem(T item)
    {
        // The indexer assigns rather than adds, so an item with an existing id replaces the old
        // entry instead of throwing.
        Items[item.ItemId] = item;
    }

    public ICollection<T> GetItems()
    {
        // A live view of the dictionary values, so later AddItem calls show up in it.
        return Items.Values;
    }

    public bool TryGetItemById(string itemId, out T item)
    {
        return Items.TryGetValue(itemId, out item);
    }
}
