using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Localization source for texts the code looks up by key, such as the difficulty names and the
/// general menu texts. The symbol of a key is sourceId + "." + key, e.g. "DIFFICULTY.DIFFICULTY_2".
/// </summary>
public class KeyValueLocalizationSource : LocalizationSource
{
    public List<KeyValue> symbols = new List<KeyValue>();

    public override Dictionary<string, string> GetSymbolTextPairs()
    {
        var map = new Dictionary<string, string>();
        foreach (KeyValue kv in symbols)
        {
            map[sourceId + "." + kv.key] = kv.defaultValue;
        }
        return map;
    }

    /// <summary>
    /// The text for the key in the current language; without a translation, the key's default
    /// value, and without that, the key itself.
    /// </summary>
    public string Translate(string key)
    {
        string text = LocalizationManager.GetLocalizedText(sourceId + "." + key, true);
        if (text != null)
        {
            return text;
        }

        KeyValue kv = symbols.Find(item => item.key == key);
        if (kv != null && kv.defaultValue != null)
        {
            return kv.defaultValue;
        }
        return key;
    }
}
