/*
 * Shows its help text in the shared controller help display when opening completes, and clears it
 * on close if it is still current. After the text has been current for two unscaled seconds in
 * total, later opens skip it.
 */
using UnityEngine;

public class ControllerHelpPanel : MonoBehaviour
{
    [TextArea(3, 6)]
    public string helpText;

    private float timer;

    private void Update()
    {
        if (timer < 2f && Manager<MetaUIManager>.Instance.controllerHelp.CurrentHelp() == helpText)
        {
            timer += Time.unscaledDeltaTime;
        }
    }

    public void CloseComplete()
    {
        if (Manager<MetaUIManager>.Instance.controllerHelp.CurrentHelp() == helpText)
        {
            Manager<MetaUIManager>.Instance.controllerHelp.ClearHelp();
        }
    }

    public void OpenComplete()
    {
        if (timer < 2f)
        {
            Manager<MetaUIManager>.Instance.controllerHelp.SetHelp(helpText);
        }
    }
}
