/*
 * Shows one result label in a TextMeshPro text: either the quality of a shot or the hole result
 * against par. Callers pass a value from one of the two enums to SetShotResults or SetGameResults,
 * which map it to a fixed string through a private setter. DestroyResults removes the label's
 * whole object when it is no longer wanted. textMesh must be assigned before either setter runs.
 */
using UnityEngine;
using TMPro;

public class ShotResultsController : MonoBehaviour
{

    public enum ShotResults
    {
        PERFECT, GOOD, HOOK, SLICE
    };

    /// <summary>
    /// PLUS carries its number separately, through the bogey argument of SetGameResults.
    /// </summary>
    public enum GameResults
    {
        PAR, BIRDIE, EAGLE, ALBATROSS, HOLEINONE, BOGEY, DOUBLEBOGEY, TRIPLEBOGEY, PLUS
    };

    public TextMeshProUGUI textMesh;

    /// <summary>
    /// bogey is read only for PLUS, shown as "+ " and the number, so 4 gives "+ 4"; every other
    /// result ignores it.
    /// </summary>
    public void SetGameResults(GameResults results, int bogey = 0)
    {
        switch (results)
        {
            case GameResults.ALBATROSS:
                SetAlbatross();
                break;
            case GameResults.BIRDIE:
                SetBirdie();
                break;
            case GameResults.BOGEY:
                SetBogey();
                break;
            case GameResults.DOUBLEBOGEY:
                SetDoubleBogey();
                break;
            case GameResults.EAGLE:
                SetEagle();
                break;
            case GameResults.HOLEINONE:
                SetHoleInOne();
                break;
            case GameResults.PAR:
                SetPar();
                break;
            case GameResults.PLUS:
                SetPlus(bogey);
                break;
            case GameResults.TRIPLEBOGEY:
                SetTripleBogey();
                break;
            default:
                break;
        }
    }

    void SetAlbatross()
    {
        textMesh.text = "Albatross";
    }

    void SetBirdie()
    {
        textMesh.text = "Birdie";
    }

    void SetBogey()
    {
        textMesh.text = "Bogey";
    }

    void SetDoubleBogey()
    {
        textMesh.text = "Double Bogey";
    }

    void SetEagle()
    {
        textMesh.text = "Eagle";
    }

    void SetHoleInOne()
    {
        textMesh.text = "Hole In One!";
    }

    void SetPar()
    {
        textMesh.text = "Par";
    }

    void SetPlus(int number)
    {
        textMesh.text = "+ " + number;
    }

    void SetTripleBogey()
    {
        textMesh.text = "Triple Bogey";
    }

    /// <summary>
    /// Destroys the GameObject this component sits on, so the label and anything else on that
    /// object go away together.
    /// </summary>
    public void DestroyResults()
    {
        Destroy(gameObject);
    }

    public void SetShotResults(ShotResults results)
    {
        switch (results)
        {
            case ShotResults.GOOD:
                SetGood();
                break;
            case ShotResults.HOOK:
                SetHook();
                break;
            case ShotResults.PERFECT:
                SetPerfect();
                break;
            case ShotResults.SLICE:
                SetSlice();
                break;
            default:
                break;
        }
    }

    void SetGood()
    {
        textMesh.text = "Good";
    }

    void SetHook()
    {
        textMesh.text = "Hook";
    }

    void SetPerfect()
    {
        textMesh.text = "Perfect!";
    }

    void SetSlice()
    {
        textMesh.text = "Slice";
    }
}
