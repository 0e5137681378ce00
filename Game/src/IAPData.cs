/*
 * Wraps the list of IAP definitions parsed from a JSON array, along with the key that data is
 * stored under.
 */
using System.Collections.Generic;
using TelreRex.IAP;
using Newtonsoft.Json;
using PlayFab.ClientModels;

public class IAPData
{
    public const string IAPDataKey = "IAP";

    public List<IAPDefinition> Iaps { get; set; }

    /// <summary>
    /// The list holds whatever the deserializer returns for the given text.
    /// </summary>
    public static IAPData CreateFromJson(string json)
    {
        IAPData iapData = new IAPData()
        {
            Iaps = JsonConvert.DeserializeObject<List<IAPDefinition>>(json)
        };

        return iapData;
    }
}
