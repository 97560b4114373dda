/*
 * Hosts the ship info dialog with two panels, ship status and mission log, and keeps one active at
 * a time. Open saves the game context, sets MODAL_DIALOG, opens the modal, and shows the last
 * active panel, or the mission log the first time. Close only asks MetaUIManager to close the
 * modal. CloseComplete restores the saved context, hides the back fader and deactivates the
 * object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShipInfo : MonoBehaviour
{
    public CanvasFader backFader;
    public TextMeshProUGUI title;
    public ShipStatusPanel shipStatus;
    public MissionLogPanel missionLog;

    [NonSerialized] ShipAreaPanel _activeArea;

    [NonSerialized] ModalDialogue modal;

    [NonSerialized] GameManager.GameContext previousContext;

    public bool IsOpen { get { return modal.IsOpen; } }

    /// <summary>
    /// Reports true only while the mission log search field has focus.
    /// </summary>
    public bool BlockQuickClose
    {
        get
        {
            if (missionLog.searchField.isFocused) return true;
            return false;
        }
    }
    ShipAreaPanel ActiveArea
    {
        get { return _activeArea; }
        set
        {
            // Switching closes the old panel, then opens the new one and updates the title;
            // assigning the same panel again does nothing.
            if(_activeArea != value)
            {
                if (_activeArea != null)
                {
                    _activeArea.Close();
                }
                _activeArea = value;
                _activeArea.gameObject.SetActive(true);
                if (_activeArea != null)
                {
                    _activeArea.Open();
                    title.text = _activeArea.Title;
                }
            }
        }
    }

    void Awake()
    {
        modal = GetComponent<ModalDialogue>();
        // The modal's canvas object starts hidden until Open runs.
        modal.canvasGroup.gameObject.SetActive(false);
    }

    public void Open()
    {
        if (MetaUIManager.IsOpen(modal) || modal.IsOpen) return; // Don't open if already open

        LoreManager.TellPlayer(Lore.TUTORIAL_SHIP_INFO);

        // Saved before the switch so that CloseComplete can put it back.
        previousContext = GameManager.Context;
        GameManager.Context = GameManager.GameContext.MODAL_DIALOG;

        MetaUIManager.OpenModal(modal);
        SoundManager.PlayUI(UISound.OPEN_SURVEY, 1f);

        // The first Open shows the mission log; later calls reopen the panel that was active last.
        if(ActiveArea == null)
        {
            ActiveArea = missionLog;
        } else
        {
            ActiveArea.Open();
        }
    }

    public void ShipStatus()
    {
        ActiveArea = shipStatus;
    }

    public void MissionLog()
    {
        ActiveArea = missionLog;
    }
    public void Options()
    {
        OptionsManager.ShowOptions();
    }
    public void Close()
    {
        MetaUIManager.CloseModal(modal);
    }

    public void CloseComplete()
    {
        GameManager.Context = previousContext;
        backFader.Visible = false;
        gameObject.SetActive(false);
    }
}
