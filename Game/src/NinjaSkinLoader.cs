using UnityEngine;

/// <summary>
/// Dresses the menu's ninja model in the player's current skin, with the skin's material from the
/// NinjaSkins asset, and finds the avatar of a skin.
/// </summary>
public class NinjaSkinLoader : MonoBehaviour
{
    public NinjaSkins ninjaSkins;

    void Start()
    {
        ReloadSkin();
    }

    /// <summary>
    /// The skin's avatar sprite, from Resources/NinjaSkins/&lt;skin item id&gt;/Avatar.
    /// </summary>
    public static Sprite GetAvatar(string skinItemId)
    {
        return Resources.Load<Sprite>("NinjaSkins/" + skinItemId + "/Avatar");
    }

    /// <summary>
    /// Gives every renderer of the model the current skin's material; a skin the asset does not
    /// list leaves the model as it is.
    /// </summary>
    public void ReloadSkin()
    {
        string skinId = DataStore.LocalPlayerData.Inventory.CurrentSkin.CatalogData.ItemId;
        NinjaSkins.NinjaSkin skin = ninjaSkins.Skins.Find(entry => entry.Name == skinId);
        if (skin == null)
        {
            Debug.LogErrorFormat("The NinjaSkins asset has no skin {0}", skinId);
            return;
        }

        foreach (Renderer ninjaRenderer in GetComponentsInChildren<Renderer>())
        {
            ninjaRenderer.material = skin.Mat;
        }
    }
}
