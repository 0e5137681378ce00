/*
 * Builds the ball picker on the level-select screen from the local inventory and keeps at most one
 * ball equipped. Start hides the picker when the inventory is empty; otherwise SetupBalls creates
 * one button per item. A tap on a button calls SelectBall, which toggles or switches the equipped
 * ball and tells MainController.
 */
using System.Collections.Generic;
using UnityEngine;
using TelreRex.Data;

public class LevelSelectLayoutController : MonoBehaviour
{
    private MainController _mainController;
    private List<BallButtonController> _ballButtons = new List<BallButtonController>();
    
    [SerializeField] [Header("References")] private GameObject ballSelect;
    [SerializeField] private Transform ballContainer;

    [Header("Prefabs")]
    [SerializeField] private GameObject ballButtonPrefab; 

    // Start is called before the first frame update
    void Start()
    {
        // This may find nothing, so SelectBall checks it before each use.
        _mainController = FindObjectOfType<MainController>();

        if(DataStore.LocalPlayerData.Inventory.Balls.Count == 0)
        {
            ballSelect.SetActive(false);
            return;
        }

        SetupBalls();
    }

    void SetupBalls()
    {
        foreach(InventoryItem<Ball> b in DataStore.LocalPlayerData.Inventory.Balls)
        {
            GameObject g = Instantiate(ballButtonPrefab, ballContainer);
            BallButtonController bc = g.GetComponent<BallButtonController>();
            // Reading Value on the nullable use count throws if the item has none.
            bc.SetBall(b, b.InstanceData.RemainingUses.Value, this);
            _ballButtons.Add(bc);
        }
    }

    public void SelectBall(BallButtonController ball)
    {
        // Tapping the equipped ball again unequips it and resets the ball in MainController.
        if(ball.Selected)
        {
            ball.SetEquiped(false);
            if(_mainController) _mainController.ResetBall();
            return;
        }

        // Every button is cleared first, so only the tapped one ends up equipped.
        foreach(BallButtonController b in _ballButtons)
        {
            b.SetEquiped(false);
        }

        ball.SetEquiped(true);
        if(_mainController) _mainController.SetBall(ball.BallItem);
    }
}
