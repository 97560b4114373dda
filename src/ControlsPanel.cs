/*
 * Builds and drives the key-rebinding list. Redraw clones a hidden prototype row once for each
 * default input and fills it from InputMapper's current mapping. KeybindButton routes a click on a
 * key button here, which marks that button as pending and blanks its label. Update then polls
 * every KeyCode each frame until one is pressed, rebinds that slot, saves player settings and
 * relabels all rows through Refresh. Reset restores the defaults and saves them the same way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ControlsPanel : MonoBehaviour
{
    public KeybindUI keybindProto;

    public RectTransform controlList;

    [NonSerialized]
    List<KeybindUI> keybindRows = new List<KeybindUI>();

    /// <summary>
    /// Button waiting for a key press; null when no rebind is pending, and then Update does
    /// nothing.
    /// </summary>
    KeybindButton currentlyBinding;

    void Start()
    {
        Redraw();
    }

    void Update()
    {
        if(currentlyBinding != null)
        {
            foreach(KeyCode code in Enum.GetValues(typeof(KeyCode)))
            {
                if (Input.GetKeyDown(code))
                {
                    // Left and right mouse buttons and Escape are skipped, so clicking the UI or
                    // pressing Escape never becomes a binding and the wait goes on.
                    if (code == KeyCode.Mouse0)
                    {
                        continue;
                    }
                    if (code == KeyCode.Mouse1)
                    {
                        continue;
                    }
                    if (code == KeyCode.Escape)
                    {
                        continue;
                    }

                    // Slot 0 is the row's first key and slot 1 its second; e.g. clicking key2 of a
                    // row rebinds index 1.
                    int index = 0;
                    if (currentlyBinding.IsSecondKey)
                    {
                        index = 1;
                    }
                    InputMapper.Rebind(currentlyBinding.keybindUI.InputEntry.action, code, index);
                    InputMapper.Instance.SavePlayerSettings();
                    currentlyBinding = null;
                    Refresh();
                    break;
                }
            }
        }
    }

    public void OnKeybindButtonClick(KeybindButton button)
    {
        Debug.Log("User wants to rebind " + button.keybindUI.InputEntry.action);
        // Refreshing first restores the label of any button that was already pending and blanked.
        Refresh();
        currentlyBinding = button;
        button.UIButton.buttonLabel.text = string.Empty;
    }

    public void Reset()
    {
        InputMapper.Instance.LoadDefaults();
        InputMapper.Instance.SavePlayerSettings();
        Refresh();
    }

    public void Redraw()
    {
        // The prototype is activated so that clones start active, and it is hidden again at the
        // end so it never shows as a row; the destroy loop spares it.
        keybindProto.gameObject.SetActive(true);
        foreach (Transform child in controlList.transform)
        {
            if (child.gameObject != keybindProto.gameObject)
            {
                GameObject.Destroy(child.gameObject);
            }
        }
        foreach (var entry in InputMapper.Instance.defaultInputs)
        {
            var newEntry = GameObject.Instantiate(keybindProto, controlList, false);
            newEntry.InputEntry = InputMapper.GetMapping(entry.action);
            keybindRows.Add(newEntry);
        }
        keybindProto.gameObject.SetActive(false);
    }

    public void Refresh()
    {
        foreach (var entry in keybindRows)
        {
            entry.InputEntry = InputMapper.GetMapping(entry.InputEntry.action);
        }
    }

}
