// Stand-in for the Dialogue System's FormattedText: text with its [var=name] and [lua(code)] tags replaced.
using System.Text.RegularExpressions;

namespace PixelCrushers.DialogueSystem
{
    public class FormattedText
    {
        public string text;

        internal FormattedText(string text)
        {
            this.text = text;
        }

        static readonly Regex VarTag = new Regex(@"\[var=([^\]]+)\]");
        static readonly Regex LuaTag = new Regex(@"\[lua\((.*?)\)\]");

        /// <summary>[lua(code)] becomes the value of the code, then [var=name] Variable[name]; nil gives "".</summary>
        internal static FormattedText Parse(string rawText)
        {
            string text = rawText ?? string.Empty;
            text = LuaTag.Replace(text, m => Lua.Run("return " + m.Groups[1].Value).AsText);
            text = VarTag.Replace(text, m => DialogueLua.GetVariable(m.Groups[1].Value).AsText);
            return new FormattedText(text);
        }
    }
}
