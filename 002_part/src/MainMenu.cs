using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    MainController mainController;
    private Button playButton;

    private void Awake()
    {
    }

    void Start ()
    {
        // Looks up MainController once at start-up; this stays null if the scene has none.
        mainController = FindObjectOfType(typeof(MainController)) as MainController;
    }

    void PlayGolf ()
    {
        Debug.Log("Test");
    }

    void Update ()
    {
        
    }
}
