using System;

/// <summary>
/// A localization symbol and its default (English) text, for sources whose symbols are made in
/// code (KeyValueLocalizationSource).
/// </summary>
[Serializable]
public class KeyValue
{
    public string key;
    public string defaultValue;
}
