/*
 * In-game menu held as a modal dialogue. Open remembers the old game context, switches it to
 * MODAL_DIALOG and pushes the menu onto MetaUIManager's stack. Close asks the manager to pop it,
 * and CloseComplete puts the remembered context back, hides the back fader and deactivates the
 * object. The other methods hand off to options, quick save, the main menu or application quit.
 */
using TMPro;
using UnityEngine;

public class MenuPanel : MonoBehaviour
{
    public CanvasFader backFader;
    public UnityEngine.UI.Button closeButton;

    ModalDialogue modal;

    GameManager.GameContext previousContext;

    public bool IsOpen => modal.IsOpen;

    private void Awake()
    {
        modal = GetComponent<ModalDialogue>();
        modal.canvasGroup.gameObject.SetActive(false);
    }

    public void Open()
    {
        // Checks both the manager's stack and the dialogue's own flag, so a second Open does
        // nothing and does not overwrite the remembered context.
        if (MetaUIManager.IsOpen(modal) || modal.IsOpen)
        {
            return;
        }

        Debug.Log($"Opening {this} previous context: {GameManager.Context}");

        previousContext = GameManager.Context;
        GameManager.Context = GameManager.GameContext.MODAL_DIALOG;
        MetaUIManager.OpenModal(modal);

        SoundManager.PlayUI(UISound.OPEN_SURVEY, 1f);
    }

    public void Options()
    {
        OptionsManager.ShowOptions();
    }

    public void Save()
    {
        if (GameManager.Instance.TryQuickSave())
        {
            GameUIManager.Instance.technicalPrompt.ShowPrompt("Saving...", 2f);
        }
    }

    public void Close()
    {
        Debug.Log($"Closing {this}: {Time.timeScale}");
        // Has an effect only when this menu is the top dialogue.
        MetaUIManager.CloseModal(modal);

        SoundManager.PlayUI(UISound.CLOSE_SURVEY, 1f);
    }

    public void QuitToMenu()
    {
        GameManager.Context = GameManager.GameContext.START_MENU;
        MetaManager.MainMenu();
    }

    public void Exit()
    {
        Application.Quit();
    }

    public void CloseComplete()
    {
        GameManager.Context = previousContext;
        backFader.Visible = false;
        this.gameObject.SetActive(false);
    }
}
