using TMPro;
using UnityEngine;

/// <summary>
/// Modal shown when the game is lost: a title and an account of what happened, and the way on,
/// which is loading the newest save or going back to the title screen. It cannot be dismissed.
/// </summary>
public class GameOverPanel : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI text;
    public UIButton loadButton;
    public UIButton menuButton;

    [Tooltip("Shown when the game over gives no title, e.g. when the player's ship is destroyed")]
    public string defaultTitle = "Game Over";
    [TextArea(3, 6)]
    public string defaultText = "Your ship has been destroyed with all hands.";

    private ModalDialogue modal;

    private ModalDialogue Modal
    {
        get
        {
            if (modal == null)
            {
                modal = GetComponent<ModalDialogue>();
            }
            return modal;
        }
    }

    void Awake()
    {
        loadButton.Button.onClick.AddListener(LoadLastSave);
        menuButton.Button.onClick.AddListener(QuitToMenu);
    }

    /// <summary>
    /// Null or empty texts fall back to the defaults. The game stays paused behind the panel.
    /// </summary>
    public void Show(string title, string description)
    {
        if (MetaUIManager.IsOpen(Modal) || Modal.IsOpen)
        {
            return;
        }

        this.title.text = string.IsNullOrEmpty(title) ? defaultTitle : title;
        this.text.text = string.IsNullOrEmpty(description) ? defaultText : description;
        loadButton.Button.interactable = MetaManager.GetLastSaveId() != null;

        GameManager.Context = GameManager.GameContext.MODAL_DIALOG;
        MetaUIManager.OpenModal(Modal);
        SoundManager.PlayUI(UISound.OPEN_SURVEY, 1f);
    }

    /// <summary>
    /// Starts the newest save, as Continue on the title screen does.
    /// </summary>
    public void LoadLastSave()
    {
        string lastId = MetaManager.GetLastSaveId();
        GameData data = lastId != null ? MetaManager.GetSaveData(lastId) : null;
        // EnterGame(null) would start a new game, so an unreadable save does nothing.
        if (data == null)
        {
            Debug.LogWarning("No save to load");
            return;
        }
        MetaManager.EnterGame(data);
    }

    public void QuitToMenu()
    {
        GameManager.Context = GameManager.GameContext.START_MENU;
        MetaManager.MainMenu();
    }
}
