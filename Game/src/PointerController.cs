using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// HUD pointers towards the enemies that are after the runner: one per enemy on the runner's aggro
/// list, in the look of its kind, kept on the screen's edge when the enemy is out of view.
/// </summary>
public class PointerController : MonoBehaviour
{
    /// <summary>
    /// The kinds of enemy a pointer can show.
    /// </summary>
    public enum EnemyType
    {
        SAMURAI,
        BIGSAMURAI,
        DARK,
        BOMB
    }

    [Header("Pointer Prefabs")]
    public GameObject samuraiPointer;
    public GameObject bigSamuraiPointer;
    public GameObject darkPointer;
    public GameObject bombPointer;
    [Tooltip("Screen pixels kept between a pointer and the screen's edge")]
    public float edgeMargin = 60f;

    private readonly Dictionary<GameObject, GameObject> pointers = new Dictionary<GameObject, GameObject>();

    public void AddPointer(GameObject enemy, EnemyType type)
    {
        if (pointers.ContainsKey(enemy))
        {
            return;
        }
        pointers.Add(enemy, Instantiate(PrefabFor(type), transform));
    }

    public void RemovePointer(GameObject enemy)
    {
        GameObject pointer;
        if (pointers.TryGetValue(enemy, out pointer))
        {
            pointers.Remove(enemy);
            Destroy(pointer);
        }
    }

    void Update()
    {
        Camera view = Camera.main;
        foreach (KeyValuePair<GameObject, GameObject> pair in new List<KeyValuePair<GameObject, GameObject>>(pointers))
        {
            // An enemy that was destroyed or put away takes its pointer with it.
            if (!pair.Key || !pair.Key.activeInHierarchy)
            {
                RemovePointer(pair.Key);
                continue;
            }
            if (!view)
            {
                continue;
            }

            Vector3 screen = view.WorldToScreenPoint(pair.Key.transform.position);
            // Behind the camera the projection is mirrored, so it is turned back round.
            if (screen.z < 0f)
            {
                screen.x = Screen.width - screen.x;
                screen.y = Screen.height - screen.y;
            }
            screen.x = Mathf.Clamp(screen.x, edgeMargin, Screen.width - edgeMargin);
            screen.y = Mathf.Clamp(screen.y, edgeMargin, Screen.height - edgeMargin);
            screen.z = 0f;
            pair.Value.transform.position = screen;
        }
    }

    private GameObject PrefabFor(EnemyType type)
    {
        switch (type)
        {
            case EnemyType.BIGSAMURAI:
                return bigSamuraiPointer;
            case EnemyType.DARK:
                return darkPointer;
            case EnemyType.BOMB:
                return bombPointer;
            default:
                return samuraiPointer;
        }
    }
}
