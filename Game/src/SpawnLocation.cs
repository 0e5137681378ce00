/*
 * Marks a spawn point in the editor scene view with a 2-meter wire sphere and, if a ninja mesh is
 * assigned, draws that mesh at the point's position and rotation.
 */
using UnityEngine;

public class SpawnLocation : MonoBehaviour
{
    [SerializeField]
    private Mesh ninjaMesh;

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, 2f); // radius 2 meters

        if (ninjaMesh != null)
        {
            Gizmos.DrawMesh(ninjaMesh, transform.position, transform.rotation);
        }
    }
}
