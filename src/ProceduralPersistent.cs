using System;
using UnityEngine;

/// <summary>
/// A component that can produce its own saved data from a shared random source.
/// </summary>
public abstract class ProceduralPersistent : MonoBehaviour
{
    public abstract PersistentData GeneratePersistent(System.Random random);

    /// <summary>
    /// Does nothing by default; subclasses override it to randomise their parameters.
    /// </summary>
    public virtual void RandomizePersistent(System.Random random)
    {
        // Randomize the params of this persistent.
    }
}
