/*
 * Lists station notices. Refresh, first run from Awake, destroys every row under the container and
 * adds one row for each log item of type STATION_NOTICE. LogItemUI fills in a row's text and game
 * date.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LogItemUI : MonoBehaviour
{
    public TextMeshProUGUI date;
    public TextMeshProUGUI news;

    public LogItem LogItem
    {
        set
        {
            news.text = value.text;
            date.text = GameManager.GetGameDate(value.gametime).ToString("yyyy.MM.dd.HH:mm");
        }
    }
}

public class StationLog : MonoBehaviour
{
    public RectTransform logContainer;
    public LogItemUI prototype;

    void Awake()
    {
        Refresh();
    }

    public void Refresh()
    {
        foreach(Transform child in logContainer.transform)
        {
            Destroy(child.gameObject);
        }

        
        foreach(LogItem item in LogManager.LogItems)
        {
            AddItem(item);
        }
    }

    void AddItem(LogItem item)
    {
        if (item.logType != LogItemType.STATION_NOTICE) return;

        LogItemUI newItem = Instantiate(prototype, logContainer.transform, false);
        newItem.LogItem = item;

        // Each new row moves to the top, so the last item in LogManager.LogItems appears first.
        newItem.transform.SetAsFirstSibling();
    }
}
