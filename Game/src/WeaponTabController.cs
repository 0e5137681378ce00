/*
 * Manages the melee and ranged tabs of the weapon screen. The active tab gets the active colours,
 * and opening a tab destroys the listed weapon entries and rebuilds them from the player's
 * inventory. ChangeTab only records which tab comes next; the switch happens when CloseTabsAnim is
 * called. RefreshSelection rebuilds the current tab and updates the menu's currency display.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TelreRex;
using TelreRex.Data;

public class WeaponTabController : MonoBehaviour
{
    [SerializeField] private GameObject weaponPrefab;

    [Header("References")]
    public Transform weaponContainer;
    public GameObject scrollViewRef;

    [Header("Tab Buttons")]
    public Image meleeTab;
    public Image rangedTab;

    [Header("Active Tab Colour")]
    public ColorBlock activeColorBlock;

    [Header("Deativated Tab Colour")]
    public ColorBlock deactivedColorBlock;

    /// <summary>
    /// Tracks every instantiated entry so the list can be destroyed before a tab is rebuilt.
    /// </summary>
    List<GameObject> weaponObjects = new List<GameObject>();

    NinjaModelController ninjaModel;

    public enum Tabs
    {
        Melee,
        Ranged
    };

    Tabs currentTab;
    Tabs nextTab;

    // Start is called before the first frame update
    void Start()
    {
        ninjaModel = FindObjectOfType<MainMenuController>().ninja.GetComponentInChildren<NinjaModelController>();

        // Melee is the tab shown when the screen first starts.
        OpenMeleeTab(false);
    }

    public void ChangeTab(string tab)
    {
        // Unknown names leave nextTab as it was.
        switch (tab)
        {
            case "Melee":
                nextTab = Tabs.Melee;
                break;
            case "Ranged":
                nextTab = Tabs.Ranged;
                break;
        }
    }

    void OpenMeleeTab(bool anim = true)
    {
        // Every tab is reset to the inactive colours before the chosen one is marked active.
        CloseAllTabs();

        meleeTab.GetComponent<Button>().colors = activeColorBlock;

        currentTab = Tabs.Melee;

        ClearObjects();
        SetMeleeWeapons();
    }

    void OpenRangedTab(bool anim = true)
    {
        CloseAllTabs();

        rangedTab.GetComponent<Button>().colors = activeColorBlock;

        currentTab = Tabs.Ranged;

        ClearObjects();
        SetRangedWeapons();
    }

    void CloseAllTabs(bool anim = true)
    {
        meleeTab.GetComponent<Button>().colors = deactivedColorBlock;
        rangedTab.GetComponent<Button>().colors = deactivedColorBlock;
    }

    public void CloseTabsAnim()
    {
        switch (nextTab)
        {
            case Tabs.Melee:
                OpenMeleeTab();
                break;
            case Tabs.Ranged:
                OpenRangedTab();
                break;
        }
    }

    void ClearObjects()
    {
        ClearWeapons();
    }

    /// <summary>
    /// The list is cleared after the loop because Destroy is deferred; otherwise the same
    /// references would be destroyed again on the next rebuild.
    /// </summary>
    void ClearWeapons()
    {
        foreach (GameObject weapon in weaponObjects)
        {
            Destroy(weapon);
        }

        weaponObjects.Clear();
    }

    void SetMeleeWeapons()
    {
        // Creates one entry per melee weapon in the inventory, each configured through its
        // WeaponController.
        foreach (InventoryItem<Weapon> weapon in DataStore.LocalPlayerData.Inventory.Weapons)
        {
            GameObject weaponObject = Instantiate(weaponPrefab, weaponContainer);
            weaponObject.GetComponent<WeaponController>().SetWeapon(weapon);
            weaponObjects.Add(weaponObject);
        }
    }

    void SetRangedWeapons()
    {
    }

    public void RefreshSelection()
    {
        switch (currentTab)
        {
            case Tabs.Melee:
                OpenMeleeTab();
                break;
            case Tabs.Ranged:
                OpenRangedTab();
                break;
        }

        MainMenuController mainMenu = FindObjectOfType<MainMenuController>();

        if(mainMenu)
        {
            mainMenu.UpdateCurrency();
        }
    }
}
