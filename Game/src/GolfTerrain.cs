using UnityEngine;

/// <summary>
/// The surface of one collider of the hole: how much a bounce on it keeps of the ball's speed, how
/// fast a rolling ball slows on it, and the sound and effect of the ball landing on it.
/// </summary>
public class GolfTerrain : MonoBehaviour
{
    public enum TerrainType
    {
        FAIRWAY,
        GREEN,
        ROUGH,
        DEEP_ROUGH,
        SAND,
        TEE,
        MUSHROOM,
        OB,
        WATER,
        BRIDGE
    }

    public TerrainType terrainType;

    /// <summary>
    /// Share of the ball's speed kept after a bounce: soft ground and sand keep little, a mushroom
    /// throws the ball back up.
    /// </summary>
    public float GetTerrainDamp()
    {
        switch (terrainType)
        {
            case TerrainType.GREEN:
                return 0.4f;
            case TerrainType.ROUGH:
                return 0.3f;
            case TerrainType.DEEP_ROUGH:
                return 0.2f;
            case TerrainType.SAND:
                return 0.1f;
            case TerrainType.MUSHROOM:
                return 0.9f;
            case TerrainType.WATER:
                return 0f;
            default:
                return 0.5f;
        }
    }

    /// <summary>
    /// Speed a rolling ball loses per second on this surface. The green's is the ball's own
    /// greenFriction, so it is not taken from here.
    /// </summary>
    public float GetTerrainFriction()
    {
        switch (terrainType)
        {
            case TerrainType.ROUGH:
            case TerrainType.OB:
                return 60f;
            case TerrainType.DEEP_ROUGH:
                return 100f;
            case TerrainType.SAND:
            case TerrainType.WATER:
                return 200f;
            default:
                return 30f;
        }
    }

    /// <summary>
    /// The ball of player hit this surface at position: a TerrainSoundController on the surface
    /// plays its own hit, otherwise the hole's sound for the surface plays; the ball's landing
    /// effect plays where it hit.
    /// </summary>
    public void OnTerrainCollision(GamePlayer player, Vector3 position, float speed)
    {
        TerrainSoundController terrainSound = GetComponent<TerrainSoundController>();
        if (terrainSound)
        {
            terrainSound.PlayBallHit();
        }
        else
        {
            FindObjectOfType<GolfSoundController>().PlayTerrainHit(terrainType);
        }

        player.Ball.golfParticleController.PlayLanding(position);
    }
}
