using UnityEngine;

/// <summary>
/// This is what controls the background horizon curvature so that we get a fake world curve effect in the distance.
/// This works via a seperate style/config that has already been applied to the background object.
/// 
/// This script simply sets properties on that curve configuration.
/// </summary>
public class HorizonCurveControl : MonoBehaviour
{
    /// <summary>
    /// Instance material from the child renderer; changing it affects only this object.
    /// </summary>
    Material m_Material;
    RunningController runningController;

    // Start is called before the first frame update
    void Start()
    {
        // Scene lookup, so this assumes exactly one RunningController exists.
        runningController = FindObjectOfType(typeof(RunningController)) as RunningController;

        m_Material = GetComponentInChildren<Renderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
