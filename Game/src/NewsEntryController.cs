/*
 * Shows a news item's title and date in a list row and keeps the body so the full entry can be
 * opened in a popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewsEntryController : MonoBehaviour
{
    [Header("References")]
    public Text titleText;
    public Text dateText;

    private string title;
    private string date;
    private string body;

    public void SetEntry(string title, string date, string body)
    {
        this.title = title;
        this.date = date;
        this.body = body;

        titleText.text = title;
        dateText.text = date;
    }

    /// <summary>
    /// Finds a popup at click time and passes all three stored fields; if none exists the click
    /// does nothing.
    /// </summary>
    public void ReadEntry()
    {
       NewsPopupController newsPopup = FindObjectOfType<NewsPopupController>();
        if (newsPopup)
        {
            newsPopup.DisplayNews(title, date, body);
        }
    }
}
