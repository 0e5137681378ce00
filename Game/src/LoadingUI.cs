/*
 * Runs the startup screen: it shows load progress, then the login buttons, then hands off to
 * first-time setup or the main menu. OnEnable subscribes to EventManager and PlayFabManager events
 * and OnDisable removes them, so handlers only run while this object is active. Data-item events
 * move the progress slider. Profile data sets PlayFabManager.DisplayName, creating and saving a
 * guest name when none exists. The all-data event reveals the buttons. Either button leads to
 * Play, which branches on PlayFabManager.IsNewPlayer.
 */
using System;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingUI : MonoBehaviour
{
	// UI references
	[SerializeField] private Text loadingStatus;
	[SerializeField] private InputField nameInput;
	[SerializeField] private GameObject uiCamera;
	[SerializeField] private Text gameVersion;
	[SerializeField] private Image splashScreen;
	[SerializeField] private GameObject companyLogos;
	[SerializeField] private Button facebookButton;
	[SerializeField] private Button loginButton;
	[SerializeField] private Text loginButtonText;
	[SerializeField] private Slider loadingProgressSlider;
	[SerializeField] private GameObject golfIntroPopup;
	[SerializeField] private GameObject runIntroPopup;
	[SerializeField] private GameObject dailyChallengeInfoPopup;
	[SerializeField] private GameObject connectionErrorPopup;
	[SerializeField] private GameObject dailyChallengeResultPopup;

	/// <summary>
	/// Shared by both login buttons. Once either button is clicked, both are ignored, because
	/// nothing here resets this flag.
	/// </summary>
	private bool loginButtonClicked;

	private void Start()
	{
		nameInput.gameObject.SetActive(false);
		loadingStatus.text = "Logging in...";
		gameVersion.text = "Game Version: " + FindObjectOfType<MainController>().GameVersion;
		FindObjectOfType<MusicController>().PlayTitleScreenTrack();
	}

	private void OnEnable()
	{
		EventManager.OnGetPlayerProfileData += OnGetPlayerProfileData;
		EventManager.OnSaveUserName += OnSaveUserName;
		EventManager.OnConnectionFailure += OnConnectionFailure;
		EventManager.OnHasAllData += OnHasAllData;
		PlayFabManager.OnDataItemLoaded += OnDataItemLoaded;
	}

	private void OnDisable()
	{
		EventManager.OnGetPlayerProfileData -= OnGetPlayerProfileData;
		EventManager.OnSaveUserName -= OnSaveUserName;
		EventManager.OnConnectionFailure -= OnConnectionFailure;
		EventManager.OnHasAllData -= OnHasAllData;
		PlayFabManager.OnDataItemLoaded -= OnDataItemLoaded;
	}

	private void OnDataItemLoaded(object sender, PlayFabManager.DataItemLoadedEventArgs eventArgs)
	{
		// The float cast avoids integer division. For example, 3 of 12 items gives 0.25 rather
		// than 0.
		loadingProgressSlider.value = eventArgs.ItemsLoaded / (float)eventArgs.TotalItems;
	}

	public void OnFacebookButtonClicked()
	{
		if (loginButtonClicked)
		{
			return;
		}

		loginButtonClicked = true;
		// Play runs only when FacebookHelper invokes this callback.
		FindObjectOfType<FacebookHelper>().Login(() => { Play(); });
	}

	public void OnPlayfabButtonClicked()
	{
		if (loginButtonClicked)
		{
			return;
		}

		loginButtonClicked = true;
		Play();
	}

	private void Play()
	{
		if (PlayFabManager.IsNewPlayer)
		{
			TransistionToFtue();
		}
		else
		{
			TransitionToMainMenu();
		}
	}

	public void ShowGolfIntro()
	{
		golfIntroPopup.SetActive(true);
		runIntroPopup.SetActive(false);
	}

	public void ShowRunIntro()
	{
		golfIntroPopup.SetActive(false);
		runIntroPopup.SetActive(true);
	}

	public void ShowDailyChallengeInfoPopup()
	{
		dailyChallengeInfoPopup.SetActive(true);
	}

	public void HideDailyChallengeInfoPopup()
	{
		dailyChallengeInfoPopup.SetActive(false);
	}

	public DailyChallengeResultPopup GetDailyChallengeResultPopup()
	{
		return dailyChallengeResultPopup.GetComponent<DailyChallengeResultPopup>();
	}

	public void ShowDailyChallengeResult()
	{
		dailyChallengeResultPopup.SetActive(true);
	}

	public void HideDailyChallengeResult()
	{
		dailyChallengeResultPopup.SetActive(false);
	}

	private void OnHasAllData()
	{
		if (!PlayFabManager.IsNewPlayer)
		{
			// New players keep the button's existing label. Returning players see "Play!".
			loginButtonText.text = "Play!";
		}

		// The Facebook button is revealed only for accounts not yet linked to Facebook.
		if (!PlayFabManager.HasLinkedFacebook)
		{
			facebookButton.gameObject.SetActive(true);
		}

		loginButton.gameObject.SetActive(true);
		loadingProgressSlider.gameObject.SetActive(false);
	}

	private void OnConnectionFailure()
	{
		loadingStatus.gameObject.SetActive(false);
		connectionErrorPopup.SetActive(true);
	}


	private void OnGetPlayerProfileData(PlayerProfileModel playerProfileModel)
	{
		loadingStatus.gameObject.SetActive(false);
		if (playerProfileModel != null && !string.IsNullOrEmpty(playerProfileModel.DisplayName))
		{
			nameInput.text = playerProfileModel.DisplayName;
			PlayFabManager.DisplayName = nameInput.text;
		}
		else
		{
			// Unity's integer Random.Range excludes the upper bound, so the suffix is a five-digit
			// number from 10000 to 99998. The name is sent to PlayFabManager to be saved.
			PlayFabManager.DisplayName = $"GuestNinja{UnityEngine.Random.Range(10000, 99999)}";
			FindObjectOfType<PlayFabManager>().UpdateUserName(PlayFabManager.DisplayName);
		}
	}

	/// <summary>
	/// Keeps the input field and PlayFabManager.DisplayName in step whenever a name is saved.
	/// </summary>
	private void OnSaveUserName(string userName)
	{
		nameInput.text = userName;
		PlayFabManager.DisplayName = userName;
	}

	private void TransitionToMainMenu()
	{
		splashScreen.enabled = false;
		companyLogos.SetActive(false);

		NextScene();
	}

	private void NextScene()
	{
		nameInput.gameObject.SetActive(false);
		Destroy(uiCamera);
		// Additive loading keeps this scene loaded beside the main menu. The camera of this scene
		// is destroyed just before the load.
		SceneManager.LoadScene("Scenes/MainMenu", LoadSceneMode.Additive);
	}

	public void OnNameEntered()
	{
		FindObjectOfType<PlayFabManager>().UpdateUserName(nameInput.text);
	}

	/// <summary>
	/// Unlike the main-menu path, this path loads no scene here and leaves scene setup to
	/// MainController.FirstTimeLoad.
	/// </summary>
	private void TransistionToFtue()
	{
		splashScreen.enabled = false;
		companyLogos.SetActive(false);

		Destroy(uiCamera);

		FindObjectOfType<MainController>().FirstTimeLoad();
	}
}
