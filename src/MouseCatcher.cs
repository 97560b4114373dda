/*
 * Input catcher registered with GameUIManager in Start; it reports catching the mouse while
 * MouseEnter has been called more recently than MouseExit.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class MouseCatcher : MonoBehaviour, IInputCatcher
{

    bool isMouseOver;

    public bool CatchesMouse => isMouseOver;

    void Start()
    {
        GameUIManager.RegisterInputCatcher(this);
    }

    public void MouseEnter()
    {
        isMouseOver = true;
    }

    public void MouseExit()
    {
        isMouseOver = false;
    }

}
