using UnityEngine;

/// <summary>
/// A platform that moves back and forth along direction at speed, turning round every travelTime
/// seconds. Forward tells which way it is going now; a ball resting on it moves with it.
/// </summary>
public class MovingTerrainController : MonoBehaviour
{
    public Vector3 direction = Vector3.forward;
    public float speed;
    public float travelTime = 2f;

    public bool Forward { get; private set; } = true;

    private float timer;

    void Update()
    {
        transform.position += (Forward ? direction : -direction) * speed * Time.deltaTime;

        timer += Time.deltaTime;
        if (timer >= travelTime)
        {
            timer -= travelTime;
            Forward = !Forward;
        }
    }
}
