/*
 * Creates or rewrites the mission log entry with logId, then localizes it and fills in
 * placeholders in its text. An existing entry has its title, text, image, coordinates and attract
 * flag overwritten, and its time set to the current game time truncated to whole seconds. Its type
 * is set only when the entry is first created. With attract set, the node also posts a UI notice
 * and plays a sound.
 */
using UnityEngine;

public class MissionLogEntry : MissionNode
{
    public string logId;
    public string title;
    [TextArea(5, 10)]
    public string details;
    public string imagePath;
    public string persistentId;
    public bool attract;
    public LogItemType type = LogItemType.GENERAL;

    public override void UpdateNode()
    {
        base.UpdateNode();
        SuperCoordinates coordinates = null;
        if (!string.IsNullOrEmpty(persistentId))
        {
            coordinates = GameWorld.GetPersistentSuperCoordinates(persistentId);
        }
        string text = details;
        LogItem existingItem = LogManager.GetLogItem(logId);
        if (existingItem == null)
        {
            existingItem = LogManager.LogEvent(title, type, text, (int)GameManager.GameTime, imagePath, logId, attract, coordinates);
        }
        else
        {
            existingItem.gametime = (int)GameManager.GameTime;
            existingItem.title = title;
            existingItem.text = text;
            existingItem.imagePath = imagePath;
            existingItem.coordinates = coordinates;
            existingItem.attract = attract;
        }
        // Localization runs before the placeholders are replaced, so the localized text gets its
        // tokens filled in.
        Manager<LocalizationManager>.Instance.missionLocalization.LocalizeLogItem(existingItem, nodeId);
        existingItem.text = existingItem.text.Replace("[progress]", Mission.GetValue("progress").ToString());
        existingItem.text = existingItem.text.Replace("[shipName]", Manager<Player>.Instance.shipName);
        existingItem.text = existingItem.text.Replace("[playerName]", Manager<Player>.Instance.playerName);
        // Without coordinates, any [coord] token stays in the text as written.
        if (coordinates != null)
        {
            existingItem.text = existingItem.text.Replace("[coord]", coordinates.DisplayFormat);
        }

        if (attract)
        {
            GameUIManager.LogMessage("Mission log entry updated");
            SoundManager.PlayUI(UISound.DETECTION);
        }
        MoveNext();
    }
}
