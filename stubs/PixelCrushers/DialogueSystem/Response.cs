// Stand-in for the Dialogue System's Response: a player entry offered in the response menu.
namespace PixelCrushers.DialogueSystem
{
    public class Response
    {
        public FormattedText formattedText;
        public DialogueEntry destinationEntry;

        internal Response(DialogueEntry destinationEntry)
        {
            this.destinationEntry = destinationEntry;
        }
    }
}
