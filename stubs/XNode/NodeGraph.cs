// Stand-in for xNode's XNode.NodeGraph: a ScriptableObject holding its nodes; adds and copies them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace XNode
{
    public abstract class NodeGraph : ScriptableObject
    {
        public List<Node> nodes = new List<Node>();

        /// <summary>Creates a node of the type in this graph; its Init runs before it joins the list, as in xNode.</summary>
        public virtual Node AddNode(Type type)
        {
            Node node = (Node)CreateInstance(type);
            node.graph = this;
            node.InitNode();
            nodes.Add(node);
            return node;
        }

        /// <summary>Copies a node into this graph, without its connections.</summary>
        public virtual Node CopyNode(Node original)
        {
            Node node = Instantiate(original);
            node.graph = this;
            node.ClearPorts();
            node.InitNode();
            nodes.Add(node);
            return node;
        }
    }
}
