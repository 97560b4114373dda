/*
 * Base class for collectible objects in space. Each frame it ages the drop and, past maxAge, fades
 * it out with its colliders off. PickedUp plays a sound and logs PickUpMessage only for the
 * player's ship, starts a SmoothRemove tween and disables colliders; when the tween finishes, the
 * object returns to its pool or is destroyed. Subclasses supply PickUpMessage and may override
 * CanDrop, CanBePickedUp, PickedUp and Update.
 */
using UnityEngine;

public abstract class Drop : MonoBehaviour {
    private Collider _collider;
    private Rigidbody _rigid;
    private float _age;

    public float maxAge = 30;

    public TractorBeam TractorBeam { get; set; }

    public virtual bool CanDrop {
        get {
            return true;
        }
    }

    /// <summary>
    /// Cached on first use; it searches children too, whereas the collider-disabling loops below
    /// touch only colliders on this object.
    /// </summary>
    public Collider Collider {
        get {
            if (_collider == null) {
                _collider = GetComponentInChildren<Collider>();
            }
            return _collider;
        }
    }

    public Rigidbody Rigid {
        get {
            if (_rigid == null) {
                _rigid = GetComponent<Rigidbody>();
            }
            return _rigid;
        }
    }

    public float Age {
        get {
            return _age;
        }
    }

    public abstract string PickUpMessage { get; }

    protected virtual void Update() {
        _age += Time.deltaTime;
        // Past maxAge the drop fades out once: the fade is added only while it has none.
        if (_age > maxAge && GetComponent<EffectFade>() == null) {
            gameObject.AddComponent<EffectFade>();
            foreach (var col in GetComponents<Collider>()) {
                col.enabled = false;
            }
        }
    }

    public virtual bool CanBePickedUp(Ship ship) {
        if (ship == null) {
            return false;
        }
        return true;
    }

    public virtual void PickedUp(Ship ship) {
        if (ship == Player.PlayerShip) {
            SoundManager.PlaySound(SoundManager.GameSound.PICKUP_DEFAULT, transform.position, 0.5f);
            Manager<GameUIManager>.Instance.log.LogItem(PickUpMessage);
        }

        var removeTween = gameObject.AddComponent<SmoothRemove>();
        removeTween.OnRemoveComplete = RemoveComplete;

        // Colliders go off at once so the drop cannot be collected again while the removal tween
        // plays.
        foreach (var col in GetComponents<Collider>()) {
            col.enabled = false;
        }
    }

    /// <summary>
    /// Pooled drops are decommissioned for reuse instead of being destroyed.
    /// </summary>
    private void RemoveComplete() {
        var poolObj = GetComponent<PooledObject>();
        if (poolObj != null) {
            poolObj.Decommission();
        } else {
            Destroy(gameObject);
        }
    }

}
