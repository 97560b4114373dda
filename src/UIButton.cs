using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's button: wraps the Button on the same object, its label, and an attract mode that
/// marks the button the player is being led to (e.g. the commander while a mission waits there).
/// </summary>
public class UIButton : MonoBehaviour
{
    public TextMeshProUGUI buttonLabel;
    [Tooltip("Shown while the button is in attract mode")]
    public GameObject attractIndicator;

    private Button _button;
    private bool _attractMode;

    /// <summary>
    /// The Button on this object, or on a child when this object has none.
    /// </summary>
    public Button Button
    {
        get
        {
            if (_button == null)
            {
                _button = GetComponent<Button>();
            }
            if (_button == null)
            {
                _button = GetComponentInChildren<Button>(true);
            }
            return _button;
        }
    }

    public bool AttractMode
    {
        get { return _attractMode; }
        set
        {
            _attractMode = value;
            if (attractIndicator != null)
            {
                attractIndicator.SetActive(value);
            }
        }
    }

    void Awake()
    {
        // The indicator follows the flag from the start, whatever state it was saved in.
        AttractMode = _attractMode;
    }
}
