/*
 * Marks an instance managed by ObjectPool and resets it between uses. Awake caches every
 * IPoolableComponent in its hierarchy and the original local scale. Recommission restores that
 * scale and forwards the call to each component. Decommission either returns the object, inactive,
 * to its pooling container or destroys it when it was a one-off.
 */
using UnityEngine;

public class PooledObject : MonoBehaviour
{
    [System.NonSerialized] public Transform poolingContainer;

    private IPoolableComponent[] poolableComponents;

    [System.NonSerialized]
    public bool isFromPool;

    private Vector3 normalScale;

    public int startPoolSize = 1;
    public int maxPoolSize = 10;

    private void Awake()
    {
        poolableComponents = GetComponentsInChildren<IPoolableComponent>();
        normalScale = this.transform.localScale;
    }

    public void Decommission()
    {
        if (isFromPool)
        {
            transform.parent = this.poolingContainer;
            gameObject.SetActive(false);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public void Recommission()
    {
        this.transform.localScale = normalScale;

        for (int i = 0; i < poolableComponents.Length; i++)
        {
            poolableComponents[i].Recommission();
        }
    }
}
