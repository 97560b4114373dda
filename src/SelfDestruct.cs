/*
 * Destroys the object only after lifetime seconds have passed and it is more than 200 units from
 * the player; without a Player manager it waits.
 */
using UnityEngine;

/// <summary>
/// Destroys after lifetime
/// </summary>
public class SelfDestruct : MonoBehaviour
{
    private float timer;
    public float lifetime = 60;

    void Update()
    {
        timer += Time.deltaTime;
        if ( timer > lifetime && Manager<Player>.Exists )
        {
            float dist = Vector3.Distance( transform.position, Player.PlayerPosition );
            if ( dist > 200 )
            {
                Destroy( gameObject );
            }
        }
    }
}
