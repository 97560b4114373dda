using UnityEngine;

/// <summary>
/// The shock wave of a long hop: once, on its first frame, it damages every living Health within
/// Range that is not on its team or a friend of it, from MaxDamage at the centre down to 0 at the
/// edge; it removes itself after lifetime seconds.
/// </summary>
public class WarpShock : MonoBehaviour
{
    public TeamId teamId;
    public float lifetime = 2f;

    [System.NonSerialized]
    private bool _damageDealt;
    [System.NonSerialized]
    private float _age;

    public float Range { get; set; }

    public float MaxDamage { get; set; }

    private void Update()
    {
        if (!_damageDealt)
        {
            _damageDealt = true;
            DealDamage();
        }

        _age += Time.deltaTime;
        if (_age > lifetime)
        {
            Destroy(gameObject);
        }
    }

    private void DealDamage()
    {
        if (Range <= 0f)
        {
            return;
        }

        Team team = TeamManager.GetTeam(teamId);
        foreach (Collider collider in Physics.OverlapSphere(transform.position, Range))
        {
            Health health = collider.GetComponent<Health>();
            if (health == null || !health.IsAlive)
            {
                continue;
            }
            if (health.Owner != null && (health.Owner.teamId == teamId || team.IsFriend(health.Owner)))
            {
                continue;
            }

            float dist = Vector3.Distance(transform.position, health.transform.position);
            if (dist < Range)
            {
                health.TakeDamage(Mathf.Lerp(MaxDamage, 0f, dist / Range), team);
            }
        }
    }
}
