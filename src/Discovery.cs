/*
 * Editor-created asset holding a discovery's text, the lore it reveals and its base research
 * points.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Discovery", menuName = "Discovery")]
public class Discovery : ScriptableObject {

    public string discoveryName;

    [TextArea(2, 6)]
    public string description;

    public Lore lore;
    public int researchPoints;
}
