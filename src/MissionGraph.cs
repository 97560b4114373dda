/*
 * Runs a mission as an XNode graph of MissionNodes. Activate registers the mission with
 * MissionManager, marks it ACTIVE and enters each root node. UpdateMission, called every frame,
 * updates the current nodes, then follows the output port of each node that reported NodeExited
 * into the next node; when no nodes remain current, the mission completes. Flags and named
 * integers are per-run state cleared by Activate and Reset. GetSaveData and LoadFromData persist
 * state, flags, values and current nodes, which are identified by nodeId.
 */
using System.Collections.Generic;
using UnityEngine;
using XNode;

[CreateAssetMenu(fileName = "Mission", menuName = "Missions/Default Mission")]
public class MissionGraph : NodeGraph, ISaveable<MissionGraphData> 
{
    public enum State
    {
        UNSTARTED = 0,
        ACTIVE = 1,
        COMPLETE = 3
    }

    #region Mission State
    /// <summary>
    /// Runtime fields are kept out of the asset's serialization and are persisted through
    /// GetSaveData and LoadFromData instead.
    /// </summary>
    [System.NonSerialized]
    State _state = State.UNSTARTED;

    [System.NonSerialized]
    public HashSet<string> missionFlags = new HashSet<string>();
    [System.NonSerialized]
    public Dictionary<string, int> missionValues = new Dictionary<string, int>();

    [System.NonSerialized]
    public List<MissionNode> currentNodes = new List<MissionNode>();
    /// <summary>
    /// Nodes that reported exit since the last UpdateMission; they are applied and cleared there.
    /// </summary>
    [System.NonSerialized]
    List<MissionNode> exitedNodes = new List<MissionNode>();

    [System.NonSerialized]
    CrewMessage lastCrewMessage;

    [System.NonSerialized]
    float _missionTime = 0;

    #endregion

    /// <summary>
    /// Scans every node for the highest nodeId, so an empty graph gives 1 and ids 1, 2 and 5 give
    /// 6. Each node is cast to MissionNode, so every node in the graph must be one.
    /// </summary>
    public int NextId {
        get {
            int max = 0;
            foreach (var n in nodes) {
                MissionNode node = (MissionNode)n;
                if (node.nodeId > max) {
                    max = node.nodeId;
                }
            }
            return max+1;
        }
    }

    public State CurrentState { get { return _state; } }

    /// <summary>
    /// Kept in missionValues under "progress", so Activate resets it and it is saved only while
    /// nonzero.
    /// </summary>
    public int Progress {
        get {
            return GetValue("progress");
        }

        set {
            SetValue("progress", value);
        }
    }

    /// <summary>
    /// Recomputed on each read: a root is any node whose "previous" input has no connection, and
    /// the port's node is that node itself.
    /// </summary>
    public List<MissionNode> RootNodes {
        get {
            List<MissionNode> roots = new List<MissionNode>();
            foreach (var n in nodes) {
                NodePort input = n.GetInputPort("previous");
                if (!input.IsConnected) {
                    MissionNode node = input.node as MissionNode;
                    roots.Add(node);
                }
            }
            return roots;
        }
    }

    public float MissionTime { get { return _missionTime; } }

    public CrewMessage LastCrewMessage { get { return lastCrewMessage; } set { lastCrewMessage = value; } }

    public override Node AddNode(System.Type type) 
    {
        // A new node's id comes from NextId, so ids stay unique within the graph.
        MissionNode node = base.AddNode(type) as MissionNode;
        node.nodeId = NextId;
        return node;
    }

    public override Node CopyNode(Node original) 
    {
        // The copy gets a fresh id instead of sharing one with its source.
        MissionNode node = base.CopyNode(original) as MissionNode;
        node.nodeId = this.NextId;
        return node;
    }

    public void NodeExited(MissionNode node)
    {

        // A second exit report for the same node before the next update is dropped with a warning.
        if (exitedNodes.Contains(node)) {
            Debug.LogWarning("Exited nodes already contains "+ node);
            return;
        }

        if (MissionManager.Instance.debugMissions) {
            Debug.Log("Exiting "+node+" on "+ this);
            GameUIManager.LogMessage("Mission Debug: Exiting "+node+" on "+ this);
        }

        // Exits are only queued here; UpdateMission applies them after its loop over currentNodes,
        // because changing that list during the foreach would throw.
        exitedNodes.Add(node);
    }

    private void AddCurrent(MissionNode node) {
        currentNodes.Add(node);
        // OnEnter runs as soon as a node becomes current, including when LoadFromData restores
        // nodes.
        node.OnEnter();
    }

