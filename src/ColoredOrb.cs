/*
 * Gives a hot-and-cold hint through first-officer crew messages, naming a colour that depends on
 * how far the player is from a target. On each slow tick it picks the colour of the smallest
 * listed distance that still exceeds the current distance, or Black if none does. It speaks only
 * when the colour changes. It stays silent while any crew message is visible and for two game
 * seconds after its own last message. It never calls MoveNext itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColoredOrb : MissionNode
{
    [System.Serializable]
    public struct DistanceColor
    {
        public float distance;
        public string color;
    }

    public string targetId;
    public List<DistanceColor> distanceColors;
    public string colorMessage = "The orb is now glowing [x]";
    public string blackMessage = "The orb has stopped glowing altogether.";

    /// <summary>
    /// Runtime-only memory of the last colour spoken and the game time it was spoken; neither is
    /// serialized.
    /// </summary>
    [System.NonSerialized] string lastColor;
    [System.NonSerialized] float lastMessage;

    public override void SlowUpdate()
    {
        base.SlowUpdate();
        if (GameUIManager.IsCrewMessageVisible)
        {
            return;
        }
        SuperCoordinates target = GameWorld.GetPersistentSuperCoordinates(targetId);
        if (target == null)
        {
            return;
        }
        SuperCoordinates player = GameWorld.PlayerCoordinates;
        if (player == null)
        {
            return;
        }
        // Rate limit: if the last message was at game time 100, every tick before 102 returns
        // early.
        if (lastMessage > GameManager.GameTime - 2f)
        {
            return;
        }
        float soulDistance = SuperCoordinates.Distance(target, player);
        string color = "Black";
        float bestDistance = float.PositiveInfinity;
        // Example with entries 10 Red and 30 Blue: at distance 20 only Blue qualifies. At 5 both
        // qualify and the smaller 10 wins, giving Red. At 40 neither qualifies, so the colour is
        // Black.
        foreach (var distanceColor in distanceColors)
        {
            if (distanceColor.distance < bestDistance && distanceColor.distance > soulDistance)
            {
                bestDistance = distanceColor.distance;
                color = distanceColor.color;
            }
        }
        // Repeating the same colour stays silent. Because lastColor starts as null, the first
        // result is always announced, even Black.
        if (color == lastColor)
        {
            return;
        }
        string text;
        if (color == "Black")
        {
            text = blackMessage;
        }
        else
        {
            text = colorMessage.Replace("[x]", color);
        }
        CrewMessage message = new CrewMessage("First Officer", text, Crew.FIRST_OFFICER, 0);
        lastMessage = GameManager.GameTime;
        lastColor = color;
        GameUIManager.CrewMessage = null;
        GameUIManager.CrewMessage = message;
    }
}
