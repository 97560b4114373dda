/*
 * Mission step that turns on attract mode for the named UI button, logs it, and advances on its
 * first update.
 */
using UnityEngine;

public class UIButtonAttract : MissionNode
{
    public NamedButton button;

    public override void UpdateNode()
    {
        base.UpdateNode();

        GameUIManager.GetNamedButton(button).AttractMode = true;

        Debug.Log("Set attract on " + GameUIManager.GetNamedButton(button));

        MoveNext();
    }
}
