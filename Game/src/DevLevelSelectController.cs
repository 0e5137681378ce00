/*
 * Fills a grid with one button per build-settings scene whose path includes the golf-hole folder,
 * labelling each with the scene's file name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DevLevelSelectController : MonoBehaviour
{
    private const string GolfHolePath = "/GolfHoles/";

    [SerializeField]
    private GridLayoutGroup levelSelectGroup;

    [SerializeField]
    private DevLevelSelectButton levelSelectButtonPrefab;

    private void Start()
    {
        for (int i = 0; i < SceneManager.sceneCountInBuildSettings; ++i)
        {
            var scenePath = SceneUtility.GetScenePathByBuildIndex(i);
            if (scenePath.Contains(GolfHolePath))
            {
                var levelButton = Instantiate(levelSelectButtonPrefab, levelSelectGroup.transform);
                // Cuts the name between the last slash and the last dot, so
                // "Assets/GolfHoles/Hole01.unity" becomes "Hole01"; paths must contain an
                // extension dot.
                var nameStart = scenePath.LastIndexOf('/') + 1;
                var nameEnd = scenePath.LastIndexOf('.');
                var levelName = scenePath.Substring(nameStart, nameEnd - nameStart);
                levelButton.LevelName = levelName;
            }
        }
    }
}
