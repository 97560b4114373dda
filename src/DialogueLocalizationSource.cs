using System.Collections.Generic;
using PixelCrushers.DialogueSystem;

/// <summary>
/// Localization source for a dialogue database: every line and response of every conversation.
/// A symbol is built from the conversation title, the first words of the default text, the entry
/// id and the kind ("DIALOGUE" for lines, "MENU" for response menu texts), e.g.
/// "CONVERSATIONS.ALPHA_DELIVERY.FINALLY_GOT_1_DIALOGUE", so it does not depend on the language
/// shown.
/// </summary>
public class DialogueLocalizationSource : LocalizationSource
{
    /// <summary>
    /// How many words of the text go into a symbol.
    /// </summary>
    const int SYMBOL_WORDS = 2;

    public DialogueDatabase database;

    public override Dictionary<string, string> GetSymbolTextPairs()
    {
        var map = new Dictionary<string, string>();
        foreach (Conversation conversation in database.conversations)
        {
            foreach (DialogueEntry entry in conversation.dialogueEntries)
            {
                if (!string.IsNullOrEmpty(entry.DefaultDialogueText))
                {
                    map[Symbol(conversation.Title, entry.DefaultDialogueText, entry.id, "DIALOGUE")] = entry.DefaultDialogueText;
                }
                if (!string.IsNullOrEmpty(entry.MenuText))
                {
                    map[Symbol(conversation.Title, entry.MenuText, entry.id, "MENU")] = entry.MenuText;
                }
            }
        }
        return map;
    }

    /// <summary>
    /// The symbol of one text of a conversation entry; kind is "DIALOGUE" or "MENU".
    /// </summary>
    public string Symbol(string conversationTitle, string text, int entryId, string kind)
    {
        string[] words = LocalizationManager.SanitizeSymbol(text ?? string.Empty)
            .Split(new[] { '_' }, System.StringSplitOptions.RemoveEmptyEntries);
        int count = System.Math.Min(SYMBOL_WORDS, words.Length);
        string start = string.Join("_", words, 0, count);
        return string.Format("{0}.{1}.{2}_{3}_{4}", sourceId, LocalizationManager.SanitizeSymbol(conversationTitle ?? string.Empty), start, entryId, kind);
    }
}
