using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using TelreRex.Data;

/// <summary>
/// Turns catalog items into the TelreRex.Data class of their ItemClass.
/// </summary>
public static class NGDataFactory
{
    private static readonly Dictionary<string, Type> ItemTypes = new Dictionary<string, Type>
    {
        { ItemClass.GolfClub, typeof(GolfClub) },
        { ItemClass.Tour, typeof(Tour) },
        { ItemClass.Chest, typeof(Chest) },
        { ItemClass.NinjaSkin, typeof(NinjaSkin) },
        { ItemClass.Weapon, typeof(Weapon) },
        { ItemClass.IAP, typeof(IapItem) },
        { ItemClass.Shard, typeof(Shard) },
        { ItemClass.RangedWeapon, typeof(RangedWeapon) },
        { ItemClass.Ball, typeof(Ball) }
    };

    /// <summary>
    /// The item's fields are read from its CustomData JSON (keys are the field names, enums by
    /// name) and its prices from VirtualCurrencyPrices. Returns null for a class with no data
    /// class, such as a currency bundle.
    /// </summary>
    public static Item CreateFromCatalogItem(NGCatalogItem catalogItem)
    {
        Type itemType;
        if (catalogItem.ItemClass == null || !ItemTypes.TryGetValue(catalogItem.ItemClass, out itemType))
        {
            return null;
        }

        string customData = string.IsNullOrEmpty(catalogItem.CustomData) ? "{}" : catalogItem.CustomData;
        var item = (Item)JsonConvert.DeserializeObject(customData, itemType, new StringEnumConverter());
        item.ItemId = catalogItem.ItemId;
        item.ItemClass = catalogItem.ItemClass;
        item.DisplayName = catalogItem.DisplayName;
        item.Description = catalogItem.Description;
        item.CurrencyPrices = new List<Cost>();
        if (catalogItem.VirtualCurrencyPrices != null)
        {
            foreach (var price in catalogItem.VirtualCurrencyPrices)
            {
                item.CurrencyPrices.Add(new Cost { Currency = CurrencyTypeConverter.FromString(price.Key), Amount = (int)price.Value });
            }
        }
        return item;
    }
}
