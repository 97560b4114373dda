/*
 * Serializable save snapshot of one MissionGraph: asset name, state, flags, current node ids and
 * nonzero values.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MissionGraphData {
    public string id;
    public MissionGraph.State state;
    public List<string> missionFlags;
    public List<int> currentNodes;
    public List<NamedInt> missionValues;
}
