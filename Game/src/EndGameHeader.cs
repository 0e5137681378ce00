/*
 * Shows the course name and par from the end-game controller in Start, after its Awake has set
 * them.
 */
using TMPro;
using UnityEngine;

public class EndGameHeader : MonoBehaviour
{
    [Header("Controllers")]
    public EndGameController endGameController;
    
    [Header("References")]
    public TextMeshProUGUI courseName;
    public TextMeshProUGUI coursePar;

    void Start ()
    {
	    courseName.text = endGameController.CourseName;
	    coursePar.text = "Par: " + endGameController.Par;
    }
}
