/*
 * Asset holding one branch's list of tech nodes, with a color and icon.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Branch Name", menuName = "Tech Branch")]
public class TechBranch : ScriptableObject
{
    public List<TechNode> techNodes;
    public Color color;
    public Sprite icon;
}
