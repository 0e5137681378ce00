using System.Collections;
using UnityEngine;

/// <summary>
/// One star earned against par, spawned on the results panel: it waits until StartMove, then flies
/// to the chest and advances it by one when it lands.
/// </summary>
public class EndgameStarController : MonoBehaviour
{
    /// <summary>
    /// Flight speed in units a second.
    /// </summary>
    public float speed = 1500f;

    private EndGameChest chest;

    public void SetChest(EndGameChest chest)
    {
        this.chest = chest;
    }

    public void StartMove()
    {
        StartCoroutine(FlyToChest());
    }

    private IEnumerator FlyToChest()
    {
        while (transform.position != chest.transform.position)
        {
            transform.position = Vector3.MoveTowards(transform.position, chest.transform.position, speed * Time.deltaTime);
            yield return null;
        }

        chest.IncStar();
        Destroy(gameObject);
    }
}
