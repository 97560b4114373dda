using UnityEngine;

/// <summary>
/// Something the player can focus and interact with (dock, hail, scan, survey, warp). It registers with
/// the Player, which each frame gives focus to the one with the highest InteractPriority above zero.
/// The focused one shows its prompt through SetInteraction.
/// </summary>
public abstract class Interactable : MonoBehaviour
{
    /// <summary>
    /// Range within which the player can interact.
    /// </summary>
    public float radius = 20f;

    [System.NonSerialized]
    private bool _hasFocus;

    public bool HasFocus => _hasFocus;

    /// <summary>
    /// 0 beyond radius, else from 1 at the centre down to 0.5 at the radius.
    /// </summary>
    public virtual float InteractPriority
    {
        get
        {
            float dist = Vector3.Distance(transform.position, Player.PlayerPosition);
            if (dist > radius)
            {
                return 0f;
            }
            return 1f - dist / (radius * 2f);
        }
    }

    /// <summary>
    /// False while the object is inactive or dead, when it is part of the player's own ship, and
    /// during a transition that blocks controls.
    /// </summary>
    public bool CanPlayerInteract
    {
        get
        {
            if (!gameObject.activeInHierarchy)
            {
                return false;
            }

            if (Player.PlayerShip != null && GetComponentInParent<Ship>() == Player.PlayerShip)
            {
                return false;
            }

            PersistentObject persistent = GetComponentInParent<PersistentObject>();
            if (persistent != null && !persistent.IsAlive)
            {
                return false;
            }

            if (GameManager.Transition != null && GameManager.Transition.BlocksControls)
            {
                return false;
            }

            return true;
        }
    }

    protected virtual void Start()
    {
        if (Manager<Player>.Exists)
        {
            Player.RegisterInteractable(this);
        }
    }

    public abstract void Interact();

    public virtual void SetAsFocus()
    {
        _hasFocus = true;
    }

    /// <summary>
    /// Drops the focus and empties the prompt.
    /// </summary>
    public virtual void ClearFocus()
    {
        _hasFocus = false;
        Manager<GameUIManager>.Instance.interactionPrompt.SetText(string.Empty, string.Empty);
    }

    /// <summary>
    /// Shows the prompt: the title is the localized "INTERACTION.&lt;actionSymbol&gt;" and the text the
    /// localized "INTERACTION.&lt;helpSymbol&gt;", in which "[name]" becomes displayName and "[extra]"
    /// becomes extra. An empty symbol gives an empty line; a symbol without text gives displayName
    /// (title) or extra (text).
    /// </summary>
    protected void SetInteraction(string actionSymbol, string helpSymbol, string displayName, string extra)
    {
        string title = Localize(actionSymbol, displayName, extra, displayName);
        string text = Localize(helpSymbol, displayName, extra, extra);
        Manager<GameUIManager>.Instance.interactionPrompt.SetText(title, text);
    }

    private static string Localize(string symbol, string displayName, string extra, string fallback)
    {
        if (string.IsNullOrEmpty(symbol))
        {
            return string.Empty;
        }

        string text = LocalizationManager.GetLocalizedText("INTERACTION." + symbol, true);
        if (text == null)
        {
            return fallback ?? string.Empty;
        }

        return text.Replace("[name]", displayName ?? string.Empty).Replace("[extra]", extra ?? string.Empty);
    }
}
