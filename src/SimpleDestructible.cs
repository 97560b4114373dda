/*
 * Removes a simple object when its Health reports a kill. It tells the object's map icon, spawns
 * the destruct effect at its position under the game's transients container, and adds SmoothRemove
 * to fade it out.
 */
using UnityEngine;
public class SimpleDestructible : MonoBehaviour
{
    public GameObject destructEffectPrefab;

    private Health _health;

    void Awake()
    {
        _health = GetComponent<Health>();
        // Unsubscribing before subscribing keeps a repeated Awake from registering the handler
        // twice.
        _health.OnKilled -= Killed;
        _health.OnKilled += Killed;
    }

    void Killed(Health health)
    {
        PersistentObject persistent = GetComponent<PersistentObject>();
        if (persistent != null && persistent.MapIcon != null) {
            persistent.MapIcon.PersistentDestroyed();
        }
        GameObject effect = Instantiate(destructEffectPrefab, Manager<GameManager>.Instance.transients);
        effect.transform.position = transform.position;
        gameObject.AddComponent<SmoothRemove>();
        // Unhooks itself so a later kill event on the same Health does not spawn a second effect.
        _health.OnKilled -= Killed;
    }
}
