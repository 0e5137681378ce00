/*
 * Button that shows a level name and starts that level through the scene's MainController when
 * played.
 */
using UnityEngine;
using UnityEngine.UI;

public class DevLevelSelectButton : MonoBehaviour
{
    private MainController mainController;

    [SerializeField]
    private Text levelName;

    public string LevelName
    {
        get => levelName.text;
        set => levelName.text = value;
    }

    private void Start()
    {
        mainController = FindObjectOfType<MainController>();
    }

    /// <summary>
    /// Relies on Start having found a MainController; with none in the scene the lookup leaves the
    /// field null.
    /// </summary>
    public void Play()
    {
        mainController.StartGameDebug(LevelName);
    }
}
