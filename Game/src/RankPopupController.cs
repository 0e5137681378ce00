/*
 * Shows a leaderboard popup for one resort, with a tab for each hole and buttons for the global,
 * friend and local boards. Init stores the resort and requests the first tab. Tab and board clicks
 * go through LoadLeaderboard, which recolours the buttons, builds a key from the resort and hole
 * and passes it to OnTabClicked. OnTabClicked clears the rows, asks LeaderboardData for up to 20
 * entries and rebuilds the rows in its callback. The waitingForDataLoad flag blocks new requests
 * until that callback has run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;
using Newtonsoft.Json;

public class RankPopupController : MonoBehaviour 
{
    public GameObject playerRankingPrefab;
    public Transform content;

    [SerializeField] private Button[] courseTabButtons;
    [SerializeField] private Button[] leaderboardButtons;
    [SerializeField] private GameObject loadingScrim;

    private bool waitingForDataLoad;

    private LeaderboardData leaderboardData;
    /// <summary>
    /// Rows are keyed by displayed rank, so a rank seen twice in one result reuses the same row.
    /// </summary>
    private Dictionary<int, LeaderboardEntry> leaderboardEntries = new Dictionary<int, LeaderboardEntry>();

    private Button selectedHoleButton;
    private Button selectedLeaderboardButton;
    private LeaderboardData.LeaderboardType currentLeaderboardType;
    private int _resortID;

    public void Init(int resortID)
    {
        loadingScrim.SetActive(true);
        _resortID = resortID;
        leaderboardData = FindObjectOfType<LeaderboardData>();
        // Needs at least two board buttons and one course tab. The second board button is the one
        // marked as selected, to match the Global board loaded here.
        selectedLeaderboardButton = leaderboardButtons[ 1 ];
        LoadLeaderboard( courseTabButtons[ 0 ], LeaderboardData.LeaderboardType.Global );
    }

    private void CreatePlayerRanking(int rank, string playerName, int score, bool isPlayer, bool isNewBest)
    {
        LeaderboardEntry entry;

        // Instantiate new entry if not already existing
        if( !leaderboardEntries.ContainsKey( rank ) )
        {
            GameObject row = Instantiate(playerRankingPrefab, content);
            entry = row.GetComponent<LeaderboardEntry>();
            leaderboardEntries.Add( rank, entry );
        }
        else
        {
            entry = leaderboardEntries[ rank ];
        }

        entry.Rank = rank;
        entry.PlayerName = playerName;
        entry.Score = score;

        // Is this us?
        if( isPlayer )
        {
            // Highlight and flare are only switched on here, never off; the rows are new instances
            // after ClearLeaderboardDisplay.
            entry.SetPlayerHighlight();

            if( isNewBest )
            {
                entry.SetNewHighScoreFlare();
            }
        }
    }

    private void ClearLeaderboardDisplay()
    {
        foreach( KeyValuePair<int, LeaderboardEntry> entry in leaderboardEntries )
        {
            entry.Value.Clear();
        }

        // Emptying the dictionary makes the next results instantiate new rows instead of reusing
        // destroyed ones.
        leaderboardEntries.Clear();
            
        // Destroy is deferred to the end of the frame, so childCount stays fixed and indexing by i
        // reaches every child.
        for (int i = 0; i < content.childCount; i++)
        {
            Destroy(content.GetChild(i).gameObject);
        }
    }

    private void UpdateTabColours( Button selectedTab, Button[] tabGroup )
    {
        foreach( Button b in tabGroup )
        {
            if( b == selectedTab )
            {
                b.image.color = b.colors.pressedColor;
            }
            else
            {
                b.image.color = b.colors.normalColor;
            }
        }
    }

    private void OnTabClicked(string key)
    {
        // Only one request at once
        if( waitingForDataLoad ) return;

        waitingForDataLoad = true;

        // Flag loading panel
        loadingScrim.SetActive( true );

        // Clear current content
        ClearLeaderboardDisplay();

        // Get data for that key
        leaderboardData.GetLeaderboardEntries( key, currentLeaderboardType, 20, ( List<PlayerLeaderboardEntry> result ) => {

            // Safe to deal with results now
            if( result == null )
            {
                // A null result means the request failed. The flag and the scrim are reset so the
                // user can try again.
                waitingForDataLoad = false;
                Debug.LogError( "Failed to load leaderboard data for " + key );
                loadingScrim.SetActive( false );
                return;
            }
            waitingForDataLoad = false;

            // The stored snapshot of the player's score decides the new-best flare. A snapshot of
            // 0, or a snapshot lower than the fetched score, sets it; for example, snapshot 120
            // and fetched 150 give the flare.
            PlayerLeaderboardEntry playerEntry = leaderboardData.GetSnapshotScore( key, currentLeaderboardType );
            // Turns result positions into displayed ranks. Results at positions 0, 1 and 2 with
            // scores 90, 0 and 40 give rows at rank 1 and rank 2, because the zero score resets
            // the offset to 0.
            int positionOffset = 1;


            foreach( PlayerLeaderboardEntry e in result)
            {
                bool isPlayer = e.PlayFabId == PlayFabManager.PlayFabId;
                bool isNewBest = false;

                if( isPlayer && playerEntry != null )
                {
                    if( playerEntry.StatValue == 0 || e.StatValue > playerEntry.StatValue )
                    {
						isNewBest = true;
                    }
                }
				// Zero scores are not shown, but they still change positionOffset for the entries after
				// them.
				if (e.StatValue == 0) {
					positionOffset = 0;
				}
				// Only entries with a score are shown
				if (e.StatValue != 0) {
					CreatePlayerRanking( e.Position + positionOffset, e.DisplayName, e.StatValue, isPlayer, isNewBest );
				}
            }
            loadingScrim.SetActive( false );
        });
    }

    // Given the source button, loads up the relevant tab
    public void TabClicked( Button source )

    {
        // Keeps the current board type and changes only the hole.
        LoadLeaderboard( source, currentLeaderboardType );
    }

    private void UpdateLeaderboardButtonColours()
    {
        foreach( Button b in leaderboardButtons )
        {
            if ( b == selectedLeaderboardButton )
            {
                // The chosen board button takes highlightedColor, while course tabs use
                // pressedColor in UpdateTabColours.
                b.image.color = b.colors.highlightedColor;
            }
            else
            {
				b.image.color = b.colors.normalColor;
            }
        }
    }

	private void LoadLeaderboard( Button source, LeaderboardData.LeaderboardType leaderboardType )
    {
        // Only one request at once, so the selection stays with the data on show
        if( waitingForDataLoad ) return;

        currentLeaderboardType = leaderboardType;
        selectedHoleButton = source;

        UpdateTabColours( source, courseTabButtons );
        UpdateLeaderboardButtonColours();

        LeaderboardCourseTab tab = source.gameObject.GetComponent<LeaderboardCourseTab>();
		string holeKey = MakeLeaderboardKey ( tab.LeaderboardKey );
		OnTabClicked( holeKey );
    }

    private string MakeLeaderboardKey( int holeNumber )
    {
		// For example, resort 3 and hole 7 give "3_7_score".
		return string.Format( "{0}_{1}_score", _resortID, holeNumber );
    }

	public void OnGlobalLeaderboardClicked( Button source )
	{
		if( waitingForDataLoad ) return;
		// The guard runs before selectedLeaderboardButton changes. Otherwise a click during a load
		// would highlight a board button that does not match the data on show.
		selectedLeaderboardButton = source;
		LoadLeaderboard(selectedHoleButton, LeaderboardData.LeaderboardType.Global);
	}

	public void OnFriendLeaderboardClicked( Button source )
	{
		if( waitingForDataLoad ) return;
		selectedLeaderboardButton = source;
		LoadLeaderboard( selectedHoleButton, LeaderboardData.LeaderboardType.Friend );
	}

	public void OnYouLeaderboardClicked( Button source )
	{
		if( waitingForDataLoad ) return;
		selectedLeaderboardButton = source;
		LoadLeaderboard( selectedHoleButton, LeaderboardData.LeaderboardType.Local );
	}
}
