/*
 * Each frame collects colliders in radius on layerMask, maps each to its parent rigidbody and
 * applies one explosion acceleration per body, skipping a rigidbody on this object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Repels rigidbodies
/// </summary>
public class Repulsion : MonoBehaviour {
    public LayerMask layerMask;
    public float radius;
    public float peakForce;

    /// <summary>
    /// Fixed buffer: colliders beyond the first 64 found are ignored.
    /// </summary>
    private Collider[] colliderCache = new Collider[64];
    private HashSet<Rigidbody> rigids = new HashSet<Rigidbody>();
	
	// Update is called once per frame
	void Update () 
	{
        int colliders = Physics.OverlapSphereNonAlloc( transform.position, radius, colliderCache, layerMask );

        if ( colliders > 0 )
        {
            // The set stops a body with several colliders in range from being pushed more than
            // once per frame.
            rigids.Clear();

            for ( int i = 0; i < colliders; i++ )
            {
                var col = colliderCache[i];
                if ( col != null )
                {
                    Rigidbody rigid = col.GetComponentInParent<Rigidbody>();
                    if ( rigid != null && !rigids.Contains( rigid ) && rigid.gameObject != gameObject )
                    {
                        rigid.AddExplosionForce( peakForce, transform.position, radius, 0, ForceMode.Acceleration );
                        rigids.Add( rigid );
                    }
                }
            }
        }
	}
}
