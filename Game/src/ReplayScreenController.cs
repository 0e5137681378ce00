using UnityEngine;
using TelreRex.Data; 

/// <summary>
/// Finds the main menu controller at start; no other behaviour yet.
/// </summary>
public class ReplayScreenController : MonoBehaviour
{
    private MainMenuController mainMenuController;

    // Start is called before the first frame update
    void Start()
    {
        mainMenuController = FindObjectOfType(typeof(MainMenuController)) as MainMenuController;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
