/*
 * Runs the first-time setup scene as a small state machine: an intro popup, a choice between two
 * ninjas, naming the ninja, then starting the tutorial hole. Continue moves one step forward from
 * each state. It is reached from the popup's continue button, from SelectNinja and from
 * SetUserName, while Back returns from naming to choosing. Each step reconfigures the shared
 * MasterPopupController and toggles the select buttons. Choices are saved through a PlayFabManager
 * found in the scene when one exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using TelreRex.Data;

public class FtueController : MonoBehaviour
{
    private enum FtueState
    {
        IntroPopup,
        ChooseNinja,
        NameNinja,
        EndSetup
    }

    [Header("References")]
    [SerializeField] private Transform ftueCanvas;
    [SerializeField] private GameObject ninjaSelect;
    [SerializeField] private Animator maleNinja;
    [SerializeField] private Animator femaleNinja;
    [SerializeField] private MasterPopupController masterPopup;
    /// <summary>
    /// Current step. SelectNinja only acts in ChooseNinja, and Continue does nothing once the state
    /// reaches EndSetup.
    /// </summary>
    private FtueState state;

    /// <summary>
    /// The ninja hidden by the last SelectNinja call, kept so Back can show it again.
    /// </summary>
    private GameObject deletedNinja;
    [SerializeField] private Animator cameraAnim;
    [SerializeField] private GameObject selectButtons;

    //Prefabs
    [Header("Prefabs")]
    [SerializeField] private GameObject masterPopupPrefab;

    // Use this for initialization
    void Start ()
    {
	    StartTutorial();
	}

    //Tutorial is the final rookie intro process, it consists of choosing a ninja skin, picking a name, then heading to the game.
    private void StartTutorial()
    {
        // The intro is the only step that shows the popup's continue button; later steps advance
        // through ninja selection or name entry.
        state = FtueState.IntroPopup;
        masterPopup.SetMaster(MasterPopupController.MasterAnchor.center, MasterPopupController.MasterScale.Normal, MasterPopupController.MasterText.Intro, true);
        selectButtons.SetActive(false);
    }

    private void StartChooseNinja()
    {
        state = FtueState.ChooseNinja;
        masterPopup.SetMaster(
            MasterPopupController.MasterAnchor.top, MasterPopupController.MasterScale.Small, MasterPopupController.MasterText.CharacterSelect, false);
        ninjaSelect.SetActive(true);
        maleNinja.CrossFade("Waggle", 0.1f);
        femaleNinja.CrossFade("Waggle", 0.1f);
        selectButtons.SetActive(true); 
    }

    private void StartNameNinja()
    {
        state = FtueState.NameNinja;
        // Name entry happens in the popup's text input; the name comes back through SetUserName,
        // which advances to EndSetup.
        masterPopup.SetMaster(
            MasterPopupController.MasterAnchor.top, MasterPopupController.MasterScale.Small, MasterPopupController.MasterText.NameCharacter, false, true);
        selectButtons.SetActive(false); 
    }

    public void Continue()
    {
        // Only the three setup states advance. Calling Continue in EndSetup has no effect, so a
        // repeated call cannot start the game twice.
        switch (state)
        {
            case FtueState.IntroPopup:
                StartChooseNinja();
                break;
            case FtueState.ChooseNinja:
                StartNameNinja();
                break;
            case FtueState.NameNinja:
                EndSetup();
                break;
        }
    }

    public void Back()
    {
        // Returns the scene to choosing: it shows the hidden ninja with a kill effect at its spot,
        // fires the camera's Back trigger and restarts both waggles so either ninja can be picked
        // again.
        state = FtueState.ChooseNinja;
        masterPopup.SetMaster(
            MasterPopupController.MasterAnchor.top, MasterPopupController.MasterScale.Small, MasterPopupController.MasterText.CharacterSelect, false);
        deletedNinja.SetActive(true);
        GameObject kill = (GameObject) Instantiate(Resources.Load("Effects/Enemies/PRT_NinjaKill"));
        kill.transform.position = deletedNinja.transform.position;
        cameraAnim.SetTrigger("Back");
        maleNinja.CrossFade("Waggle", 0.1f);
        femaleNinja.CrossFade("Waggle", 0.1f);
        selectButtons.SetActive(true); 
    }

    public void SelectNinja(bool male)
    {
        // Ignores clicks outside the choosing step, e.g. after a pick has already moved the state
        // to NameNinja.
        if (state != FtueState.ChooseNinja)
            return;
        if (male)
        {
            femaleNinja.CrossFade("Death", 0.1f);
            maleNinja.CrossFade("Swing", 0.1f);
            cameraAnim.SetTrigger("BlueNinja");
            GameObject kill = (GameObject) Instantiate(Resources.Load("Effects/Enemies/PRT_NinjaKill"));
            kill.transform.position = femaleNinja.transform.position;
            deletedNinja = femaleNinja.gameObject;
            deletedNinja.SetActive(false);
            // Saves the first owned skin whose item ID matches the chosen ninja. The loop stops at
            // that match even when no PlayFabManager is found, and owning no such skin saves
            // nothing.
            foreach (InventoryItem<NinjaSkin> skin in DataStore.LocalPlayerData.Inventory.Skins)
            {
                if (skin.CatalogData.ItemId == "NinjaMale")
                {
                    PlayFabManager playfabManager = FindObjectOfType<PlayFabManager>();

                    if (playfabManager == null)
                        break;

                    playfabManager.SaveCurrentSkin(skin);
                    break;
                }
            }
        }
        else
        {
            maleNinja.CrossFade("Death", 0.1f);
            femaleNinja.CrossFade("Swing", 0.1f);
            femaleNinja.CrossFade("Waggle", 2);
            cameraAnim.SetTrigger("YellowNinja");
            GameObject kill = (GameObject) Instantiate(Resources.Load("Effects/Enemies/PRT_NinjaKill"));
            kill.transform.position = maleNinja.transform.position;
            // The effect left where the male ninja stood is spawned at half scale.
            kill.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            deletedNinja = maleNinja.gameObject;
            deletedNinja.SetActive(false);
            foreach (InventoryItem<NinjaSkin> skin in DataStore.LocalPlayerData.Inventory.Skins)
            {
                if (skin.CatalogData.ItemId == "NinjaYellow")
                {
                    PlayFabManager playfabManager = FindObjectOfType<PlayFabManager>();

                    if (playfabManager == null)
                        break;

                    playfabManager.SaveCurrentSkin(skin);
                    break;
                }
            }
        }
        selectButtons.SetActive(false);
        // Advances from ChooseNinja to NameNinja.
        Continue();
    }

    public void SetUserName(string name)
    {
        // The name is sent only when a PlayFabManager exists, but setup advances either way.
        PlayFabManager playfabManager = FindObjectOfType<PlayFabManager>();

        if (playfabManager)
            playfabManager.UpdateUserName(name);

        Continue();
    }

    private void EndSetup()
    {
        state = FtueState.EndSetup;
        masterPopup.SetMaster(
            MasterPopupController.MasterAnchor.top, MasterPopupController.MasterScale.Normal, MasterPopupController.MasterText.EndSetup, false);
        cameraAnim.SetTrigger("Out");
        MainController mainController = FindObjectOfType<MainController>();
        // Without a MainController the popup and camera still play out but no game starts. With
        // one, StartGameDebug loads the tutorial hole after a 1.2 second delay, while the Out
        // camera trigger plays.
        if (mainController)
            StartCoroutine(WaitTime(1.2f, mainController.StartGameDebug, "TutorialHole"));
    }

    /// <summary>
    /// Waits the given number of seconds, then passes the hole name to the callback.
    /// </summary>
    private IEnumerator WaitTime(float time, System.Action<string> onFinish, string hole)
    {
        yield return new WaitForSeconds(time);
        onFinish(hole);
    }
}
