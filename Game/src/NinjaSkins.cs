/*
 * Asset listing named ninja skins, each pairing a material with a prefab, editable from the asset
 * menu.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "NinjaSkins", menuName = "NinjaGolf/NinjaSkins", order = 2)]
public class NinjaSkins : ScriptableObject
{
    [System.Serializable]
    public class NinjaSkin
    {
        public string Name;
        public Material Mat;
        public GameObject Prefab;
    }

    public List<NinjaSkin> Skins;
}
