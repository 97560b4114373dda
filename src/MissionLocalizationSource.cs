/*
 * Turns mission text into localization entries and applies translations back at runtime.
 * GetSymbolTextPairs walks every node of every mission in AssetManager.AllMissions and emits
 * source text for crew messages, log entries and station notices, keyed by sourceId plus a
 * per-node symbol and a suffix. LocalizedMessage, LocalizeLogItem and LocalizeStationNotice
 * rebuild the same key formats to look up translations, so both sides must keep their formats in
 * step. When two nodes produce the same key, the first text is kept and a warning is logged.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionLocalizationSource : LocalizationSource {

    public override Dictionary<string, string> GetSymbolTextPairs ()
    {
        Dictionary<string, string> keys = new Dictionary<string, string>();

        foreach (var mission in AssetManager.AllMissions) {
            foreach (var n in mission.nodes) {

                // Crew message keys are built from the message's own symbol. For example, sourceId
                // "MISSIONS" with symbol "INTRO" gives "MISSIONS.INTRO_TITLE",
                // "MISSIONS.INTRO_TEXT" and "MISSIONS.INTRO_EXTRA", each only when that text is
                // non-empty.
                if (n is CrewMessageNode) {
                    var cm = (n as CrewMessageNode).message;

                    // Keys need a symbol, so messages without one add no entries.
                    if (string.IsNullOrEmpty(cm.localizationSymbol)) {
                        Debug.Log("Crew message in "+mission+" didn't define a localization symbol, skipping");
                        continue;
                    }

                    if (!string.IsNullOrEmpty(cm.title)) {
                        string symbol = string.Format("{0}.{1}_TITLE", sourceId, cm.localizationSymbol);
                        if (keys.ContainsKey(symbol)) {
                            Debug.LogWarning("Duplicate key: "+symbol);
                        } else {
                            keys[symbol] = cm.title;
                        }
                    }

                    if (!string.IsNullOrEmpty(cm.text)) {
                        string symbol = string.Format("{0}.{1}_TEXT", sourceId, cm.localizationSymbol);
                        if (keys.ContainsKey(symbol)) {
                            Debug.LogWarning("Duplicate key: "+symbol);
                        } else {
                            keys[symbol] = cm.text;
                        }
                    }

                    if (!string.IsNullOrEmpty(cm.extra)) {
                        string symbol = string.Format("{0}.{1}_EXTRA", sourceId, cm.localizationSymbol);
                        if (keys.ContainsKey(symbol)) {
                            Debug.LogWarning("Duplicate key: "+symbol);
                        } else {
                            keys[symbol] = cm.extra;
                        }
                    }
                }

                // Log entry keys combine logId and nodeId. For example, logId "ARRIVAL" on node 7
                // gives "MISSIONS.ARRIVAL_7_TITLE". LocalizeLogItem finds these only if the
                // LogItem's id equals this logId.
                if (n is MissionLogEntry) {
                    MissionLogEntry logEntry = n as MissionLogEntry;

                    if (!string.IsNullOrEmpty(logEntry.title)) {
                        string symbol = string.Format("{0}.{1}_{2}_TITLE", sourceId, logEntry.logId, logEntry.nodeId);
                        if (keys.ContainsKey(symbol)) {
                            Debug.LogWarning("Duplicate key: "+symbol);
                        } else {
                            keys[symbol] = logEntry.title;
                        }
                    }

                    if (!string.IsNullOrEmpty(logEntry.details)) {
                        string symbol = string.Format("{0}.{1}_{2}_TEXT", sourceId, logEntry.logId, logEntry.nodeId);
                        if (keys.ContainsKey(symbol)) {
                            Debug.LogWarning("Duplicate key: "+symbol);
                        } else {
                            keys[symbol] = logEntry.details;
                        }
                    }
                }

                // Notice keys use the mission asset name and node id. Unlike the other kinds, an
                // empty notice still gets an entry.
                if (n is StationNotice) {
                    StationNotice sn = (StationNotice)n;

                    string symbol = string.Format("{0}.{1}_NOTICE_{2}", sourceId, mission.name, sn.nodeId);
                    if (keys.ContainsKey(symbol)) {
                        Debug.LogWarning("Duplicate key: "+symbol);
                    } else {
                        keys[symbol] = sn.notice;
                    }
                }

            }
        }

        return keys;
    }

    public CrewMessage LocalizedMessage(CrewMessage original) {
        // Builds a separate message so the mission's own CrewMessage keeps its source text.
        CrewMessage localized = new CrewMessage(original.title, 
            original.text, 
            original.crewMember, 
            original.duration, 
            original.continueAction,
            original.extra,
            null);

        string key = string.Format("{0}.{1}_TITLE", sourceId, original.localizationSymbol);
        string translation = LocalizationManager.GetLocalizedText(key, true);
        // Each field is replaced only when a translation comes back non-null; otherwise the copied
        // source text stays.
        if (translation != null) {
            localized.title = translation;
        }

        // The stored symbol is prefixed with sourceId, for example "MISSIONS.INTRO".
        localized.localizationSymbol = string.Format("{0}.{1}", sourceId, original.localizationSymbol);
        key = string.Format("{0}.{1}_TEXT", sourceId, original.localizationSymbol);
        translation = LocalizationManager.GetLocalizedText(key, true);
        if (translation != null) {
            localized.text = translation;
        }

        key = string.Format("{0}.{1}_EXTRA", sourceId, original.localizationSymbol);
        translation = LocalizationManager.GetLocalizedText(key, true);
        if (translation != null) {
            localized.extra = translation;
        }

        // Display time grows with the final text length: 8 plus 0.11 per character, so 100
        // characters gives 19. It overrides the original duration.
        localized.duration = 8+(localized.text.Length*0.11f);
        return localized;
    }

    /// <summary>
    /// Changes the item in place. Title and text are replaced only by non-empty translations, and
    /// each key is looked up twice.
    /// </summary>
    public void LocalizeLogItem(LogItem item, int nodeId) {
        string titleKey = string.Format("{0}.{1}_{2}_TITLE", sourceId, item.id, nodeId);
        string textKey = string.Format("{0}.{1}_{2}_TEXT", sourceId, item.id, nodeId);

        if (!string.IsNullOrEmpty(LocalizationManager.GetLocalizedText(titleKey, true))) {
            item.title = LocalizationManager.GetLocalizedText(titleKey, true);
        }

        if (!string.IsNullOrEmpty(LocalizationManager.GetLocalizedText(textKey, true))) {
            item.text = LocalizationManager.GetLocalizedText(textKey, true);
        }
    }

    public string LocalizeStationNotice(MissionGraph mission, int nodeId) {
        string key = string.Format("{0}.{1}_NOTICE_{2}", sourceId, mission.name, nodeId);
        // The lookup result is returned as is, so callers receive whatever GetLocalizedText gives
        // for a missing key.
        return LocalizationManager.GetLocalizedText(key, true);
    }
}
