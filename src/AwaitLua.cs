using System;
using PixelCrushers.DialogueSystem;
using UnityEngine;

/// <summary>
/// This node can pause a mission until other Lua logic has fired.
/// </summary>
public class AwaitLua : MissionNode
{
    [TextArea(6, 10)] public string lua;
    public float checkPeriod;

    private float timer = 0f;

    /// <summary>
    /// Evaluates the Lua every checkPeriod real seconds; a zero period evaluates every update.
    /// </summary>
    public override void UpdateNode()
    {
        base.UpdateNode();
        timer += UnityEngine.Time.unscaledDeltaTime;
        if (timer >= checkPeriod)
        {
            timer = 0f;
            // A script error is only logged, and the check repeats next period.
            try
            {
                if (Lua.IsTrue(lua))
                {
                    MoveNext();
                }
            }
            catch (Exception exception)
            {
                // Don't freak out the players, just log.
                Debug.LogWarning("Exception while evaluating Lua: " + exception);
            }
        }
    }
}
