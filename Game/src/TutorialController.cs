/*
 * Runs a scripted tutorial for the local player, first over a golf shot and then over the run that
 * follows. Each step method sets the state, shows a master popup and starts a finger animation. A
 * public handler acts only when the state matches its step: it clears the animation and schedules
 * MoveToNextState, which calls the next step method after a delay. Start must run before Continue,
 * because it gathers the golf, running and main controllers that the steps use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TutorialController : MonoBehaviour
{
    /// <summary>
    /// Stays false during the intro popup and becomes true when Continue shows the golf HUD.
    /// </summary>
    public bool ShowHUDs = false;
    /// <summary>
    /// Defaults to WaitForNextState, the first enum member, so every handler ignores input until
    /// Continue enters RotateGolf.
    /// </summary>
    TutorialState state;
    GolfController _golfController;
    RunningBehavior _runningBehavior;
    MainController _mainController;

    [SerializeField] [Header("References")] MasterPopupController masterPopup;

    [Header("Tutorial animations")]
    public GameObject tutorialFinger;
    public Animator tutorialAnimator;

    
    void Start()
    {
        // If more than one player were local, the last one found would win. Start needs at least
        // one local player, because _golfController is used right after this loop.
        foreach (GamePlayer player in FindObjectOfType<GamePlayerManager>().GamePlayers)
        {
            if (player.IsLocalPlayer())
            {
                _golfController = player.GolfController;
                _runningBehavior = player.RunningBehavior;
            }
        }

        _mainController = FindObjectOfType<MainController>();
        _mainController.SetCourseInfo(0, 0, "Mount Fuji", 5, 0, 0);
        FindObjectOfType<CourseInformationController>().Setup();
        masterPopup.SetMaster(MasterPopupController.MasterAnchor.center, MasterPopupController.MasterScale.Normal, MasterPopupController.MasterText.GolfIntro, true);

        // The golf HUD and the finger stay hidden while the intro popup is up. Continue turns the
        // HUD back on.
        _golfController.golfHUD.SetActive(false);
        tutorialFinger.SetActive(false);

        // Gives the golf controller a reference through which it can reach the public handlers
        // below.
        _golfController.tutorialController = this;
    }

    /// <summary>
    /// Ends the intro: hides the popup, shows the golf HUD and enters the first step, RotateGolf.
    /// </summary>
    public void Continue()
    {
        masterPopup.gameObject.SetActive(false);

        _golfController.golfHUD.SetActive(true);
        _golfController.golfHUD.GetComponent<GolfHUD>().ShowHUD();
        ShowHUDs = true;

        _mainController.ShowGolfIntro();

        RotateGolfTutorial();
    }

    #region Tutorial states

    /// <summary>
    /// Each step method follows one pattern. It records the state that its matching handler waits
    /// for, reopens the popup with that step's text, and shows the finger with one animator bool
    /// that the handler later clears.
    /// </summary>
    void RotateGolfTutorial()
    {
        state = TutorialState.RotateGolf;

        masterPopup.gameObject.SetActive(true);
        masterPopup.SetMaster(MasterPopupController.MasterAnchor.top, MasterPopupController.MasterScale.Small, MasterPopupController.MasterText.RotateShot);
        tutorialFinger.SetActive(true);
        tutorialAnimator.SetBool("LeftRight", true);
    }

    void SwitchToAerialViewTutorial()
    {
        state = TutorialState.SwitchToAerialView;

        masterPopup.gameObject.SetActive(true);
        masterPopup.SetMaster(MasterPopupController.MasterAnchor.center, MasterPopupController.MasterScale.Small, MasterPopupController.MasterText.AerialView);
        tutorialFinger.SetActive(true);
        tutorialAnimator.SetBool("SwitchToAerial", true);
    }

    void RotateAerialView()
    {
        state = TutorialState.RotateAerialView;

        masterPopup.gameObject.SetActive(true);
        masterPopup.SetMaster(MasterPopupController.MasterAnchor.top, MasterPopupController.MasterScale.Small, MasterPopupController.MasterText.RotateAerial);
        tutorialFinger.SetActive(true);
        // This step reuses the LeftRight bool. Both RotateShot and RotatingAerialView accept this
        // state, and whichever runs first sets WaitForNextState, so the other then does nothing.
        tutorialAnimator.SetBool("LeftRight", true);
    }

    void BackToGolf()
    {
        state = TutorialState.BackToGolf;

        masterPopup.gameObject.SetActive(true);
        masterPopup.SetMaster(MasterPopupController.MasterAnchor.center, MasterPopupController.MasterScale.Small, MasterPopupController.MasterText.BackToGolf);
        tutorialFinger.SetActive(true);
        // Going back to the golf view reuses the SwitchToAerial animation, and SwitchToGolfView
        // clears it.
        tutorialAnimator.SetBool("SwitchToAerial", true);
    }

    void TakeShot()
    {
        state = TutorialState.TakeShot;

        masterPopup.gameObject.SetActive(true);
        masterPopup.SetMaster(MasterPopupController.MasterAnchor.top, MasterPopupController.MasterScale.Small, MasterPopupController.MasterText.TakeShot);
        tutorialFinger.SetActive(true);
        tutorialAnimator.SetBool("TakeShot", true);
    }

    void Jump()
    {
        state = TutorialState.Jump;

        // Jump is the first running step, so it also shows the run intro before its popup.
        _mainController.ShowRunIntro();

        masterPopup.gameObject.SetActive(true);
        masterPopup.SetMaster(MasterPopupController.MasterAnchor.top, MasterPopupController.MasterScale.Small, MasterPopupController.MasterText.Jump);
        tutorialFinger.SetActive(true);
        tutorialAnimator.SetBool("Jump", true);
    }

    void Attack()
    {
        state = TutorialState.Attack;

        masterPopup.gameObject.SetActive(true);
        masterPopup.SetMaster(MasterPopupController.MasterAnchor.top, MasterPopupController.MasterScale.Small, MasterPopupController.MasterText.Attack);
        tutorialFinger.SetActive(true);
        tutorialAnimator.SetBool("Attack", true);
    }

    void RotateRunCamera()
    {
        state = TutorialState.RotateRunCamera;

        masterPopup.gameObject.SetActive(true);
        masterPopup.SetMaster(MasterPopupController.MasterAnchor.top, MasterPopupController.MasterScale.Small, MasterPopupController.MasterText.RotateLook);
        tutorialFinger.SetActive(true);
        tutorialAnimator.SetBool("RotateCamera", true);
    }

    void RunForward()
    {
        state = TutorialState.RunForward;

        masterPopup.gameObject.SetActive(true);
        masterPopup.SetMaster(MasterPopupController.MasterAnchor.top, MasterPopupController.MasterScale.Small, MasterPopupController.MasterText.Run);
        tutorialFinger.SetActive(true);
        tutorialAnimator.SetBool("RunForward", true);
    }

    void FinishTutorial()
    {
        state = TutorialState.FinishTutorial;

        masterPopup.gameObject.SetActive(true);
        masterPopup.SetMaster(MasterPopupController.MasterAnchor.top, MasterPopupController.MasterScale.Small, MasterPopupController.MasterText.EndTutorial);

        // No finger is shown here. After 5 seconds MoveToNextState hides the popup, and the state
        // stays FinishTutorial, so no handler acts again.
        StartCoroutine(MoveToNextState(state, 5f));
    }

    #endregion

    #region States

    /// <summary>
    /// Waits time seconds and then maps the finished step to the next one. currentState is passed
    /// by value, so later changes to state do not affect which step follows. TakeShot has no case,
    /// so the 9-second wait started by ShotTaken ends without a transition. The run part starts
    /// only when SwitchToRunning sees WaitForRun.
    /// </summary>
    IEnumerator MoveToNextState(TutorialState currentState, float time = 1f)
    {
        yield return new WaitForSeconds(time);

        switch (currentState)
        {
            case TutorialState.RotateGolf:

                SwitchToAerialViewTutorial();

                break;

            case TutorialState.SwitchToAerialView:

                RotateAerialView();

                break;

            case TutorialState.RotateAerialView:

                BackToGolf();

                break;

            case TutorialState.BackToGolf:

                TakeShot();

                break;

            case TutorialState.Jump:

                Attack();

                break;

            case TutorialState.Attack:

                RotateRunCamera();

                break;

            case TutorialState.RotateRunCamera:

                RunForward();

                break;

            case TutorialState.RunForward:

                FinishTutorial();

                break;

            case TutorialState.FinishTutorial:

                masterPopup.gameObject.SetActive(false);

                break;
        }
    }

    #endregion

    #region Events handlers

    /// <summary>
    /// Every handler below follows one pattern: it checks its own state, clears the finger and its
    /// bool, starts the delayed move with the current state, and then sets state to
    /// WaitForNextState. That last step blocks repeat calls from starting a second coroutine during
    /// the wait.
    /// </summary>
    public void RotateShot()
    {
        if (state == TutorialState.RotateGolf)
        {
            tutorialAnimator.SetBool("LeftRight", false);
            tutorialFinger.SetActive(false);

            StartCoroutine(MoveToNextState(state, 1f));
            state = TutorialState.WaitForNextState;
        }
        else if (state == TutorialState.RotateAerialView)
        {
            // The same rotate handler also completes the RotateAerialView step, which leads on to
            // BackToGolf.
            tutorialAnimator.SetBool("LeftRight", false);
            tutorialFinger.SetActive(false);

            StartCoroutine(MoveToNextState(state, 1f));
            state = TutorialState.WaitForNextState;
        }
    }

    public void SwitchToAerialView()
    {
        if (state == TutorialState.SwitchToAerialView)
        {
            tutorialAnimator.SetBool("SwitchToAerial", false);
            tutorialFinger.SetActive(false);

            StartCoroutine(MoveToNextState(state, 1f));
            state = TutorialState.WaitForNextState;
        }
    }

    public void SwitchToGolfView()
    {
        if (state == TutorialState.BackToGolf)
        {
            tutorialAnimator.SetBool("SwitchToAerial", false);
            tutorialFinger.SetActive(false);

            StartCoroutine(MoveToNextState(state, 1f));
            state = TutorialState.WaitForNextState;
        }
    }

    public void MovingAerialView()
    {
        if (state == TutorialState.MoveAerialView)
        {
            tutorialAnimator.SetBool("MoveCamera", false);
            tutorialFinger.SetActive(false);

            StartCoroutine(MoveToNextState(state, 1f));
            state = TutorialState.WaitForNextState;
        }
    }

    public void RotatingAerialView()
    {
        if (state == TutorialState.RotateAerialView)
        {
            tutorialAnimator.SetBool("RotateCamera", false);
            tutorialFinger.SetActive(false);

            StartCoroutine(MoveToNextState(state, 1f));
            state = TutorialState.WaitForNextState;
        }
    }

    /// <summary>
    /// The popup is hidden during the shot. The state becomes WaitForRun rather than
    /// WaitForNextState, so the tutorial stays idle until SwitchToRunning is called.
    /// </summary>
    public void ShotTaken()
    {
        if (state == TutorialState.TakeShot)
        {
            masterPopup.gameObject.SetActive(false);
            tutorialAnimator.SetBool("TakeShot", false);
            tutorialFinger.SetActive(false);

            StartCoroutine(MoveToNextState(state, 9f));
            state = TutorialState.WaitForRun;
        }
    }

    /// <summary>
    /// Running steps begin only after a shot has been taken; in any other state this call is
    /// ignored.
    /// </summary>
    public void SwitchToRunning()
    {
        if (state == TutorialState.WaitForRun)
        {
            Jump();
        }
    }

    public void JumpPushed()
    {
        if (state == TutorialState.Jump)
        {
            tutorialAnimator.SetBool("Jump", false);
            tutorialFinger.SetActive(false);

            StartCoroutine(MoveToNextState(state, 1f));
            state = TutorialState.WaitForNextState;
        }
    }

    public void AttackPushed()
    {
        if (state == TutorialState.Attack)
        {
            tutorialAnimator.SetBool("Attack", false);
            tutorialFinger.SetActive(false);

            StartCoroutine(MoveToNextState(state, 1f));
            state = TutorialState.WaitForNextState;
        }
    }

    public void RotatingRunning()
    {
        if (state == TutorialState.RotateRunCamera)
        {
            tutorialAnimator.SetBool("RotateCamera", false);
            tutorialFinger.SetActive(false);

            StartCoroutine(MoveToNextState(state, 1f));
            state = TutorialState.WaitForNextState;
        }
    }

    public void Running()
    {
        if (state == TutorialState.RunForward)
        {
            tutorialAnimator.SetBool("RunForward", false);
            tutorialFinger.SetActive(false);

            StartCoroutine(MoveToNextState(state, 1f));
            state = TutorialState.WaitForNextState;
        }
    }

    #endregion

    /// <summary>
    /// The step order is fixed by the step methods and MoveToNextState, not by the order of the
    /// members here. WaitForNextState and WaitForRun are pauses that have no popup of their own.
    /// </summary>
    enum TutorialState
    {
        WaitForNextState,
        RotateGolf,
        SwitchToAerialView,
        MoveAerialView,
        RotateAerialView,
        BackToGolf,
        TakeShot,
        RotateRunCamera,
        Jump,
        Attack,
        RunForward,
        FinishTutorial,
        WaitForRun
    }
}
