/*
 * Finds the local player's RunningBehavior once at start, then each frame gives the child arrow
 * mesh the green material when aggroCount is zero, and the regular arrow material when enemies are
 * aggroed or no local player was found.
 */
using UnityEngine;

public class ArrowToBallController : MonoBehaviour
{
    
    RunningBehavior runningBehavior;
    MeshRenderer arrowMesh;

    void Start()
    {
        foreach (GamePlayer player in FindObjectOfType<GamePlayerManager>().GamePlayers)
        {
            if (player.IsLocalPlayer())
            {
                runningBehavior = player.RunningBehavior;
            }
        }
        arrowMesh = this.GetComponentInChildren<MeshRenderer>();
    }

    void Update()
    {
        if (runningBehavior)
        {
            if (runningBehavior.aggroCount > 0)
            {
                arrowMesh.material = Resources.Load<Material>("GolfGameObjects/Arrow_MAT");
            }
            else
            {
                arrowMesh.material = Resources.Load<Material>("GolfGameObjects/Arrow_Green_MAT");
            }
        }
        else
        {
            arrowMesh.material = Resources.Load<Material>("GolfGameObjects/Arrow_MAT");
        }   
    }
}
