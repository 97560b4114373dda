/*
 * Renders one mission log row. Assigning LogData sets the title, the game date, the type icon and
 * the attract mode of the UIButton on the same object. Selecting the row passes it to the
 * MissionLogPanel found among its parents, which shows its details; hovering plays a UI sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class MissionSummaryButton : MonoBehaviour, IPointerEnterHandler
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI date;
    public Image icon;
    /// <summary>
    /// Sibling index, set by MissionLogPanel.Refresh and read by ShowDetails.
    /// </summary>
    public int position;
    public Sprite anomalySprite;
    public Sprite crewSprite;
    public Sprite commSprite;
    public Sprite importantSprite;
    public Sprite completedSprite;
    public Sprite noteSprite;

    LogItem _data;

    public LogItem LogData
    {
        get
        {
            return _data;
        } 
        set
        {
            _data = value;
            // The value must not be null, because its fields are read immediately.
            string message = _data.title;
            // Coordinates are appended only when they carry a non-empty universe, producing the
            // title, then " at ", then the coordinates' display format.
            if (_data.coordinates != null && !string.IsNullOrEmpty(_data.coordinates.universe)) message = string.Format("{0} at {1}", _data.title, _data.coordinates.DisplayFormat);
            title.text = message;
            date.text = GameManager.GetGameDate(_data.gametime).ToString("yyyy.MM.dd HH:mm");
            // Icons follow the same categories as the panel's filter toggles: four fixed types
            // first, then attract split into important or completed.
            if(_data.logType == LogItemType.ANOMALY)
            {
                icon.sprite = anomalySprite;
            } else if(_data.logType == LogItemType.COMM)
            {
                icon.sprite = commSprite;
            } else if(_data.logType == LogItemType.CREW_MISSION)
            {
                icon.sprite = crewSprite;
            } else if(_data.logType == LogItemType.PLAYER_NOTE)
            {
                icon.sprite = noteSprite;
            } else if(_data.attract)
            {
                icon.sprite = importantSprite;
            } else
            {
                icon.sprite = completedSprite;
            }
            UIButton.AttractMode = _data.attract;
        }
    }

    UIButton _uiButton;
    UIButton UIButton
    {
        get
        {
            if (_uiButton == null) _uiButton = GetComponent<UIButton>();
            return _uiButton;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        SoundManager.PlayUI(UISound.BUTTON_HOVER, 1f);
    }

    public void OnSelect()
    {
        missionLog.ShowDetails(this);
    }

    MissionLogPanel missionLog;

    void Awake()
    {
        // Resolved once here, so the row must exist under a MissionLogPanel before OnSelect is
        // used.
        missionLog = GetComponentInParent<MissionLogPanel>();
    }
}
