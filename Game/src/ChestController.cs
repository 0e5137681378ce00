/*
 * Lets the player click a chest to open it and forwards the chest's open, land and card events to
 * the ChestScreenController for sounds and cards.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestController : MonoBehaviour
{

    bool open = false;
    private ChestScreenController chestScreenController;
    // Start is called before the first frame update
    void Start()
    {
        chestScreenController = FindObjectOfType(typeof(ChestScreenController)) as ChestScreenController;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnMouseDown()
    {
        // The open flag is set only when OpenChest accepts, so a refused click can be retried.
        if (!open && chestScreenController.OpenChest())
        {    
            open = true;
        }
    }

    public void Opened()
    {
        chestScreenController.SetCards();
    }

    public void Landed()
    {
        chestScreenController.PlayThudSound();
    }

    public void Open()
    {
        chestScreenController.PlayOpenSound();
    }

}
