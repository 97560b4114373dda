/*
 * Static front to a PrefabFactory on the same object, handing out instances by name or prefab and
 * repooling them all on Reset.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PoolingManager : Manager<PoolingManager>
{
    private PrefabFactory prefabFactory;

    /// <summary>
    /// Looked up lazily, so calls before Init still find the component.
    /// </summary>
    public static PrefabFactory Factory
    {
        get
        {
            if (Instance.prefabFactory == null)
            {
                Instance.prefabFactory = Instance.GetComponent<PrefabFactory>();
            }

            return Instance.prefabFactory;
        }
    }

    public static GameObject GetInstance(string prefabName)
    {
        return Factory.GetInstance(prefabName);
    }

    /// <summary>
    /// Reads the field directly, so Init must have run. Results go under the game manager's
    /// transients, and a failed lookup logs and returns null.
    /// </summary>
    public static GameObject GetInstance(GameObject prefab)
    {
        var result = Instance.prefabFactory.GetInstance(prefab);

        if (result == null) { Debug.LogError("Failed to get instance of " + prefab); return null; }
        result.transform.parent = Manager<GameManager>.Instance.transients;
        return result;
    }

    public static void Reset()
    {
        Factory.RepoolAll();
    }

    public override void Init()
    {
        Instance.prefabFactory = GetComponent<PrefabFactory>();
        Instance.prefabFactory.Init();        
    }
}
