// Stand-in for Unity's UnityEngine.UI.Text (legacy text widget): keeps its text; the host prints it.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = string.Empty;

        public bool supportRichText { get; set; } = true;
    }
}
