/*
 * Implements AbstractUIAlertControls with members that do nothing: IsVisible always returns false,
 * and SetActive and SetMessage return at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using PixelCrushers.DialogueSystem;

[System.Serializable]
public class AlertControls : AbstractUIAlertControls
{
    public override bool IsVisible
    {
        get
        {
            return false;
        }
    }

    public override void SetActive(bool value)
    {
        return;
    }

    public override void SetMessage(string message, float duration)
    {
        return;
    }
}
