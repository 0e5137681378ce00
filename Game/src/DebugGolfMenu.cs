/*
 * Runs an in-game debug menu. Start finds the golf and game controllers, then looks up by child
 * name the debug contents object, its ball position and terrain labels, and the club select panel;
 * any reference already assigned is kept. ClickDebug opens or shuts the menu based on the
 * isDebugOpen flag. The other public methods switch the local player into running debug mode or
 * show the club select panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugGolfMenu : MonoBehaviour
{
    private GolfController golfController;
    private GameController gameController;

    private GameObject debugMenu;
    public GameObject clubSelect;
    private bool isDebugOpen = false;

    private Text ballPos;
    private Text terrain;

	void Start ()
    {
        golfController = FindObjectOfType<GolfController>();
        gameController = FindObjectOfType<GameController>();

        HookupDebugMenu();
    }
	
	void Update ()
    {
        UpdateBallPos();
        UpdateTerrain();
    }

    private void HookupDebugMenu()
    {
        if (!debugMenu)
        {
            // Only direct children are searched, and the first one named "DebugContents" wins. It
            // must exist, because the label searches below read its transform.
            for (int i = 0; i < transform.childCount; ++i)
            {
                GameObject child = transform.GetChild(i).gameObject;
                if (child.name == "DebugContents")
                {
                    debugMenu = child;
                    break;
                }
            }
        }

        if (!ballPos)
        {
            // The labels must be direct children of the debug contents object, not deeper
            // descendants.
            for (int i = 0; i < debugMenu.transform.childCount; ++i)
            {
                GameObject child = debugMenu.transform.GetChild(i).gameObject;
                if (child.name == "BallPos")
                {
                    ballPos = child.GetComponent<Text>();
                    break;
                }
            }
        }

        if (!terrain)
        {
            for (int i = 0; i < debugMenu.transform.childCount; ++i)
            {
                GameObject child = debugMenu.transform.GetChild(i).gameObject;
                if (child.name == "Terrain")
                {
                    terrain = child.GetComponent<Text>();
                    break;
                }
            }
        }

        if (!clubSelect)
        {
            // The search runs only when no panel was assigned in the inspector, and its result's
            // gameObject is read without a null check.
            clubSelect = GeneralFunctions.SearchHierarchy(transform, "ClubSelect").gameObject;
        }
    }

    public void ClickDebug()
    {
        // The flag tracks the menu state instead of reading the object's active state, so the menu
        // should open and close only through OpenDebug and CloseDebug.
        if (isDebugOpen)
        {
            CloseDebug();
        }
        else
        {
            OpenDebug();
        }
    }

    private void OpenDebug()
    {
        isDebugOpen = true;
        debugMenu.SetActive(true);
    }

    private void CloseDebug()
    {
        isDebugOpen = false;
        debugMenu.SetActive(false);
    }

    private void UpdateBallPos()
    {
    }

    private void UpdateTerrain()
    {
    }

    public void SwitchToRunningDebug()
    {
        GamePlayerManager.LocalPlayer.GolfController.SwitchToRunnningDebug();
    }

    public void OpenClubSelect()
    {
        // Unity's null check means nothing happens if the panel is missing or has been destroyed.
        if (clubSelect)
        {
            clubSelect.SetActive(true);
        }
    }
}
