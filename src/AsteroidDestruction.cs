/*
 * On its first frame, pushes every child Rigidbody fragment outward from this object's position
 * with a random force of up to explosiveForce and a radius of 20. It then shrinks each fragment by
 * 0.5% every frame, so after 100 frames a fragment is about 0.995^100 ≈ 0.61 of its size.
 */
using UnityEngine;

public class AsteroidDestruction : MonoBehaviour
{
    Rigidbody[] fragments;
    bool forceAdded;

    public float explosiveForce = 10;

    void Start()
    {
        fragments = GetComponentsInChildren<Rigidbody>();
    }

    void Update()
    {
        if (!forceAdded)
        {
            foreach (Rigidbody fragment in fragments)
            {
                fragment.AddExplosionForce(Random.Range(0f, this.explosiveForce), transform.position, 20f);
                forceAdded = true;
            }
        }

        foreach (Rigidbody fragment in fragments)
        {
            float scale = fragment.transform.localScale.x;
            scale *= .995f;

            fragment.transform.localScale = new Vector3(scale, scale, scale);
        }
    }
}
