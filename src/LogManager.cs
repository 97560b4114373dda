/*
 * Keeps log entries in a dictionary keyed by id and offers static helpers that build station
 * notices, player notes, crew-message entries and general events. Every helper fills a LogItem and
 * routes it through LogEvent(LogItem), which rejects items without an id, stores or replaces by
 * id, appends to itemsDebug and passes the item to GameEventManager; RemoveLogItem undoes all
 * three steps. LogItems hands out a sorted copy for display, and GetSaveData and LoadFromData
 * persist the dictionary's values.
 */
using System.Collections.Generic;
using UnityEngine;

public class LogManager : Manager<LogManager>, ISaveable<List<LogItem>> {
    private Dictionary<string, LogItem> _logItems = new Dictionary<string, LogItem>();
    public List<LogItem> itemsDebug;

    /// <summary>
    /// Returns a new sorted list on each read. Non-attract items come first and attract items last,
    /// each group in ascending gametime. For example, [attract t=5, t=9, t=2] becomes [t=2, t=9,
    /// attract t=5].
    /// </summary>
    public static List<LogItem> LogItems {
        get {
            List<LogItem> items = new List<LogItem>(Instance._logItems.Values);
            items.Sort((item1, item2) => {
                if (item1.attract == item2.attract) {
                    return item1.gametime - item2.gametime;
                } else if (item1.attract) {
                    return 1;
                } else {
                    return -1;
                }
            });
            return items;
        }
    }

    public static LogItem GetLogItem(string id) {
        // Dictionary lookups throw on a null key, so null is answered directly; an unknown id also
        // yields null through TryGetValue.
        if (id == null) {
            return null;
        }

        LogItem item = null;
        Instance._logItems.TryGetValue(id, out item);
        return item;
    } 

    public static void AddStationNews(string news) {
        LogItem logItem = new LogItem();
        logItem.logType = LogItemType.STATION_NOTICE;
        logItem.text = LocalizationManager.Parse(news);
        logItem.gametime = (int)GameManager.GameTime;
        // The random suffix gives two notices posted in the same whole second different ids, so
        // the second one does not overwrite the first.
        logItem.id = "STATION_NOTICE_"+logItem.gametime+"_"+Random.Range(0, int.MaxValue);
        LogEvent(logItem);
    }

    public static LogItem AddPlayerNote(string text, SuperCoordinates coordinates) {
        LogItem logItem = new LogItem();
        logItem.title = Player.Instance.playerName+"'s Note";
        logItem.logType = LogItemType.PLAYER_NOTE;
        logItem.text = text;
        logItem.gametime = (int)GameManager.GameTime;
        // The id holds only the whole-second game time, so a second note made in the same second
        // replaces the first in the dictionary.
        logItem.id = "PLAYER_NOTE_"+logItem.gametime;
        logItem.coordinates = coordinates;
        LogEvent(logItem);
        return logItem;
    }

    public static LogItem LogEvent(string title, LogItemType type, string details, int gametime, string imagePath, string id = null, bool attract = false, SuperCoordinates coord = null) {
        LogItem logItem = new LogItem();
        logItem.title = title;
        logItem.logType = type;
        logItem.text = LocalizationManager.Parse(details);
        logItem.gametime = gametime;
        logItem.imagePath = imagePath;
        logItem.coordinates = coord;
        
        if (id != null) {
            logItem.id = id;
        } else {
            // With no explicit id, title plus game time becomes the key, so the same title logged
            // twice in one second keeps only the later item.
            logItem.id = title+" "+gametime;
        }
        logItem.attract = attract;
        LogEvent(logItem);
        return logItem;
    }

    public static void LogEvent(LogItem logItem) {
        if (string.IsNullOrEmpty(logItem.id)) {
            Debug.LogWarning("LogItem must have an id");
            return;
        }

        // The indexer both adds new items and replaces any existing item that has the same id.
        Instance._logItems[logItem.id] = logItem;
        Instance.itemsDebug.Add(logItem);
        GameEventManager.LogItem(logItem);
    }

    public static void RemoveLogItem(string logId) {
        if (Instance._logItems.ContainsKey(logId)) {
            Debug.Log("Removing "+logId);
            Instance.itemsDebug.Remove(Instance._logItems[logId]);
            Instance._logItems.Remove(logId);
            GameEventManager.LogItemDeleted(logId);
        } else {
            Debug.LogWarning("No log item with id: '"+logId+"'");
        }
    }

    public static void LogCrewMessage(CrewMessage message) {
        LogItem logItem = new LogItem();
        CrewInfo info = GameUIManager.GetCrewInfo(message.crewMember);

        // Long texts are cut at the first space at or after index 30. For example, a 45-character
        // text whose first space after index 30 is at 34 gives "Notification: " plus its first 34
        // characters and "...". With no such space, the full text is used.
        int titleCap = 30; 
        if (message.text != null && message.text.Length > titleCap) {
            int spaceIndex = message.text.IndexOf(" ", titleCap); 
            if (spaceIndex > 0) {
                logItem.title = "Notification: "+message.text.Substring(0, spaceIndex);
                if (spaceIndex < message.text.Length) {
                    logItem.title += "...";
                }
            } else {
                logItem.title = "Notification: "+message.text;
            }
        } else {
            logItem.title = "Notification: "+message.text;
        }
        logItem.logType = LogItemType.CREW_MESSAGE;
        logItem.text = message.text;
        logItem.gametime = (int)GameManager.GameTime;
        logItem.imagePath = info.portraitPath;
        logItem.id = logItem.title+" "+logItem.gametime;

        LogEvent(logItem);
    }


    public List<LogItem> GetSaveData() {
        return new List<LogItem>(_logItems.Values);
    }

    public void LoadFromData(List<LogItem> data) {
        // Replaces the dictionary contents with no GameEventManager calls; if two saved items
        // share an id, the later one wins.
        _logItems.Clear();
        foreach (LogItem item in data) {
            _logItems[item.id] = item;
        }
    }
}