    public virtual void Activate() 
    { 
        // Only an UNSTARTED mission can start; Reset puts a mission back into that state.
        if (_state != State.UNSTARTED) {
            Debug.LogWarning("Mission must be unstarted to activate");
            return;
        }

        currentNodes.Clear();
        exitedNodes.Clear();
        missionFlags.Clear();
        missionValues.Clear();
        _missionTime = 0;

        MissionManager.RegisterActiveMission(this);
        _state = State.ACTIVE;

        // With no roots, currentNodes stays empty and the next UpdateMission completes the mission
        // at once.
        if (RootNodes.Count == 0) {
            Debug.LogWarning(this+" has no root nodes");
        }
        foreach (var node in RootNodes) {
            AddCurrent(node);
        }
    }

    public virtual void Reset()
    {
        _state = State.UNSTARTED;
        currentNodes.Clear();
        exitedNodes.Clear();
        missionFlags.Clear();
        missionValues.Clear();
        _missionTime = 0;
    }

    public virtual void UpdateMission() 
    {
        foreach (var node in currentNodes) {
            node.UpdateNode();
        }

        // Each exited node is swapped for whatever its NextNode output leads to, and only the
        // first connection is followed. For example, if A exits with its NextNode port linked to
        // B, currentNodes goes from [A] to [B] and B.OnEnter runs in this same frame. If the port
        // is unconnected, A is only removed.
        foreach (var node in exitedNodes) {
            NodePort output = node.GetOutputPort(node.NextNode);
            if (output.IsConnected) {
                AddCurrent(output.Connection.node as MissionNode);
            }
            if (!currentNodes.Remove(node)) {
                Debug.Log("Failed to remove "+node+" from current");
            }
        }

        exitedNodes.Clear();

        // An empty current set means every branch has run out, so the mission completes.
        if (currentNodes.Count == 0) {
            Complete();
        }

        // Completing clears any nodes still current, including when Complete was called from
        // outside while nodes were active.
        if (_state == State.COMPLETE) {
            currentNodes.Clear();
        }

        _missionTime += Time.deltaTime;
    }

    /* Update only every few seconds. Meant for less urgent missions to save on performance.
     * Subclasses should call this manually on specific nodes if they need updates
     * in between SlowUpdate() calls.
     */
    public virtual void SlowUpdate() 
    {
        foreach (var node in currentNodes) {
            node.SlowUpdate();
        }
    }

    public void Complete() 
    {
        // Pending exits are dropped so that nothing new is entered after completion; currentNodes
        // is cleared on the next UpdateMission.
        exitedNodes.Clear();
        _state = State.COMPLETE;
        GameAnalytics.CompleteMission(this);
        Debug.Log(this+" is complete");
    }

    #region state info

    public void SetFlag(string flagId) {
        if (!missionFlags.Contains(flagId)) {
            missionFlags.Add(flagId);
        }
    }

    public void ClearFlag(string flagId) {
        missionFlags.Remove(flagId);
    }

    public bool GetFlag(string flagId) {
        return missionFlags.Contains(flagId);
    }

    public int GetValue(string id) {
        // Ids never set read as 0, so AdjustValue on a fresh id with delta 2 stores 2.
        int val = 0;
        missionValues.TryGetValue(id, out val);
        return val;
    }

    public void SetValue(string id, int val) {
        missionValues[id] = val;
    }

    public void AdjustValue(string id, int delta) {
        SetValue(id, GetValue(id)+delta);
    }

    #endregion

    public void LoadFromData(MissionGraphData data)
    {
        // State is restored directly, without Activate, so MissionManager registration is not
        // repeated here.
        _state = data.state;
        exitedNodes = new List<MissionNode>();
        currentNodes = new List<MissionNode>();

        // need to sync current nodes
        foreach (MissionNode node in nodes) {
            // A node is restored only if its nodeId is in the saved list, and AddCurrent runs its
            // OnEnter again.
            if (data.currentNodes.Contains(node.nodeId)) {
                AddCurrent(node);
            }
        }

        // A mismatch means a saved id matched no node in the graph, for example one whose node was
        // removed.
        if (data.currentNodes.Count != currentNodes.Count) {
            Debug.LogWarning("Current nodes doesn't match data for "+this.name);
        }

        missionFlags = new HashSet<string>(data.missionFlags);

        missionValues = new Dictionary<string, int>();
        foreach (var item in data.missionValues) {
            missionValues[item.name] = item.integer;
        }
    }

    public MissionGraphData GetSaveData()
    {
        MissionGraphData data = new MissionGraphData();
        // The asset name serves as the mission's id in the save.
        data.id = this.name;
        data.currentNodes = new List<int>();
        foreach (var node in currentNodes) {
            data.currentNodes.Add(node.nodeId);
        }
        data.state = _state;
        data.missionFlags = new List<string>(missionFlags);
        data.missionValues = new List<NamedInt>();
        foreach (var kvPair in missionValues) {
            // Zero values are skipped; because GetValue returns 0 for absent ids, reads after
            // loading give the same results.
            if (kvPair.Value != 0) {
                data.missionValues.Add(new NamedInt(kvPair.Key, kvPair.Value));
            }
        }
        return data;
    }
}
