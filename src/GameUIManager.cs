using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the in-game screens and HUD parts so the rest of the game can reach them, and answers the
/// UI questions the game asks: is the HUD shown, is the mouse taken by the UI, which crew message
/// is up, what sprite and name a commodity has.
/// </summary>
public class GameUIManager : Manager<GameUIManager>
{
    #region Panels
    public Alert alert;
    public HudLog log;
    public TechnicalPrompt technicalPrompt;
    public SaveIcon saveIcon;
    public StationUI stationScreen;
    public DialoguePanel dialoguePanel;
    public SurveyPanel surveyPanel;
    public MenuPanel menuPanel;
    public ShipInfo shipInfoPanel;
    public PlayerNotePanel playerNotePanel;
    public Taskbar taskbar;
    public TradePanel tradePanel;
    public GameOverPanel gameOverPanel;
    public Edgedar edgedar;
    public CrewMessages crewMessages;
    public InteractionPrompt interactionPrompt;
    [Tooltip("HUD parts that TOGGLE_UI, trailer mode and the non-game contexts hide")]
    public CanvasFader nonEssentialHUD;
    public CameraTexture mapCameraTexture;
    public Canvas mapCanvas;
    #endregion

    #region Lookups
    [Tooltip("The player's choice of HUD on or off (TOGGLE_UI), applied whenever the game is in play")]
    public bool playerHUDPref = true;
    public Dictionary<Crew, CrewInfo> crewInfo = new Dictionary<Crew, CrewInfo>();
    public Dictionary<Commodity, Sprite> commoditySprites = new Dictionary<Commodity, Sprite>();
    [Tooltip("Buttons that mission nodes address by name")]
    public Dictionary<NamedButton, UIButton> namedButtons = new Dictionary<NamedButton, UIButton>();
    #endregion

    #region Private Variables
    private bool _showHUD = true;
    private bool _trailerMode;
    private bool _isDragging;
    private List<IInputCatcher> _inputCatchers = new List<IInputCatcher>();
    #endregion

    #region Public Properties
    /// <summary>
    /// Shows or hides the non-essential HUD; trailer mode keeps it hidden whatever is asked. Set
    /// outside a game scene (no UI manager), nothing happens.
    /// </summary>
    public static bool ShowHUD
    {
        set
        {
            if (!Exists)
            {
                return;
            }
            Instance._showHUD = value;
            Instance.ApplyHUD();
        }
    }

    /// <summary>
    /// Dev mode for recording footage: the HUD stays hidden until it is turned off again.
    /// </summary>
    public static bool TrailerMode
    {
        get { return Instance._trailerMode; }
        set
        {
            Instance._trailerMode = value;
            Instance.ApplyHUD();
        }
    }

    /// <summary>
    /// True while the map is being dragged with the mouse.
    /// </summary>
    public static bool IsDragging
    {
        get { return Instance._isDragging; }
        set { Instance._isDragging = value; }
    }

    /// <summary>
    /// True while the mouse belongs to the UI (a map drag, or a registered catcher such as the map
    /// or a panel under the pointer), so it must not fire the ship's guns.
    /// </summary>
    public static bool MouseBlocked
    {
        get
        {
            if (Instance._isDragging)
            {
                return true;
            }
            // Catchers that were destroyed compare equal to null and are dropped.
            Instance._inputCatchers.RemoveAll(catcher => catcher == null || (catcher is Object && (Object)catcher == null));
            foreach (IInputCatcher catcher in Instance._inputCatchers)
            {
                if (catcher.CatchesMouse)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// The object the player's ship is focused on and would interact with, or null.
    /// </summary>
    public static Interactable CurrentInteractable
    {
        get { return Player.Interactable; }
    }

    /// <summary>
    /// The crew message on screen, or null. Setting a message while another is up queues it behind
    /// that one; setting null clears the screen and the queue.
    /// </summary>
    public static CrewMessage CrewMessage
    {
        get { return Instance.crewMessages.Message; }
        set { Instance.crewMessages.Message = value; }
    }

    public static bool IsCrewMessageVisible
    {
        get { return Instance.crewMessages.IsVisible; }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Registers something that can take the mouse away from the game world; registering the same
    /// catcher again changes nothing.
    /// </summary>
    public static void RegisterInputCatcher(IInputCatcher catcher)
    {
        if (!Instance._inputCatchers.Contains(catcher))
        {
            Instance._inputCatchers.Add(catcher);
        }
    }

    /// <summary>
    /// A crew member with no entry gets an empty one (no portrait).
    /// </summary>
    public static CrewInfo GetCrewInfo(Crew crew)
    {
        CrewInfo info;
        if (Instance.crewInfo == null || !Instance.crewInfo.TryGetValue(crew, out info) || info == null)
        {
            info = new CrewInfo();
        }
        return info;
    }

    /// <summary>
    /// Null when the commodity has no sprite.
    /// </summary>
    public static Sprite GetCommoditySprite(Commodity commodity)
    {
        Sprite sprite = null;
        if (Instance.commoditySprites != null)
        {
            Instance.commoditySprites.TryGetValue(commodity, out sprite);
        }
        return sprite;
    }

    public static string GetCommodityName(Commodity commodity)
    {
        return CommodityUtil.CommodityName(commodity);
    }

    /// <summary>
    /// Null when no button is registered under the name.
    /// </summary>
    public static UIButton GetNamedButton(NamedButton name)
    {
        UIButton button = null;
        if (Instance.namedButtons != null)
        {
            Instance.namedButtons.TryGetValue(name, out button);
        }
        return button;
    }

    /// <summary>
    /// A line on the HUD log, also written to the console.
    /// </summary>
    public static void LogMessage(string message)
    {
        Debug.Log(message);
        Instance.log.LogItem(message);
    }

    /// <summary>
    /// A line on the HUD log with the error sound, also written to the console as a warning.
    /// </summary>
    public static void LogError(string message)
    {
        Debug.LogWarning(message);
        Instance.log.LogItem(message);
        SoundManager.PlayUI(UISound.ERROR);
    }
    #endregion

    #region Private Methods
    private void ApplyHUD()
    {
        nonEssentialHUD.Visible = _showHUD && !_trailerMode;
    }
    #endregion
}
