/*
 * Maps each game action to up to two keys and answers key queries through a singleton lookup.
 * Awake fills the lookup with copies of the inspector defaults, then overlays the entries from
 * OptionsManager.PlayerInputs, so saved bindings win per action and defaults cover the rest.
 * Rebinding edits entries in place, and SavePlayerSettings hands the current entries back to
 * OptionsManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Sirenix.OdinInspector;

public class InputMapper : Manager<InputMapper>
{
    [ListDrawerSettings(NumberOfItemsPerPage = 30)]
    public List<InputEntry> defaultInputs;

    /// <summary>
    /// Holds one entry per action; when loading meets duplicates, the later entry replaces the
    /// earlier.
    /// </summary>
    private Dictionary<InputAction, InputEntry> inputLookUp = new Dictionary<InputAction, InputEntry>();

    /// <summary>
    /// True while either bound key is held; an action with no entry reads as not pressed.
    /// GetKeyDown works the same way for the press frame.
    /// </summary>
    public static bool GetKey(InputAction action)
    {
        if (Instance.inputLookUp.ContainsKey(action))
        {
            var entry = Instance.inputLookUp[action];

            if (Input.GetKey(entry.key1)) return true;
            if (Input.GetKey(entry.key2)) return true;
        }

        return false;
    }

    public static bool GetKeyDown(InputAction action)
    {
        if (Instance.inputLookUp.ContainsKey(action))
        {
            var entry = Instance.inputLookUp[action];

            if (Input.GetKeyDown(entry.key1)) return true;
            if (Input.GetKeyDown(entry.key2)) return true;
        }

        return false;
    }

    /// <summary>
    /// First clears keyCode from both slots of every action, so afterwards the key is bound only
    /// where it is written here. It then goes to key2 when pos is 1 and to key1 for any other pos.
    /// Example: if another action held this key in key1, that slot becomes KeyCode.None.
    /// </summary>
    public static void Rebind(InputAction action, KeyCode keyCode, int pos = 0)
    {
        if (!Instance.inputLookUp.ContainsKey(action))
        {
            Debug.LogError("No binding entry for " + action.ToString());
            return;
        }

        foreach(var entry in Instance.inputLookUp)
        {
            if (entry.Value.key1 == keyCode) entry.Value.key1 = KeyCode.None;
            if (entry.Value.key2 == keyCode) entry.Value.key2 = KeyCode.None;
        }

        if (Instance.inputLookUp.ContainsKey(action))
        {
            if (pos == 1)
                Instance.inputLookUp[action].key2 = keyCode;
            else
                Instance.inputLookUp[action].key1 = keyCode;
        }
    }

    public static InputEntry GetMapping(InputAction action)
    {
        if (Instance.inputLookUp.ContainsKey(action))
        {
            return Instance.inputLookUp[action];
        }

        return null;
    }

    /// <summary>
    /// Readable names for a few keys, empty text for None, and the enum name for all others.
    /// </summary>
    public static string KeyName(KeyCode keyCode)
    {
        switch(keyCode)
        {
            case KeyCode.None: return string.Empty;
            case KeyCode.LeftArrow: return "Left Arrow";
            case KeyCode.RightArrow: return "Right Arrow";
            case KeyCode.UpArrow: return "Up Arrow";
            case KeyCode.DownArrow: return "Down Arrow";
            case KeyCode.LeftControl: return "Left Control";
            case KeyCode.RightControl: return "Right Control";
            case KeyCode.LeftAlt: return "Left Alt";
            case KeyCode.RightAlt: return "Right Alt";
            case KeyCode.KeypadPlus: return "Keypad Plus";
            case KeyCode.KeypadMinus: return "Keypad Minus";
            case KeyCode.Mouse0: return "Left Mouse";
            case KeyCode.Mouse1: return "Right Mouse";
            case KeyCode.Mouse2: return "Center Mouse";
            default: return keyCode.ToString();
        }
    }

    /// <summary>
    /// On mouse and keyboard, returns the name of the first non-empty slot; on other devices only
    /// INTERACT has a label. Any other case, including both slots empty, gets the unmapped text.
    /// </summary>
    public static string ActionKeyDescription(InputAction action)
    {
        var entry = GetMapping(action);
        if (entry == null) return "UNKNOWN ACTION";

        if (InputController.InputType == InputController.InputDevice.MouseKeyboard)
        {
            if (entry.key1 != KeyCode.None) return KeyName(entry.key1);
            if (entry.key2 != KeyCode.None) return KeyName(entry.key2);
        }
        else
        {
            if (action == InputAction.INTERACT)
            {
                return "Gamepad A";
            }
        }

        return "[Unmapped action]";
    }

    private void Awake()
    {
        LoadDefaults();
        LoadPlayerSettings();
    }

    public void SavePlayerSettings()
    {
        // The new list holds the same entry objects, so later rebinds also change what it refers
        // to.
        OptionsManager.PlayerInputs = new List<InputEntry>(inputLookUp.Values);
    }

    public void LoadPlayerSettings()
    {
        var playerInputs = OptionsManager.PlayerInputs;

        foreach (var entry in playerInputs)
        {
            // Saved entries replace defaults by action; actions absent from the saved list keep
            // their default copies.
            inputLookUp[entry.action] = entry;
        }
    }

    public void LoadDefaults()
    {
        inputLookUp.Clear();

        foreach (var entry in defaultInputs)
        {
            // Copies each default so rebinding never edits the inspector list.
            inputLookUp[entry.action] = new InputEntry(entry);
        }
    }
}

/// <summary>
/// One action's binding: two key slots plus display text. The copy constructor duplicates all five
/// fields.
/// </summary>
[System.Serializable]
public class InputEntry
{
    public InputAction action;
    public string description;
    public string comment;
    public KeyCode key1;
    public KeyCode key2;

    public InputEntry()
    {
    }

    public InputEntry (InputEntry original)
    {
        this.action = original.action;
        this.description = original.description;
        this.comment = original.comment;
        this.key1 = original.key1;
        this.key2 = original.key2;
    }
}
