/*
 * Handles the settings popup buttons. Options and languages go through the main menu controller,
 * the tutorial through MainController when one exists, and help through HelpshiftStartup. One
 * button logs in to or out of Facebook. Start looks up the controllers and sets that button's
 * label from the current login state.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class SettingsPopupController : MonoBehaviour 
{
    [SerializeField] private GameObject facebookButton;
    [SerializeField] private Text facebookButtonText;

    private MainMenuController mainMenuController;
    private MainController _mainController;
    private FacebookHelper _facebookHelper;
    /// <summary>
    /// Set while a Facebook login is in progress, so further clicks are ignored until the login
    /// callback runs.
    /// </summary>
    private bool waitingForButton;

    private void Start()
    {
        mainMenuController = FindObjectOfType(typeof(MainMenuController)) as MainMenuController;
        _mainController = FindObjectOfType<MainController>();
        _facebookHelper = FindObjectOfType<FacebookHelper>();

        UpdateFacebookButtonText();
    }

    private void UpdateFacebookButtonText()
    {
        // Only offer logout when the account is fully logged in and linked
        if( FB.IsInitialized && FB.IsLoggedIn && PlayFabManager.HasLinkedFacebook )
        {
            facebookButtonText.text = "Logout";
            return;
        }
        // Assume not logged in
        facebookButtonText.text = "Login";
    }

	public void OptionsButton()
	{
		mainMenuController.OpenPopupOptions();
	}

	public void LanguagesButton()
	{
		mainMenuController.OpenPopupLanguages();
	}

    public void TutorialButton()
    {
        // The tutorial button does nothing when no MainController is in the scene.
        if( _mainController )
        {
            _mainController.ReloadTutorial();
        }
    }

	public void HelpButton()
	{
		HelpshiftStartup.ShowHelp();
	}

    public void FacebookClicked()
    {
        // Only one button at once
        if( waitingForButton ) return;

        // A linked, logged-in account is logged out; any other state starts a login.
        if( FB.IsLoggedIn && PlayFabManager.HasLinkedFacebook )
        {
            _facebookHelper.Logout();

            // We didn't wait for anything, so we can set these back
            waitingForButton = false;
            UpdateFacebookButtonText();
        }
        else
        {
            waitingForButton = true;

            _facebookHelper.Login( () => 
            {
                waitingForButton = false;
                UpdateFacebookButtonText();
            });
        }

    }
        
}
