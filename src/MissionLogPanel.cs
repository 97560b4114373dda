/*
 * Shows the mission log as a scrolling list of summary rows, one per log item whose
 * ShowInMissionLog is set, plus one shared details panel. Open calls Refresh, which reuses rows or
 * clones them from a hidden prototype, orders them newest first, then runs UpdateFilter.
 * UpdateFilter hides rows by type toggles and a search string, and also hides the details panel
 * when its item no longer passes. A row's OnSelect calls ShowDetails, which moves the details
 * panel under that row. With a gamepad, Update scrolls with the right stick and steps through the
 * toggles with the shoulder buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class MissionLogPanel : ShipAreaPanel
{
    public RectTransform logContainer;
    public ScrollRect logScrollRect;
    public Toggle importantToggle;
    public Toggle completeToggle;
    public Toggle commToggle;
    public Toggle surveyToggle;
    public Toggle crewToggle;
    public Toggle noteToggle;
    public Toggle allToggle;
    public TMP_InputField searchField;
    /// <summary>
    /// The order of this list sets the gamepad cycling order, and its first entry is picked on the
    /// first shoulder press after Open.
    /// </summary>
    public List<Toggle> allToggles;
    [TextArea(3, 6)] public string controllerHelp;

    Toggle _controllerToggle;

    /// <summary>
    /// Rows are keyed by log item id, so each Refresh updates existing rows instead of cloning new
    /// ones.
    /// </summary>
    Dictionary<string, MissionSummaryButton> entryLookUp = new Dictionary<string, MissionSummaryButton>();
    MissionSummaryButton summaryButtonPrototype;
    MissionDetails missionDetails;

    void Awake()
    {
        // Both are found among the children, so the prototype row and the details panel must sit
        // under this panel.
        summaryButtonPrototype = GetComponentInChildren<MissionSummaryButton>();
        missionDetails = GetComponentInChildren<MissionDetails>();
    }
    void Update()
    {
        if(InputController.InputType == InputController.InputDevice.Gamepad)
        {
            float stickY = Input.GetAxis("Right Stick Y Axis");
            // The step is about 500 pixels per second divided by the content height, so scroll
            // speed stays the same for long and short logs. Unscaled time keeps it working at a
            // time scale of zero. Example: a stick value of 1, a 0.02 s frame and 1000 px of
            // content lower the position by 0.01.
            logScrollRect.verticalNormalizedPosition -= stickY * Time.unscaledDeltaTime * 500f / logScrollRect.content.rect.height;

            // Clamped to the 0..1 range used by normalized scroll positions.
            if (logScrollRect.verticalNormalizedPosition < 0) logScrollRect.verticalNormalizedPosition = 0;
            if (logScrollRect.verticalNormalizedPosition > 1) logScrollRect.verticalNormalizedPosition = 1;

            if (Input.GetKeyDown(KeyCode.Joystick1Button4) || Input.GetKeyDown(KeyCode.Joystick1Button5))
            {
                if(_controllerToggle == null)
                {
                    // The first press selects the first toggle, whichever shoulder button was
                    // pressed.
                    _controllerToggle = allToggles[0];
                } else
                {
                    int i = allToggles.IndexOf(_controllerToggle);
                    if (Input.GetKeyDown(KeyCode.Joystick1Button4)) --i;
                    else ++i;

                    // Button4 steps back and Button5 steps forward, wrapping at both ends. With
                    // seven toggles, stepping back from index 0 gives index 6.
                    if (i < 0) i = allToggles.Count - 1;
                    if (i >= allToggles.Count) i = 0;

                    _controllerToggle = allToggles[i];
                }

                // Exactly one toggle in the list is left on, so the list acts as a radio group.
                foreach(Toggle toggle in allToggles)
                {
                    if (toggle == _controllerToggle) toggle.isOn = true;
                    else toggle.isOn = false;
                }
            }
        }
    }

    public override void Open()
    {
        base.Open();

        Refresh();

        // Cleared so the next shoulder press starts again from the first toggle.
        _controllerToggle = null;
    }


    public void ShowDetails(MissionSummaryButton summaryButton)
    {
        missionDetails.gameObject.SetActive(true);
        missionDetails.LogData = summaryButton.LogData;
        // Rows sit at sibling index position, so position + 1 places the details panel directly
        // after the selected row.
        missionDetails.transform.SetSiblingIndex(summaryButton.position + 1);
        GameEventManager.MissionLogView(summaryButton.LogData.id);

        // Forces the container layout to rebuild now, so the inserted panel is sized and placed in
        // this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(logContainer);
    }

    public void ToggleChanged(Toggle toggle)
    {
        Debug.Log("Toggle was " + toggle + ": " + toggle.isOn);
        UpdateFilter();
    }

    public void UpdateFilter()
    {
        string search = searchField.text.ToLower();
        // Searches shorter than three characters turn text filtering off: "ab" shows everything,
        // while "abc" filters. Matching is case-insensitive through ToLower.
        if (search.Length < 3) search = null;
        foreach(MissionSummaryButton item in entryLookUp.Values)
        {
            bool display = true;
            // Each of these four types has its own toggle, and the All toggle overrides any of
            // them.
            if(item.LogData.logType == LogItemType.COMM)
            {
                if (!commToggle.isOn && !allToggle.isOn) display = false;
            }
            else if(item.LogData.logType == LogItemType.ANOMALY)
            {
                if (!surveyToggle.isOn && !allToggle.isOn) display = false;
            }
            else if(item.LogData.logType == LogItemType.CREW_MISSION)
            {
                if (!crewToggle.isOn && !allToggle.isOn) display = false;
            }
            else if(item.LogData.logType == LogItemType.PLAYER_NOTE)
            {
                if (!noteToggle.isOn && !allToggle.isOn) display = false;
            } else
            {
                // Every other type is split by attract: attract items follow the important toggle,
                // and the rest follow the complete toggle.
                if (item.LogData.attract && !importantToggle.isOn && !allToggle.isOn) display = false;
                if (!item.LogData.attract && !completeToggle.isOn && !allToggle.isOn) display = false;
            }

            if(display == true && search != null)
            {
                // A row passes the search if either its text or its title contains the search
                // string.
                if(item != null && item.LogData != null && item.LogData.text != null && !item.LogData.text.ToLower().Contains(search) && !item.LogData.title.ToLower().Contains(search))
                {
                    display = false;
                }
            }

            item.gameObject.SetActive(display);
        }

        // The details panel is filtered as well, so it does not stay visible for an item whose row
        // was just hidden.
        if(missionDetails.LogData != null)
        {
            bool display = true;

            if (missionDetails.LogData.logType == LogItemType.COMM)
            {
                if (!commToggle.isOn) display = false;
            }
            else if (missionDetails.LogData.logType == LogItemType.ANOMALY)
            {
                if (!surveyToggle.isOn) display = false;
            }
            else if (missionDetails.LogData.logType == LogItemType.CREW_MISSION)
            {
                if (!crewToggle.isOn) display = false;
            }
            else
            {
                if (!importantToggle.isOn && !completeToggle.isOn) display = false;
            }

            if (display && missionDetails.LogData != null && missionDetails.LogData.text != null && search != null && !missionDetails.LogData.text.ToLower().Contains(search)) display = false;

            missionDetails.gameObject.SetActive(display);
        }
    }

    void Refresh()
    {
        foreach(RectTransform rect in logContainer)
        {
            // Only the prototype and the details panel are hidden here; existing rows stay and are
            // reused below.
            if (rect.gameObject == summaryButtonPrototype.gameObject) rect.gameObject.SetActive(false);
            else if (rect.gameObject == missionDetails.gameObject) rect.gameObject.SetActive(false);
        }

        // Mission log items are not sorted. We need to order them here. The first item in the log will go to the bottom.
        List<LogItem> logs = LogManager.LogItems;
        // Positions start at 1 and count up for each shown item, newest item first.
        int position = 1;
        for (int i = logs.Count - 1; i >= 0; --i) 
        {
            LogItem item = logs[i];
            if(item.ShowInMissionLog)
            {
                MissionSummaryButton row;
                // A missing key, or a stored row that compares equal to null because its object
                // was destroyed, both lead to a fresh clone of the prototype.
                if (!entryLookUp.ContainsKey(item.id) || entryLookUp[item.id] == null)
                {
                    // Clones copy the inactive prototype, so each one must be activated
                    // explicitly.
                    row = GameObject.Instantiate(summaryButtonPrototype, logContainer, false);
                    row.gameObject.SetActive(true);
                    row.LogData = item;
                    entryLookUp[item.id] = row;
                } else
                {
                    row = entryLookUp[item.id];
                    row.LogData = item;
                }
                row.position = position;
                row.transform.SetSiblingIndex(position);
                position++;
            }
        }
        // Reapplies the current toggles and search to the refreshed rows.
        UpdateFilter();
    }
}
