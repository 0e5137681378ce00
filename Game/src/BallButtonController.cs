/*
 * Drives one ball button in the level-select list. SetBall fills in the name, loads the icon from
 * Resources under "BallIcons/" plus the item id, and sets the count badge. A tap is passed to the
 * layout controller, which calls SetEquiped to show or hide the banner and update Selected.
 */
using TelreRex.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BallButtonController : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private GameObject countObject;
    [SerializeField] private TextMeshProUGUI ballName;
    [SerializeField] private TextMeshProUGUI ballCount;
    [SerializeField] private GameObject equipedBanner;
    [SerializeField] private Image icon;

    private InventoryItem<Ball> _ball;
    private LevelSelectLayoutController _levelSelect;

    public InventoryItem<Ball> BallItem {get {return _ball;}}
    /// <summary>
    /// Reads through _ball, so it throws until SetBall has been called.
    /// </summary>
    public Ball Ball {get {return _ball.CatalogData;}}
    public bool Selected {get; private set;}

    #region Interface

    public void SetBall(InventoryItem<Ball> ball, int count, LevelSelectLayoutController levelSelect)
    {
        _ball = ball;
        _levelSelect = levelSelect;

        ballName.text = _ball.CatalogData.DisplayName;
        icon.sprite = Resources.Load<Sprite>("BallIcons/" + _ball.CatalogData.ItemId);

        // The badge is hidden when the count is zero or less, though its text is still written.
        countObject.SetActive(count > 0);
        ballCount.text = "x" + count;

        // A newly set button starts with its banner hidden; SetEquiped alone changes it after
        // that.
        equipedBanner.SetActive(false);
    }

    public void SetEquiped(bool set)
    {
        equipedBanner.SetActive(set);
        Selected = set;
    }

    public void TappedBall()
    {
        _levelSelect.SelectBall(this);
    }

    #endregion
}
