using UnityEngine;

/// <summary>
/// The golf-mode ninja. It stands under parent, the object that turns it to face the shot: a
/// networked player's heading is read from and set on parent's rotation.
/// </summary>
public class GolfNinjaBehavior : MonoBehaviour
{
    public GameObject parent;
}
