/*
 * Wires the running-mode HUD: Awake finds the child buttons by name, and Start finds the
 * MainController and makes the play-golf button switch to golf.
 */
using UnityEngine;
using UnityEngine.UI;

public class RunningHUD : MonoBehaviour
{
	MainController mainController;
	Button exitButton, playGolfButton;
	// Use this for initialization
	void Start () {
		mainController = FindObjectOfType(typeof(MainController)) as MainController;

		// Awake has already run, so playGolfButton is set here.
		playGolfButton.onClick.AddListener(PlayGolf);
	}
	
	void Awake () {
		exitButton = transform.Find("ExitButton").GetComponent<Button>();
		playGolfButton = transform.Find("PlayGolfButton").GetComponent<Button>();
	}

	private void Update()
	{
	}

	public void ExitToMainMenu()
	{

	}

	private void PlayGolf()
	{
		if (mainController)
		{
			mainController.TransitionToGolf();
		}
	}
}
