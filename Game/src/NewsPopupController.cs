using System.Collections.Generic;
using System.Globalization;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The news popup: lists the title's news, one row each as the backend orders them, and shows the
/// entry the player opens.
/// </summary>
public class NewsPopupController : MonoBehaviour
{
    [Header("List")]
    [SerializeField] private NewsEntryController newsEntryPrefab;
    [SerializeField] private Transform entryParent;

    [Header("Entry")]
    [SerializeField] private GameObject entryPanel;
    [SerializeField] private Text titleText;
    [SerializeField] private Text dateText;
    [SerializeField] private Text bodyText;

    private void Start()
    {
        FindObjectOfType<PlayFabManager>().GetTitleNews(ListNews);
    }

    private void ListNews(List<TitleNewsItem> news)
    {
        foreach (TitleNewsItem item in news)
        {
            NewsEntryController entry = Instantiate(newsEntryPrefab, entryParent);
            entry.SetEntry(item.Title, item.Timestamp.ToString("d MMM yyyy", CultureInfo.InvariantCulture), item.Body);
        }
    }

    /// <summary>
    /// Shows one news entry in full.
    /// </summary>
    public void DisplayNews(string title, string date, string body)
    {
        titleText.text = title;
        dateText.text = date;
        bodyText.text = body;
        entryPanel.SetActive(true);
    }
}
