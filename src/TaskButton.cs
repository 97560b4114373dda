/*
 * Taskbar button with events for click, up and down. IsSelection shows or hides the selection
 * image object, and Taskbar sets it when this button becomes or stops being the active one.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TaskButton : MonoBehaviour
{
    public CanvasFader selectionImage;
    public UnityEvent clickAction;

    public UnityEvent upAction;
    public UnityEvent downAction;
    
    private bool _isSelection;

    private Taskbar _taskbar;

    public bool IsSelection
    {
        get => _isSelection; set
        {
            _isSelection = value;
            selectionImage.gameObject.SetActive(_isSelection);
        }
    }

    private Taskbar Taskbar
    {
        get
        {
            if (_taskbar == null)
            {
                _taskbar = GetComponentInParent<Taskbar>();
            }

            return _taskbar;
        }
    }

    void Awake()
    {
        var button = GetComponent<Button>();
        button.onClick.RemoveAllListeners();
        // Clearing first leaves clickAction as the only listener added here; the selection image
        // starts hidden until the button is selected.
        button.onClick.AddListener(clickAction.Invoke);

        selectionImage.gameObject.SetActive(false);
    }

}
