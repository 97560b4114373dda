using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds persistent prefabs by name and makes live objects from them. The prefabs are
/// AssetManager.allPersistents, looked up by object name (and by their prefabName where it differs).
/// </summary>
public static class PersistentFactory
{
    private static Dictionary<string, PersistentObject> _prefabs;
    private static List<PersistentObject> _source;
    private static int _sourceCount;

    /// <summary>
    /// The prefab listed under that name, or null (also when there is no AssetManager).
    /// </summary>
    public static PersistentObject GetPrefab(string prefabName)
    {
        if (string.IsNullOrEmpty(prefabName))
        {
            return null;
        }

        Dictionary<string, PersistentObject> prefabs = Prefabs;
        if (prefabs == null)
        {
            return null;
        }

        PersistentObject prefab;
        prefabs.TryGetValue(prefabName, out prefab);
        return prefab;
    }

    /// <summary>
    /// A live copy of the named prefab, named after it, or null (with an error) when there is no such
    /// prefab.
    /// </summary>
    public static PersistentObject Create(string prefabName)
    {
        PersistentObject prefab = GetPrefab(prefabName);
        if (prefab == null)
        {
            Debug.LogError("No persistent prefab '" + prefabName + "'");
            return null;
        }

        PersistentObject persistent = Object.Instantiate(prefab);
        persistent.name = prefab.name;
        persistent.prefabName = string.IsNullOrEmpty(prefab.prefabName) ? prefab.name : prefab.prefabName;
        return persistent;
    }

    /// <summary>
    /// A live copy of the data's prefab with the data loaded into it, or null.
    /// </summary>
    public static PersistentObject Create(PersistentData data)
    {
        PersistentObject persistent = Create(data.prefabName);
        if (persistent == null)
        {
            return null;
        }

        persistent.LoadFromData(data);
        return persistent;
    }

    /// <summary>
    /// The lookup is rebuilt when AssetManager's list changes (another list, or a different count).
    /// </summary>
    private static Dictionary<string, PersistentObject> Prefabs
    {
        get
        {
            if (!Manager<AssetManager>.Exists)
            {
                return null;
            }

            List<PersistentObject> list = Manager<AssetManager>.Instance.allPersistents;
            if (list == null)
            {
                return null;
            }

            if (_prefabs == null || list != _source || list.Count != _sourceCount)
            {
                _prefabs = new Dictionary<string, PersistentObject>();
                foreach (PersistentObject prefab in list)
                {
                    if (prefab == null)
                    {
                        continue;
                    }
                    if (_prefabs.ContainsKey(prefab.name))
                    {
                        Debug.LogWarning("Duplicate persistent prefab name: " + prefab.name);
                    }
                    _prefabs[prefab.name] = prefab;
                }
                foreach (PersistentObject prefab in list)
                {
                    if (prefab != null && !string.IsNullOrEmpty(prefab.prefabName) && !_prefabs.ContainsKey(prefab.prefabName))
                    {
                        _prefabs[prefab.prefabName] = prefab;
                    }
                }
                _source = list;
                _sourceCount = list.Count;
            }

            return _prefabs;
        }
    }
}
