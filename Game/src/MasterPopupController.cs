/*
 * Drives the guide popup used by both the first-time setup and the tutorial. Each SetMaster call
 * repositions the panel, rescales it, picks one of the fixed messages and shows or hides the
 * continue button and name input. Its continue and back buttons route to whichever FtueController
 * or TutorialController exists in the scene, located once in Start. While name input is showing,
 * the continue button checks the name's length before handing it to FtueController.SetUserName.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class MasterPopupController : MonoBehaviour
{
    //Type variables
    public enum MasterAnchor
    {
        center,
        top,
        bottom
    }
    public enum MasterScale
    {
        Small,
        Normal,
        Large
    }
    public enum MasterText
    {
        Intro,
        CharacterSelect,
        NameCharacter,
        EndSetup,
        GolfIntro,
        RotateShot,
        AerialView,
        RotateAerial,
        BackToGolf,
        TakeShot,
        Jump,
        Attack,
        RotateLook,
        Run,
        EndTutorial,
    }

    //Script references
    FtueController _ftueController;
    TutorialController _tutorialController;

    [Header("References")]
    [SerializeField] private GameObject _continueButton;
    [SerializeField] private TextMeshProUGUI _masterText;
    [SerializeField] private InputField _textInput;

    void Start()
    {
        _ftueController = FindObjectOfType<FtueController>();
        _tutorialController = FindObjectOfType<TutorialController>();
    }

    /// <summary>
    /// Every call sets all five parts, so omitted flags hide the continue button and input rather
    /// than keeping their earlier state.
    /// </summary>
    public void SetMaster(MasterAnchor anchor, MasterScale scale, MasterText text, bool continueButton = false, bool textInput = false)
    {
        SetAnchor(anchor);
        SetScale(scale);
        SetText(text);
        SetContinueButton(continueButton); 
        SetInput(textInput); 
    }

    private void SetAnchor(MasterAnchor anchor)
    {
        switch (anchor)
        {
            case MasterAnchor.center:
                SetCenter();
                break;
            case MasterAnchor.top:
                SetTop();
                break;
            case MasterAnchor.bottom:
                SetBottom();
                break;
        }
    }

    private void SetCenter()
    {
        RectTransform trans = GetComponent<RectTransform>();
        trans.anchorMin = new Vector2(0.5f, 0.5f);
        trans.anchorMax = new Vector2(0.5f, 0.5f);
        trans.pivot = new Vector2(0.5f, 0.5f);
        // Only this anchor also moves the panel to its parent's origin; SetTop and SetBottom
        // change anchors and pivot and leave the position as it was.
        transform.localPosition = Vector3.zero;
    }

    private void SetTop()
    {
        RectTransform trans = GetComponent<RectTransform>();
        // Anchors and pivot both sit at the top middle, so the panel hangs from the top edge of
        // its parent.
        trans.anchorMin = new Vector2(0.5f, 1);
        trans.anchorMax = new Vector2(0.5f, 1);
        trans.pivot = new Vector2(0.5f, 1);
    }

    private void SetBottom()
    {
        RectTransform trans = GetComponent<RectTransform>();
        trans.anchorMin = new Vector2(0.5f, 0);
        trans.anchorMax = new Vector2(0.5f, 0);
        trans.pivot = new Vector2(0.5f, 0);
    }

    private void SetContinueButton(bool set)
    {
        _continueButton.SetActive(set);
    }

    private void SetInput(bool set)
    {
        _textInput.gameObject.SetActive(set); 
    }

    /// <summary>
    /// Small is 0.6 and Large is 1.5 of normal size on every axis.
    /// </summary>
    private void SetScale(MasterScale scale)
    {
        switch (scale)
        {
            case MasterScale.Normal:
                transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                break;
            case MasterScale.Small:
                transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                break;
            case MasterScale.Large:
                transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                break;
        }
    }

    /// <summary>
    /// Messages that name the player read PlayFabManager.DisplayName when the text is set, so a
    /// later name change does not update a message already shown. An unlisted value leaves the text
    /// unchanged.
    /// </summary>
    private void SetText(MasterText text)
    {
        switch (text)
        {
            case MasterText.Intro:
                _masterText.text = "After many long years of ninja training, you are finally ready for the most difficult test of all... \n\nA round of Ninja Golf!"; 
                break;
            case MasterText.CharacterSelect:
                _masterText.text = "Now young Grasshopper, choose your ninja!"; 
                break;
            case MasterText.NameCharacter:
                _masterText.text = "And what should I call you?"; 
                break;
            case MasterText.EndSetup:
                _masterText.text = "Now you are ready for your first game of Ninja Golf!"; 
                break;
            case MasterText.GolfIntro:
                _masterText.text = "Welcome to Ninja Golf, " + (PlayFabManager.DisplayName) + "-san. Let us go over the basics of golf to get your training started.";
                break;
            case MasterText.RotateShot:
                _masterText.text = "Swipe left and right to rotate your aim.";
                break;
            case MasterText.AerialView:
                _masterText.text = "Tap here to go to your aerial view.";
                break;
            case MasterText.RotateAerial:
                _masterText.text = "Swipe left and right to rotate your shot again.";
                break;
            case MasterText.BackToGolf:
                _masterText.text = "Tap here once again " + (PlayFabManager.DisplayName) + "-san to take your shot.";
                break;
            case MasterText.TakeShot:
                _masterText.text = "Pull down here to take your shot.";
                break;
            case MasterText.Jump:
                _masterText.text = "Now you are ready to learn how to run and fight, " + (PlayFabManager.DisplayName) + ". First, jump by tapping here.";
                break;
            case MasterText.Attack:
                _masterText.text = "To attack tap here. Be sure to watch the enemies tactics.";
                break;
            case MasterText.RotateLook:
                _masterText.text = "Use the right half of your device to look around. Don't let enemies sneak up behind you.";
                break;
            case MasterText.Run:
                _masterText.text = "Use the left half of your device to run.";
                break;
            case MasterText.EndTutorial:
                _masterText.text = "I have taught you everything you need to know. Now run through these enemies to the ball and finish this course, for there are many more to complete.";
                break;
            default:
                break;
        }
    }

    public void ContinueButton()
    {
        // While the name input is showing, the button submits the name instead of advancing. Fewer
        // than 3 characters, e.g. "Bo", replaces the message with a hint, while "Bob" goes to
        // SetUserName. SetUserName advances setup itself, so the return prevents a second
        // Continue.
        if(_textInput.IsActive())
        {
            if (_textInput.text.Length < 3)
            {
                _masterText.text = "That name is a tad short, maybe try another one?";
                return;
            }

            _ftueController.SetUserName(_textInput.text);
            return;
        }

        // Prefers the setup controller; the tutorial controller is used only when no
        // FtueController was found.
        if (_ftueController)
            _ftueController.Continue();
        else if (_tutorialController)
            _tutorialController.Continue();
    }

    public void BackButton()
    {
        // Back is routed only to FtueController, which returns from naming to choosing a ninja.
        _ftueController.Back(); 
    }
}
