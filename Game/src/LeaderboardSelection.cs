/*
 * Labels one leaderboard entry with a tour number and a name. On click it opens the rank screen
 * and initialises the rank popup with that entry's resort ID.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardSelection : MonoBehaviour
{
    [SerializeField] Text tourNumberText;
    [SerializeField] Text tourNameText;

    int _resortID;
    string _resortName;

    public int ResortID
    {
        get { return _resortID; }
        set 
        {
            _resortID = value;
            // Shown one-based, so ResortID 0 displays Tour 1.
            tourNumberText.text = string.Format("Tour {0}", _resortID + 1);
        }
    }

    public string ResortName
    {
        get { return _resortName; }
        set 
        {
            _resortName = value;
            tourNameText.text = _resortName;
        }
    }

    public void OnSelectClicked()
    {
        // The rank popup is looked up only after the switch to the rank screen.
        FindObjectOfType<MainMenuController>().GoToRankScreen();
        FindObjectOfType<RankPopupController>().Init(_resortID);
    }
}
