// Stand-in for Unity's UnityEngine.LineRenderer: keeps its colours and points; draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        private List<Vector3> _positions = new List<Vector3> { Vector3.zero, Vector3.zero };

        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        /// <summary>Sets one point; an index past the end adds points.</summary>
        public void SetPosition(int index, Vector3 position)
        {
            while (_positions.Count <= index)
            {
                _positions.Add(Vector3.zero);
            }
            _positions[index] = position;
        }

        public void SetPositions(Vector3[] positions)
        {
            _positions = new List<Vector3>(positions);
        }
    }
}
