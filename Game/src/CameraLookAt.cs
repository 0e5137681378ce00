/*
 * Every frame, rotates this object toward target while it exists.
 */
using UnityEngine;

public class CameraLookAt : MonoBehaviour
{
    public GameObject target;

    void Update()
    {
        if (target)
        {
            transform.LookAt(target.transform);
        }
    }
}
