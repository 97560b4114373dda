// Stand-in for xNode's XNode.NodePort: an input or output of a node, connected both ways to ports of other nodes.
using System.Collections.Generic;

namespace XNode
{
    public class NodePort
    {
        private readonly List<NodePort> _connections = new List<NodePort>();

        internal NodePort(string fieldName, Node node, bool isInput)
        {
            this.fieldName = fieldName;
            this.node = node;
            IsInput = isInput;
        }

        public string fieldName { get; private set; }

        public Node node { get; private set; }

        public bool IsInput { get; private set; }

        public bool IsConnected
        {
            get { return _connections.Count != 0; }
        }

        /// <summary>The first connected port, or null.</summary>
        public NodePort Connection
        {
            get { return _connections.Count > 0 ? _connections[0] : null; }
        }

        public List<NodePort> GetConnections()
        {
            return new List<NodePort>(_connections);
        }

        /// <summary>Connects this port and the other one, on both sides (once).</summary>
        public void Connect(NodePort port)
        {
            if (port == null || port == this || _connections.Contains(port))
            {
                return;
            }
            _connections.Add(port);
            port._connections.Add(this);
        }
    }
}
