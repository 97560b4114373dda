/*
 * Requires a LineRenderer on the same object and caches it lazily through Line, with
 * minVertexDistance and time as serialized trail settings.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class SmartTrail : MonoBehaviour
{
    public float minVertexDistance = 1f;
    public float time;
    private Vector3 lastPos;
    private LineRenderer _line;

    private LineRenderer Line
    {
        get
        {
            if (_line == null) { _line = GetComponent<LineRenderer>(); }
            return _line;
        }
    }

    private void Update()
    {
    }
}
