/*
 * Base class for mission graph nodes built on xNode. Each node has multi-connection previous and
 * next ports, a per-graph id, and a timer. Subclasses override OnEnter, UpdateNode and SlowUpdate
 * and call base first. They call MoveNext to hand themselves to the graph's NodeExited.
 */
using UnityEngine;

using XNode;

public class MissionNode : Node
{
    public int nodeId;
    [Input(ShowBackingValue.Unconnected, ConnectionType.Multiple)] public Empty previous;
    [Output(ShowBackingValue.Never, ConnectionType.Multiple)] public Empty next;

    float nodeTimer;

    public virtual string NextNode { get { return "next"; } }
    protected MissionGraph Mission { get { return graph as MissionGraph; } }
    protected float NodeTime { get { return nodeTimer; } }

    protected override void Init()
    {
        base.Init();
        // A zero id counts as unassigned, so the graph's NextId is taken only when none is set
        // yet.
        if (graph != null && nodeId == 0)
        {
            nodeId = (graph as MissionGraph).NextId;
        }
    }

    // Return the correct value of an output port when requested
    public override object GetValue(NodePort port)
    {
        // The ports only express links and carry no data, so every request returns null.
        return null;
    }

    public virtual void OnEnter()
    {
        nodeTimer = 0;
    }

    public virtual void UpdateNode()
    {
        // This feeds NodeTime, so a subclass that skips base.UpdateNode leaves NodeTime unchanged.
        nodeTimer += Time.deltaTime;
    }

    public virtual void SlowUpdate()
    {
    }

    protected void MoveNext()
    {
        if (Mission == null)
        {
            return;
        }
        Mission.NodeExited(this);
    }
}

[System.Serializable]
public class Empty
{}
