/*
 * Key button inside a keybind row. Its click is forwarded to the ControlsPanel found among its
 * parents, and IsSecondKey tells that panel which of the row's two slots it stands for.
 */
using UnityEngine;

public class KeybindButton : MonoBehaviour
{
    public KeybindUI keybindUI;

    ControlsPanel _controlsPanel;

    UIButton _uIButton;

    public UIButton UIButton
    {
        get
        {
            if (_uIButton == null)
            {
                _uIButton = GetComponent<UIButton>();
            }

            return _uIButton;
        }
    }

    /// <summary>
    /// True only when this component is the row's key2; false before a row has been assigned.
    /// </summary>
    public bool IsSecondKey 
    { 
        get
        {
            if(keybindUI == null)
            {
                return false;
            }
            return keybindUI.key2 == this;
            
        }
    }

    ControlsPanel ControlPanel
    {
        get
        {
            if (_controlsPanel == null)
            {
                _controlsPanel = GetComponentInParent<ControlsPanel>();
            }
            return _controlsPanel;
        }
    }

    void Awake()
    {
        // Clearing first leaves OnClick as the only listener added here.
        UIButton.Button.onClick.RemoveAllListeners();
        UIButton.Button.onClick.AddListener(OnClick);
    }


    public void OnClick()
    {
        ControlPanel.OnKeybindButtonClick(this);
    }

}
