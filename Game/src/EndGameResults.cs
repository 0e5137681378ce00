using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Results panel of the end-of-round screen: the round's strokes, time, enemies and gold. It
/// slides into place and then brings in the chests; the enemies and stars that fly to the chest
/// start from its spawn points.
/// </summary>
public class EndGameResults : MonoBehaviour
{
    public EndGameController endGameController;

    [Header("References")]
    public TextMeshProUGUI strokes;
    public TextMeshProUGUI time;
    public TextMeshProUGUI enemies;
    public TextMeshProUGUI gold;

    [Header("Spawn points")]
    public Transform EnemySpawn;

    /// <summary>
    /// One place per star a round can earn, up to 4.
    /// </summary>
    public Transform[] StarSpawn;

    [Header("Slide")]
    public Vector3 slideOffset = new Vector3(0f, -1000f, 0f);
    public float slideTime = 0.5f;

    /// <summary>
    /// Shows the round's results, moves the panel from slideOffset away into its place over
    /// slideTime, then hands on to the chest.
    /// </summary>
    public IEnumerator SlideIn()
    {
        strokes.text = endGameController.Strokes.ToString();
        time.text = endGameController.GameTime.Minutes.ToString("00") + ":" + endGameController.GameTime.Seconds.ToString("00");
        enemies.text = endGameController.EnemiesKilled.ToString();
        gold.text = endGameController.GoldEarned.ToString();

        Vector3 place = transform.localPosition;
        for (float elapsed = 0f; elapsed < slideTime; elapsed += Time.deltaTime)
        {
            transform.localPosition = Vector3.Lerp(place + slideOffset, place, elapsed / slideTime);
            yield return null;
        }
        transform.localPosition = place;

        endGameController.SlideInFinish();
    }
}
