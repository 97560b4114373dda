/*
 * Mission step that looks up a named UI button, sets whether its underlying Button is
 * interactable, and advances on its first update.
 */
using UnityEngine;

public class SetUIButtonEnable : MissionNode
{
    public NamedButton buttonName;
    public bool interactable;

    public override void UpdateNode()
    {
        base.UpdateNode();

        UIButton button = GameUIManager.GetNamedButton(buttonName);
        button.Button.interactable = interactable;
        MoveNext();
    }
}
