using System.Linq;
using TelreRex.Data;
using TelreRex.IAP;
using UnityEngine;

/// <summary>
/// In-app purchases of currency packs through the platform's store.
/// </summary>
public class IAP : MonoBehaviour
{
    /// <summary>
    /// Registers the title's products (DataStore.IAPData) with the store.
    /// </summary>
    public void Init()
    {
        Billing.Store.RegisterProducts(DataStore.IAPData.Iaps.Select(iap => iap.ProductID));
    }

    /// <summary>
    /// Buys the title's pack of amount of the currency from the store. Nothing is credited while
    /// the store answers unpaid; a paid purchase is credited by the backend's check of the store's
    /// purchases, and the balance is then fetched from the backend.
    /// </summary>
    public void PurchaseCurrency(CurrencyType currencyType, int amount)
    {
        string currencyCode = CurrencyTypeConverter.FromCurrencyType(currencyType);
        IAPDefinition product = DataStore.IAPData.Iaps.FirstOrDefault(iap => iap.CurrencyType == currencyCode && iap.CurrencyAmount == amount);
        if (product == null)
        {
            Debug.LogErrorFormat("No pack of {0} {1} is for sale", amount, currencyType);
            return;
        }

        Billing.Store.Purchase(product.ProductID, (bool paid) =>
        {
            if (!paid)
            {
                Debug.LogFormat("The purchase of {0} was not paid", product.ProductID);
                return;
            }

            CloudScriptFunctions.CheckStorePurchases(results => FindObjectOfType<PlayFabManager>().UpdateVirtualCurrencyBalance(), () => { });
        });
    }
}
