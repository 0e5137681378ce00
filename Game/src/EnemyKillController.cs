using System.Collections;
using UnityEngine;

/// <summary>
/// One enemy killed in the round, spawned on the results panel: it flies to the chest at once and
/// advances it by one when it lands.
/// </summary>
public class EnemyKillController : MonoBehaviour
{
    /// <summary>
    /// Flight speed in units a second.
    /// </summary>
    public float speed = 1500f;

    private EndGameChest chest;

    public void SetChest(EndGameChest chest)
    {
        this.chest = chest;
        StartCoroutine(FlyToChest());
    }

    private IEnumerator FlyToChest()
    {
        while (transform.position != chest.transform.position)
        {
            transform.position = Vector3.MoveTowards(transform.position, chest.transform.position, speed * Time.deltaTime);
            yield return null;
        }

        chest.IncEnemy();
        Destroy(gameObject);
    }
}
