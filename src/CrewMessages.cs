using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The crew message panel: shows one message at a time with the crew member's portrait, and queues
/// the ones that arrive meanwhile. A message goes away when the player continues, or after its
/// duration when it has one. Each message is written to the log when it is shown.
/// </summary>
public class CrewMessages : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI text;
    public TextMeshProUGUI extra;
    public Image portrait;
    public UIButton continueButton;

    private CrewMessage _message;
    private Queue<CrewMessage> _queue = new Queue<CrewMessage>();
    private float _timer;

    /// <summary>
    /// The message on screen, or null. A new message waits behind the one on screen; null clears
    /// both the screen and the queue.
    /// </summary>
    public CrewMessage Message
    {
        get { return _message; }
        set
        {
            if (value == null)
            {
                _queue.Clear();
                Show(null);
            }
            else if (_message == null)
            {
                Show(value);
            }
            else if (value != _message && !_queue.Contains(value))
            {
                _queue.Enqueue(value);
            }
        }
    }

    public bool IsVisible
    {
        get { return _message != null; }
    }

    /// <summary>
    /// Dismisses the message on screen and shows the next one waiting, if any.
    /// </summary>
    public void Continue()
    {
        Show(_queue.Count > 0 ? _queue.Dequeue() : null);
    }

    void Awake()
    {
        continueButton.Button.onClick.AddListener(Continue);
        if (_message == null)
        {
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Scaled time: a timed message waits while the game is paused, e.g. during a conversation.
        if (_message != null && _message.duration > 0)
        {
            _timer += Time.deltaTime;
            if (_timer >= _message.duration)
            {
                Continue();
            }
        }
    }

    private void Show(CrewMessage message)
    {
        _message = message;
        _timer = 0;
        if (message == null)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);
        title.text = message.title;
        text.text = message.text;
        extra.text = message.extra ?? string.Empty;
        if (!string.IsNullOrEmpty(message.continueAction))
        {
            continueButton.buttonLabel.text = message.continueAction;
        }
        else
        {
            continueButton.buttonLabel.text = ContinueLabel();
        }

        CrewInfo info = GameUIManager.GetCrewInfo(message.crewMember);
        portrait.sprite = string.IsNullOrEmpty(info.portraitPath) ? null : AssetManager.GetSprite(info.portraitPath);

        SoundManager.PlayUI(UISound.CREW_MESSAGE);
        LogManager.LogCrewMessage(message);
    }

    /// <summary>
    /// The shared continue label, as the dialogue continue button shows it.
    /// </summary>
    private static string ContinueLabel()
    {
        string label = LocalizationManager.GetLocalizedText("GENERAL.CONTINUE", true);
        return string.IsNullOrEmpty(label) ? "Continue" : label;
    }
}
