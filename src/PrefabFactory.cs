using UnityEngine;
using Sirenix.OdinInspector;
using System.Collections.Generic;

/// <summary>
/// Maps prefab names to prefabs and hands out instances, from a pool where the prefab has a
/// PooledObject.
/// </summary>
public class PrefabFactory : SerializedMonoBehaviour
{
    [Tooltip("List of prefabs that this factory can produce.")]
    public List<GameObject> prefabs;

    /// <summary>
    /// Both dictionaries stay null until Init runs, and each public getter checks for that first.
    /// </summary>
    private Dictionary<string, GameObject> lookup;
    private Dictionary<string, ObjectPool> objectPools;

    /// <summary>
    /// Instantiate and return a new instance of the given prefab.
    /// </summary>
    /// <returns>
    /// The object instance.
    /// </returns>
    /// <param name='prefab'>
    /// Reference to the prefab you want to use.
    /// </param>
    public virtual GameObject GetInstance(GameObject prefab)
    {
        // Lookup is by name, so a prefab with the same name as a listed one resolves to the listed
        // prefab.
        return GetInstance(prefab.name);
    }

    /// <summary>
    /// Return the prefab with the given name.
    /// </summary>
    /// <returns>
    /// The prefab.
    /// </returns>
    /// <param name='name'>
    /// Name of the prefab to use
    /// </param>
    public virtual GameObject GetPrefab(string name)
    {
        if(lookup == null)
            Init();

        // Throws KeyNotFoundException for an unknown name, unlike GetInstance, which warns and
        // returns null.
        return lookup[name];
    }

    public virtual GameObject GetInstance(string name)
    {
        if(lookup == null)
            Init();

        if(!lookup.ContainsKey(name))
        {
            Debug.LogWarning(name + " isn't a known pooled object");
            return null;
        }

        // Pooled prefabs are never instantiated directly, so pool limits apply to every request
        // for them.
        if(objectPools.ContainsKey(name))
        {
            var pooled = objectPools[name].GetObject();
            return pooled.gameObject;
        }
        else
        {
            return GameObject.Instantiate(lookup[name]);
        }
    }

    /// <summary>
    /// Initialize the factory's prefab lookup.
    /// </summary>
    public void Init()
    {
        // Calling Init again replaces both dictionaries, dropping any pools created before.
        lookup = new Dictionary<string, GameObject>();
        objectPools = new Dictionary<string, ObjectPool>();

        foreach(var prefab in prefabs)
        {
            if(prefab == null)
            {
                Debug.LogWarning("Null prefab");
                continue;
            }
            // Later prefabs with the same name overwrite earlier ones.
            lookup[prefab.name] = prefab;
            var pooled = prefab.GetComponent<PooledObject>();
            if(pooled != null)
            {
                // Spin up an initial pool
                CreatePool(pooled, pooled.startPoolSize, pooled.maxPoolSize, false);
            }
        }
    }

    /// <summary>
    /// Creates an object pool for the given prefab type
    /// </summary>
    public void CreatePool(PooledObject objToPool, int initialPoolSize,
        int maxPoolSize, bool shouldShrink)
    {
        // Pools are keyed by the pooled object's name, and only the first pool per name is kept.
        if(objectPools.ContainsKey(objToPool.name))
        {
            Debug.LogWarning("Already created pool for " + objToPool.name);
            return;
        }

        // Pooled objects are parented under this factory's transform.
        var pool = new ObjectPool(objToPool, initialPoolSize, maxPoolSize,
                                  shouldShrink, transform);
        objectPools.Add(objToPool.name, pool);
    }

    public void RepoolAll()
    {
        foreach(var pool in objectPools.Values)
        {
            pool.DecommissionAll();
        }
    }
}
