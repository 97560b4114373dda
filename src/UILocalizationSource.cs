using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// LocalizationSource that adds text mesh localizers to the LocalizationTable, 
/// and updates the localized text when the locale changes
/// </summary>
public class UILocalizationSource : LocalizationSource {

    [System.NonSerialized]
    private Dictionary<string, string> pairs;

    public TextMeshLocalizer[] textMeshLocalizers;

    /// <summary>
    /// Builds the symbol map from the child localizers, refreshing the cached array that
    /// LocaleChanged and Start use.
    /// </summary>
    public override Dictionary<string, string> GetSymbolTextPairs()
    {
        if (pairs == null)
        {
            pairs = new Dictionary<string, string>();
        }
        // Emptied each time, so a second call doesn't take its own earlier entries for duplicates.
        pairs.Clear();

        textMeshLocalizers = GetComponentsInChildren<TextMeshLocalizer>(includeInactive: true);
        foreach (var textmesh in textMeshLocalizers)
        {
            string id = textmesh.localizeId;
            // Unnamed localizers fall back to the object name, with a suffix added to tell
            // duplicates apart.
            if (string.IsNullOrEmpty(id))
            {
                id = textmesh.name;

                int guard = 1;
                while (pairs.ContainsKey(sourceId + "." + id))
                {
                    id += "i";
                    guard++;
                }
            }

            id = sourceId + "." + id;

            // The current on-screen text is taken as the source text.
            pairs[id] = textmesh.TextMesh.text;
        }

        return pairs;
    }

    /// <summary>
    /// Symbols fall back to the object name, as GetSymbolTextPairs registers an unnamed localizer;
    /// the suffix it gives a duplicate is not known here.
    /// </summary>
    public override void LocaleChanged(Locale locale)
    {
        base.LocaleChanged(locale);

        foreach (var textmesh in textMeshLocalizers)
        {
            if (textmesh == null)
            {
                Debug.LogWarning("Null entry in textmeshlocalizers, skipping");
                continue;
            }

            string symbol = string.Format("{0}.{1}", sourceId, string.IsNullOrEmpty(textmesh.localizeId) ? textmesh.name : textmesh.localizeId);
            string translated = LocalizationManager.GetLocalizedText(symbol);
            textmesh.SetTranslated(translated);
            textmesh.SetFont(locale.font);

            textmesh.Suggestion.symbol = symbol;
        }
    }

    /// <summary>
    /// Start applies the current translation to the children at once, covering a locale loaded
    /// before this source registered.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        Locale locale = LocalizationManager.GetLocale();

        foreach (var textmesh in textMeshLocalizers)
        {
            if (textmesh == null)
            {
                Debug.LogWarning("Null entry in textmeshlocalizers, skipping");
                continue;
            }

            string id = string.Format("{0}.{1}", sourceId, string.IsNullOrEmpty(textmesh.localizeId) ? textmesh.name : textmesh.localizeId);
            string translation = LocalizationManager.GetLocalizedText(id);

            textmesh.SetTranslated(translation);
            // GetLocale returns null when the locales list is empty; the editor font stays then.
            textmesh.SetFont(locale == null ? null : locale.font);

            textmesh.Suggestion.symbol = id;
        }
    }
}
