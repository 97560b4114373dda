/*
 * Base component with an overridable Radius that defaults to 1000.
 */
using UnityEngine;

public abstract class ProceduralCore : MonoBehaviour
{
    public virtual float Radius
    {
        get { return 1000f; }
    }
}
