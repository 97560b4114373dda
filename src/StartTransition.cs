/*
 * Mission step that starts a game transition on entry. With awaitComplete it advances once
 * GameManager.Transition is null; otherwise it advances on its first update.
 */
using UnityEngine;

public class StartTransition : MissionNode
{
    public GameTransition transition;
    public bool awaitComplete;

    public override void OnEnter()
    {
        base.OnEnter();

        GameManager.StartTransition(transition);
    }

    public override void UpdateNode()
    {
        base.UpdateNode();

        if (awaitComplete)
        {
            if (GameManager.Transition == null)
            {
                MoveNext();
            }
        }
        else
        {
            MoveNext();
        }
    }
}
