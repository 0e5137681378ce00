/*
 * Copies the fields of a PlayFab catalog item into a plain serializable class with public fields.
 */
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

[Serializable]
public class NGCatalogItem
{
    public string CatalogVersion;
    public string CustomData;
    public string Description;
    public string DisplayName;
    public string ItemClass;
    public string ItemId;
    public Dictionary<string, uint> RealCurrencyPrices;
    public List<string> Tags;
    public Dictionary<string, uint> VirtualCurrencyPrices;

    /// <summary>
    /// Copies field by field. The price dictionaries and tag list are assigned by reference, so
    /// they are shared with the source item rather than duplicated.
    /// </summary>
    public static NGCatalogItem CreateFromPlayFabCatalogItem(CatalogItem catalogItem)
    {
        return new NGCatalogItem()
            {
                CatalogVersion = catalogItem.CatalogVersion,
                CustomData = catalogItem.CustomData,
                Description = catalogItem.Description,
                DisplayName = catalogItem.DisplayName,
                ItemClass = catalogItem.ItemClass,
                ItemId = catalogItem.ItemId,
                RealCurrencyPrices = catalogItem.RealCurrencyPrices,
                Tags = catalogItem.Tags,
                VirtualCurrencyPrices = catalogItem.VirtualCurrencyPrices
            };
    }
}
