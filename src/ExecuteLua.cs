/*
 * Runs the luaCode text through the dialogue system's Lua interpreter, then advances.
 */
using UnityEngine;

public class ExecuteLua : MissionNode
{
    [TextArea(5, 20)] public string luaCode;

    public override void UpdateNode()
    {
        base.UpdateNode();
        PixelCrushers.DialogueSystem.Lua.Run(luaCode);
        MoveNext();
    }
}
