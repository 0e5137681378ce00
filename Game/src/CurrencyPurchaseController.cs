/*
 * Switches the shop popup between gold and gem offers by activating one option group and setting
 * the title. It forwards a chosen amount, with its currency type, to the IAP component found in
 * the scene.
 */
using TelreRex.Data;
using UnityEngine;
using UnityEngine.UI;

public class CurrencyPurchaseController : MonoBehaviour
{
    public Text title;
    public GameObject goldOptions;
    public GameObject gemOptions;

    public void SetGems()
    {
        goldOptions.SetActive(false);
        gemOptions.SetActive(true);
        title.text = "Buy Gems";
    }

    public void SetGold()
    {
        goldOptions.SetActive(true);
        gemOptions.SetActive(false);
        title.text = "Buy Gold";
    }

    public void PurchaseGold(int amount)
    {
        FindObjectOfType<IAP>().PurchaseCurrency(CurrencyType.Gold, amount);
    }

    public void PurchaseGems(int amount)
    {
        FindObjectOfType<IAP>().PurchaseCurrency(CurrencyType.Gems, amount);
    }
}
