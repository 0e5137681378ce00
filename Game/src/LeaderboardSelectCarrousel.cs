/*
 * Fills a list with one leaderboard entry per resort in the loaded resort data, passing each entry
 * its resort's ID and name.
 */
using UnityEngine;
using TelreRex.Data;

public class LeaderboardSelectCarrousel : MonoBehaviour
{
    [SerializeField] LeaderboardSelection leaderboardSelectionPrefab; 
    [SerializeField] Transform contentParent;
    
    void Start()
    {
        foreach (Resort res in DataStore.ResortData.Resorts)
        {
            LeaderboardSelection sel = Instantiate(leaderboardSelectionPrefab, contentParent);

            sel.ResortID = res.ID;  
            sel.ResortName = res.Name;
        }
    }
}
