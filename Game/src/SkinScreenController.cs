/*
 * Fills the skin screen with one button per skin: first every owned skin, then every catalog skin
 * not already owned, passing true instead of false to SetSkin for the latter. RefreshSelection
 * tears down all buttons and rebuilds the list from current DataStore data.
 */
using System.Collections.Generic;
using TelreRex.Data;
using UnityEngine;

public class SkinScreenController : MonoBehaviour
{
    [Header("References")]
    public Transform skinContainer;
        
    [Header("Prefabs")] 
    
    public GameObject skinPrefab;

    /// <summary>
    /// Tracks every spawned button so RefreshSelection can destroy them.
    /// </summary>
    private List<SkinController> skins = new List<SkinController>();

    // Start is called before the first frame update
    void Start()
    {
        SetSkins();
    }

    private void SetSkins()
    {
        var ownedSkins = DataStore.LocalPlayerData.Inventory.Skins;
        var ownedSkinCatalogItems = new List<NinjaSkin>();
        foreach (var ownedSkin in ownedSkins)
        {
            var skinObject = Instantiate(skinPrefab, skinContainer).GetComponent<SkinController>();
            skinObject.SetSkin(ownedSkin, false);
            skins.Add(skinObject);
            ownedSkinCatalogItems.Add(ownedSkin.CatalogData);
        }

        var catalogItems = DataStore.SkinCatalog.GetItems();
        foreach (var skin in catalogItems)
        {
            // Ownership is matched on catalog items via List.Contains, which uses the type's
            // Equals.
            if (!ownedSkinCatalogItems.Contains(skin))
            {
                var skinObject = Instantiate(skinPrefab, skinContainer).GetComponent<SkinController>();
                skins.Add(skinObject);
                skinObject.SetSkin(skin, true);
            }
        }
    }

    public void RefreshSelection()
    {
        foreach (var skinObject in skins)
        {
            // Destroy takes effect at the end of the frame, so old and new buttons briefly
            // coexist.
            Destroy(skinObject.gameObject);
        }
        skins.Clear();
        SetSkins();
    }
}
