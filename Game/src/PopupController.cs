/*
 * Plays enter and exit transitions on every Animator under this object and, for popups, removes
 * the object once the exit has had time to play. Start caches the animators and fires TransIn.
 * CloseCurrentScreen fires TransOut on that same cached list, so it relies on Start having run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupController : MonoBehaviour {
	private Animator[] anims;
	private MainMenuController main;
	public bool isPopup;
	public bool inGolfGame = false;
	public float transitionTime;
	public float transitionSpeed;
	// Use this for initialization
	void Start () 
	{
		anims = GetComponentsInChildren<Animator>();

		main = FindObjectOfType(typeof(MainMenuController)) as MainMenuController;
		foreach(Animator a in anims)
		{
			a.SetTrigger("TransIn");
			a.SetFloat("Speed", transitionSpeed);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void CloseCurrentScreen()
	{
		foreach(Animator a in anims)
		{
			a.SetTrigger("TransOut");
			a.SetFloat("Speed", transitionSpeed);
		}
		if (isPopup) {
			StartCoroutine (Exiting());
		}
	}

	IEnumerator Exiting()
	{
		yield return new WaitForSeconds(transitionTime);
		// In the golf game the object is destroyed here; elsewhere the main menu controller found
		// in Start takes it back.
		if (inGolfGame) {
			Object.Destroy(gameObject);
		} else {
			main.ClosePopup(gameObject);
		}
	}

	public float GetTransitionTime()
	{
		return transitionTime;
	}
}
