/*
 * Runs the end-of-round recap. On start it fills four timeline sequences with the hole result,
 * time, enemies defeated and combined score from the local player's game stats, scoring each
 * through Score. A mouse release skips the parent timeline ahead to the next chapter mark.
 * ExitGame removes the sequences and, when a main controller exists, reloads the chest inventory
 * before moving on to the victory transition.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Serialization;
using TMPro;

public class RewardCanvasController : MonoBehaviour
{
    private MainController _mainController;
    private GameStatsController _gameStatsController; 
    
    [Header("References")]
    [SerializeField] private GameObject exitButton;

    private PlayableDirector _timeline;
    /// <summary>
    /// Timeline times, in seconds, that a click skips to; they must stay in ascending order for the
    /// loop in Update.
    /// </summary>
    private readonly float[] _chapters = new float[] { 2, 4, 6, 8 };

    [FormerlySerializedAs("_sequence1")]
    [Header("GameObjects")]
    [SerializeField] private GameObject sequence1;
    
    [FormerlySerializedAs("_sequence2")]
    [SerializeField] private GameObject sequence2;
    
    [HideInInspector] [SerializeField] private GameObject _sequence3;
    
    [FormerlySerializedAs("_sequence4")]
    [SerializeField] private GameObject sequence4;
    
    /// <summary>
    /// Builds a new array on each access, holding the four sequence objects in field order.
    /// </summary>
    public GameObject[] Sequences => new[] { sequence1, sequence2, _sequence3, sequence4};

    [Header("Sequence 1")]
    [SerializeField] private TextMeshProUGUI s1Par;
    [SerializeField] private TextMeshProUGUI s1Strokes;
    [SerializeField] private TextMeshProUGUI s1Score;
    [SerializeField] private TextMeshProUGUI s1Points;
    [SerializeField] private TextMeshProUGUI s1ParDif; 

    [Header("Sequence 2")]
    [SerializeField] private TextMeshProUGUI s2Time;
    [SerializeField] private TextMeshProUGUI s2Points;
    
    [Header("Sequence 3")]
    [SerializeField] private TextMeshProUGUI s3Enemies;
    [SerializeField] private TextMeshProUGUI s3Points;

    [Header("Sequence 4")]
    [SerializeField] private TextMeshProUGUI s4Time;
    [SerializeField] private TextMeshProUGUI s4TimeScore;
    [SerializeField] private TextMeshProUGUI s4Kills;
    [SerializeField] private TextMeshProUGUI s4KillsScore;
    [SerializeField] private TextMeshProUGUI s4Strokes;
    [SerializeField] private TextMeshProUGUI s4StrokesScore;
    [SerializeField] private TextMeshProUGUI s4TotalScore;

    private const float EndTime = 8f;
    
    void Start()
    {
        _mainController = FindObjectOfType<MainController>();
        // The PlayableDirector lives on the parent object, not on this canvas.
        _timeline = transform.parent.GetComponent<PlayableDirector>();

        _gameStatsController = GamePlayerManager.LocalPlayer.GameStats;
        
        SetupSequence1();
        SetupSequence2();
        SetupSequence3();
        SetupSequence4();
    }

    private void Update()
    {
        if (!Input.GetMouseButtonUp(0)) return;
        
        // Jumps to the first mark still ahead. For example, at 3.1 s a click moves to 4, and past
        // 8 s clicks do nothing.
        foreach (float time in _chapters)
        {
            if (_timeline.time < time)
            {
                _timeline.time = time;
                return;
            }
        }
        
    }

    /// <summary>
    /// Sequence 1: Golf hole summary.
    /// </summary>
    private void SetupSequence1()
    {
        if (!_mainController || !_gameStatsController)
        {
            return;
        }

        int par = MainController.CourseInfo.par;
        int strokes = _gameStatsController.Strokes;
        // A negative value means under par. For example, par 4 in 3 strokes gives -1, Birdie and
        // "1 under par ="; differences beyond three either way fall to Other.
        int dif = strokes - par;
        string holeName;

        switch (dif)
        {
            case 0:
                holeName = "Par";
                break;
            case -1:
                holeName = "Birdie";
                break;
            case -2:
                holeName = "Eagle";
                break;
            case -3:
                holeName = "Albatross";
                break;
            case 1:
                holeName = "Bogey";
                break;
            case 2:
                holeName = "Double Bogey";
                break;
            case 3:
                holeName = "Triple Bogey";
                break;
            default:
                holeName = "Other";
                break;
        }
        
        // Checked after the switch so a one-stroke hole overrides any par name; par 3 in 1 would
        // otherwise read Eagle.
        if(strokes == 1){
            holeName = "HOLE IN ONE";
        }

        s1Par.text = "Par " + par;
        s1Strokes.text = strokes + " Strokes";
        s1Score.text = holeName;

        string parDif = "";
        if (dif == 0)
        {
            parDif = "Par =";
        } else if(dif < 0)
        {
            parDif = Mathf.Abs(dif) + " under par =";
        } else if (dif > 0) 
        {
            parDif = Mathf.Abs(dif) + " over par =";
        }

        s1ParDif.text = parDif;
        
        s1Points.text = Score.GetStrokesScore(_gameStatsController.Strokes, MainController.CourseInfo.par) + " PTS";
    }

    /// <summary>
    /// Sequence 2: Remaining time - points/
    /// </summary>
    private void SetupSequence2()
    {
        // TimeSpan Minutes and Seconds are components, so 75 s reads 01:15 and whole hours do not
        // appear. The score uses total seconds truncated to an int.
        s2Time.text =  _gameStatsController.TotalTime.Minutes.ToString("00") + ":" +
                       _gameStatsController.TotalTime.Seconds.ToString("00");

        s2Points.text = Score.GetTimeScore((int) _gameStatsController.TotalTime.TotalSeconds) + "PTS";
    }

    /// <summary>
    /// Sequence 3: Enemies defeated - points
    /// </summary>

    private void SetupSequence3()
    {
        // Uses the singular label only for exactly one, so zero reads 0 Enemies.
        if (_gameStatsController.NinjasKilled == 1)
        {
            s3Enemies.text = _gameStatsController.NinjasKilled + " Enemy";
        }
        else
        {
            s3Enemies.text = _gameStatsController.NinjasKilled + " Enemies";
        }
        s3Points.text = Score.GetEnemyScore(_gameStatsController.NinjasKilled) + " PTS";
    }
    
    /// <summary>
    /// Sequence 4: Everything combined
    /// </summary>
    private void SetupSequence4()
    {
        s4Time.text = _gameStatsController.TotalTime.Minutes.ToString("00") + ":" +
                      _gameStatsController.TotalTime.Seconds.ToString("00");
        s4TimeScore.text = Score.GetTimeScore((int) _gameStatsController.TotalTime.TotalSeconds).ToString();
        
        s4Kills.text = _gameStatsController.NinjasKilled.ToString();
        s4KillsScore.text = Score.GetEnemyScore(_gameStatsController.NinjasKilled).ToString();

        // Shows the signed stroke difference; for example, 5 strokes on par 4 gives 1, and 3
        // strokes gives -1.
        s4Strokes.text = (_gameStatsController.Strokes - MainController.CourseInfo.par).ToString();
        s4StrokesScore.text = Score.GetStrokesScore(_gameStatsController.Strokes, MainController.CourseInfo.par)
            .ToString();

        // Score computes the total from the raw stats rather than by adding the three displayed
        // scores.
        s4TotalScore.text = Score.GetTotalScore(
            _gameStatsController.Strokes, 
            MainController.CourseInfo.par, 
            (int) _gameStatsController.TotalTime.TotalSeconds, 
            _gameStatsController.NinjasKilled).ToString();
    }

    public void ExitGame()
    {
        exitButton.SetActive(false);
        // Sequences is rebuilt on each iteration. Destroy is deferred to the end of the frame, so
        // the references stay valid through the loop.
        for (int i = 0; i < Sequences.Length; i++)
        {
            Destroy(Sequences[i]);
        }

        // With a main controller, EndGame runs as the callback once the chest inventory reload
        // finishes; otherwise it runs at once.
        if (_mainController)
        {
            PlayFabManager.ReloadChestInventory(EndGame);
        }
        else
        {
            EndGame();
        }
    }

    private void EndGame()
    {
        // Opened alone, with no main controller, the recap has no results scene to go on to.
        if (_mainController)
        {
            _mainController.TransitionToVictory();
        }
    }
}
