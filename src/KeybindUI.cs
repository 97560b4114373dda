/*
 * One row of the controls list. Assigning InputEntry shows the entry's texts, links both key
 * buttons back to this row and labels them with InputMapper's names for the entry's two keys.
 */
using TMPro;
using UnityEngine;

public class KeybindUI : MonoBehaviour
{
    public TextMeshProUGUI description;
    public TextMeshProUGUI comment;
    public KeybindButton key1;
    public KeybindButton key2;

    InputEntry _inputEntry;

    public InputEntry InputEntry 
    { 
        get => _inputEntry;
        // Setting it again with a fresh mapping is how ControlsPanel refreshes the labels.
        set
        {
            _inputEntry = value;
            description.text = _inputEntry.description;
            comment.text = _inputEntry.comment;
            key1.keybindUI = this;
            key2.keybindUI = this;
            key1.UIButton.buttonLabel.text = InputMapper.KeyName(_inputEntry.key1);
            key2.UIButton.buttonLabel.text = InputMapper.KeyName(_inputEntry.key2);
        }
    }

}
