// Stand-in for xNode's XNode.Node: a ScriptableObject in a graph, with a port for each field marked [Input] or [Output].
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace XNode
{
    public abstract class Node : ScriptableObject
    {
        public enum ShowBackingValue
        {
            Never,
            Unconnected,
        }

        public enum ConnectionType
        {
            Multiple,
        }

        [AttributeUsage(AttributeTargets.Field)]
        public class InputAttribute : Attribute
        {
            public ShowBackingValue backingValue;
            public ConnectionType connectionType;

            public InputAttribute(ShowBackingValue backingValue = ShowBackingValue.Unconnected, ConnectionType connectionType = ConnectionType.Multiple)
            {
                this.backingValue = backingValue;
                this.connectionType = connectionType;
            }
        }

        [AttributeUsage(AttributeTargets.Field)]
        public class OutputAttribute : Attribute
        {
            public ShowBackingValue backingValue;
            public ConnectionType connectionType;

            public OutputAttribute(ShowBackingValue backingValue = ShowBackingValue.Never, ConnectionType connectionType = ConnectionType.Multiple)
            {
                this.backingValue = backingValue;
                this.connectionType = connectionType;
            }
        }

        public NodeGraph graph;

        // Made on first use from the [Input]/[Output] fields; not copied with the node.
        [NonSerialized]
        private Dictionary<string, NodePort> _ports;

        /// <summary>Called when the node is added to (or copied into) a graph, after graph is set.</summary>
        protected virtual void Init()
        {
        }

        internal void InitNode()
        {
            Init();
        }

        /// <summary>Drops the ports (and so the connections); they are made afresh on next use.</summary>
        internal void ClearPorts()
        {
            _ports = null;
        }

        public NodePort GetInputPort(string fieldName)
        {
            NodePort port = GetPort(fieldName);
            return port != null && port.IsInput ? port : null;
        }

        public NodePort GetOutputPort(string fieldName)
        {
            NodePort port = GetPort(fieldName);
            return port != null && !port.IsInput ? port : null;
        }

        /// <summary>The value of an output port; nodes that have values override it.</summary>
        public virtual object GetValue(NodePort port)
        {
            Debug.LogWarning("No GetValue(NodePort port) override defined for " + GetType());
            return null;
        }

        private NodePort GetPort(string fieldName)
        {
            if (_ports == null)
            {
                _ports = new Dictionary<string, NodePort>();
                for (Type type = GetType(); type != typeof(Node); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        bool isInput = field.IsDefined(typeof(InputAttribute), false);
                        if ((isInput || field.IsDefined(typeof(OutputAttribute), false)) && !_ports.ContainsKey(field.Name))
                        {
                            _ports[field.Name] = new NodePort(field.Name, this, isInput);
                        }
                    }
                }
            }
            NodePort port;
            _ports.TryGetValue(fieldName, out port);
            return port;
        }
    }
}
