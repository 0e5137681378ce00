using UnityEngine;

/// <summary>
/// Put on each clickable ninja model. A mouse-up on its collider selects that ninja.
/// </summary>
public class NinjaSelectController : MonoBehaviour
{
    public enum NinjaType
    {
        Male,
        Female
    }

    [SerializeField] private NinjaType type;

    // Use this for initialization
    void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    private void OnMouseUp()
    {
        FtueController ftue = FindObjectOfType<FtueController>();
        // Throws if no FtueController is in the scene.
        ftue.SelectNinja(type == NinjaType.Male);
    }
}
