/*
 * Keeps a reusable set of instances of one PooledObject prefab. The constructor pre-creates
 * initialPoolSize inactive copies under a container. GetObject hands out the first inactive one,
 * grows the list up to maxPoolSize, and beyond that returns an unpooled instance marked isFromPool
 * = false. Each object it hands out gets Recommission called first. DecommissionAll returns every
 * active one, and Shrink destroys inactive extras above the initial size.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool
{
    private List<PooledObject> pooledObjects;
    private PooledObject prefab;

    private int maxPoolSize;
    private int initialPoolSize;

    private Transform container;

    /// <summary>
    /// The initial copies are always parented to container, while growth in GetObject parents only
    /// when container is non-null.
    /// </summary>
    public ObjectPool(PooledObject prefab, int initialPoolSize, int maxPoolSize, bool shouldShrink, Transform container)
    {
        this.container = container;

        pooledObjects = new List<PooledObject>();
        for (int i = 0; i < initialPoolSize; i++)
        {
            PooledObject newObj = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
            newObj.poolingContainer = container;
            newObj.gameObject.SetActive(false);
            newObj.transform.parent = container;
            this.pooledObjects.Add(newObj);
        }

        this.maxPoolSize = maxPoolSize;
        this.prefab = prefab;
        this.initialPoolSize = initialPoolSize;
    }

    public PooledObject GetObject()
    {
        PooledObject newObj = null;

        // see if any of the existing ones are available
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            // An entry that was destroyed rather than deactivated reads as null. It is logged,
            // left in the list and still counts toward maxPoolSize.
            if (pooledObjects[i] == null)
            {
                Debug.LogError("Pooled object '" + this.prefab + "' was destroyed, to use object pools, it must be set inactive");
                continue;
            }

            // An inactive instance is free, so activeSelf is the availability flag.
            if (!pooledObjects[i].gameObject.activeSelf)
            {
                pooledObjects[i].gameObject.SetActive(true);
                newObj = pooledObjects[i];
                newObj.isFromPool = true;
                newObj.Recommission();
                return (newObj);
            }
        }

        // if nobody is available then see if we can grow
        if (maxPoolSize > pooledObjects.Count)
        {
            newObj = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);

            if (container != null)
            {
                newObj.transform.parent = container;
                newObj.poolingContainer = container;
            }

            newObj.gameObject.SetActive(true);
            pooledObjects.Add(newObj);

            newObj.isFromPool = true;
            newObj.Recommission();

            return newObj;
        }

        // return a one-time object the creator is responsible for cleaning up
        newObj = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        newObj.isFromPool = false;
        newObj.Recommission();
        return newObj;
    }

    public void Shrink()
    {
        // Don't shrink if we have no objects beyond the initial pool size
        int count = pooledObjects.Count - initialPoolSize;
        if (count <= 0)
        {
            return;
        }

        // Iterate backwards to remove and destroy inactive elements, only as many as the extras
        for (int i = pooledObjects.Count - 1; i >= 0 && count > 0; i--)
        {
            if (pooledObjects[i] != null && !pooledObjects[i].gameObject.activeSelf)
            {
                PooledObject po = pooledObjects[i];
                // Iterating backwards keeps the indices still to be visited valid after each
                // removal.
                pooledObjects.Remove(po);
                GameObject.Destroy(po.gameObject);
                count--;
            }
        }
    }

    public void DecommissionAll()
    {
        // this can happen while removing levels and stuff
        if (pooledObjects == null)
        {
            return;
        }

        foreach (PooledObject pooledObj in pooledObjects)
        {
            if (pooledObj == null || pooledObj.gameObject == null)
            {
                Debug.LogWarning("Pooled object destroyed: " + pooledObj);
                continue;
            }

            // Only active entries are decommissioned, which deactivates each pooled one and
            // returns it to its container.
            if (pooledObj.gameObject.activeSelf)
            {
                pooledObj.Decommission();
            }
        }
    }
}
