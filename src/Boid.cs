/*
 * Holds per-boid flock data set at runtime and a lazily cached Rigidbody; Recommission clears
 * nothing, so a reused boid keeps its old flock, target and alignment.
 */
using System.Collections.Generic;
using UnityEngine;

public class Boid : MonoBehaviour, IPoolableComponent
{
    [System.NonSerialized]
    public List<Boid> flock;

    [System.NonSerialized]
    public Vector3 target;
    [System.NonSerialized]
    public Vector3 alignment;

    Rigidbody _rigid;
    public Rigidbody Rigid {
        get {
            if (_rigid == null) _rigid = GetComponent<Rigidbody>();
            return _rigid;
        }
    }

    public void Recommission ()
    {
    }
}
