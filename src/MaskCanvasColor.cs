/*
 * Sets the meta manager's mask canvas to color over transitionTime, and advances immediately
 * without waiting for the transition.
 */
using UnityEngine;

public class MaskCanvasColor : MissionNode
{
    public Color color = Color.clear;
    public float transitionTime = 1;

    public override void UpdateNode()
    {
        base.UpdateNode();
        Manager<MetaManager>.Instance.maskCanvas.SetColor(color, transitionTime);
        MoveNext();
    }
}
