/*
 * Keyboard or gamepad navigation over a row of task buttons, plus the actions those buttons call.
 * Awake collects the TaskButton components on direct children in order. CycleTask moves the active
 * button with wrap-around, and TriggerTask fires its up or down event. Changing the active button
 * restarts a focus countdown; while it runs the selection image is shown, and it fades once the
 * countdown ends. The Map, Ship and Menu methods toggle, open or close map mode and the ship info
 * and menu panels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Taskbar : MonoBehaviour
{
    [NonSerialized]
    private List<TaskButton> taskButtons;

    private TaskButton _active;

    /// <summary>
    /// Seconds of visible selection left, counted down in Update with unscaled time so it also runs
    /// while paused.
    /// </summary>
    private float focusTimer;
    public float focusDuration = 3f;

    public bool HasSelectFocus => focusTimer > 0 && _active != null;
    public TaskButton ActiveButton
    {
        get => _active; set
        {
            if (_active != value)
            {
                if (_active != null)
                {
                    _active.IsSelection = false;
                }

                _active = value;

                if (_active != null)
                {
                    _active.IsSelection = true;
                }

                // Only a real change restarts the timer; setting the same button again leaves it
                // counting down.
                focusTimer = focusDuration;
            }
        }
    }

    void Awake()
    {
        taskButtons = new List<TaskButton>();
        foreach (Transform child in transform)
        {
            var button = child.GetComponent<TaskButton>();
            if (button != null)
            {
                taskButtons.Add(button);
            }
        }
    }

    void Update()
    {
        if (focusTimer > 0)
        {
            focusTimer -= Time.unscaledDeltaTime;
        }

        if (HasSelectFocus)
        {
            // Visible is written every frame, so the fader follows the timer without extra state.
            ActiveButton.selectionImage.Visible = true;
        }
        else if (ActiveButton != null)
        {
            ActiveButton.selectionImage.Visible = false;
        }
    }

    public void CycleTask(bool forward = true)
    {
        if (taskButtons.Count < 1)
        {
            return;
        }
        // With no active button IndexOf gives -1, so forward picks the first button and backward
        // wraps to the last; e.g. with 3 buttons, index 2 going forward becomes 3 and wraps to 0.
        int index = taskButtons.IndexOf(_active);
        if (forward)
        {
            index += 1;
        }
        else
        {
            index -= 1;
        }

        if (index < 0)
        {
            index = taskButtons.Count - 1;
        }
        else if (index >= taskButtons.Count)
        {
            index = 0;
        }

        ActiveButton = taskButtons[index];
    }

    public void TriggerTask(bool up = true)
    {
        if (ActiveButton != null)
        {
            if (up)
            {
                ActiveButton.upAction.Invoke();
            }
            else
            {
                ActiveButton.downAction.Invoke();
            }
        }
    }

    public void MapToggle()
    {
        Player.Instance.cameraController.IsMapMode = !Player.Instance.cameraController.IsMapMode;
    }

    public void MapOpen()
    {
        // These read MapManager's state but write the camera controller's flag, and they write
        // only when the state would change.
        if (!MapManager.IsMapMode)
        {
            Player.Instance.cameraController.IsMapMode = true;
        }
    }

    public void MapClose()
    {
        if (MapManager.IsMapMode)
        {
            Player.Instance.cameraController.IsMapMode = false;
        }
    }

    public void ShipToggle()
    {
        if (!GameUIManager.Instance.shipInfoPanel.IsOpen)
        {
            GameUIManager.Instance.shipInfoPanel.Open();
        }
        else
        {
            GameUIManager.Instance.shipInfoPanel.Close();
        }
    }

    public void ShipOpen()
    {
        GameUIManager.Instance.shipInfoPanel.Open();
    }

    public void ShipClose()
    {
        GameUIManager.Instance.shipInfoPanel.Close();
    }

    public void MenuToggle()
    {
        // The menu's IsOpen stays true until its CloseComplete runs, so a toggle before then calls
        // Close.
        if (!GameUIManager.Instance.menuPanel.IsOpen)
        {
            GameUIManager.Instance.menuPanel.Open();
        }
        else
        {
            GameUIManager.Instance.menuPanel.Close();
        }
    }

    public void MenuOpen()
    {
        GameUIManager.Instance.menuPanel.Open();
    }

    public void MenuClose()
    {
        GameUIManager.Instance.menuPanel.Close();
    }

}
