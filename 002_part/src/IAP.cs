using System.Linq;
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
}
