/*
 * Serializable localization data. It holds a selectable language with its display name, icon, code
 * and font, and a symbol-to-text entry as stored in the per-language JSON files. It also defines
 * an abstract component base that supplies its symbols and registers itself with
 * LocalizationManager in Start.
 */
using TMPro;
using UnityEngine;

[System.Serializable]
public class Locale
{
    public string displayName;
    public Sprite icon;
    public string code;
    public TMP_FontAsset font;
    public bool experimental = true;
}

[System.Serializable]
public class LocalizationEntry
{
    public string symbol;
    public string text;
    public string originalHash;

    public LocalizationEntry()
    {
    }

    public LocalizationEntry(string symbol, string text)
    {
        this.symbol = symbol;
        this.text = text;
    }
}


/// <summary>
/// Base class for components that supply localizable text symbols.
/// </summary>
public abstract class LocalizationSource : MonoBehaviour
{
    public string sourceId;

    public abstract System.Collections.Generic.Dictionary<string, string> GetSymbolTextPairs();

    public virtual void LocaleChanged(Locale locale)
    {
    }

    protected virtual void Start()
    {
        LocalizationManager.RegisterLocalizationSource(this);
    }
}
