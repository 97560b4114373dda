/*
 * Holds weighted prefab choices from the inspector along with a name lookup. Awake builds both,
 * and each public method builds them first if called before Awake. RandomPrefab picks by weight,
 * and the overload taking a System.Random draws from that stream, so a given seed repeats the
 * choice.
 */
using UnityEngine;
using System.Collections.Generic;
using Sirenix.OdinInspector;

public class PrefabSelector : MonoBehaviour 
{
    public List<PrefabSelection> selections;

    private Dictionary<string, GameObject> lookup;
    private WeightedSelector<GameObject> selector;
    
    private void Awake()
    {
        Initialize();
    }

    public void Initialize()
    {
        selector = new WeightedSelector<GameObject>();
        lookup = new Dictionary<string, GameObject>();
        
        foreach(var sel in selections)
        {
            if(sel.prefab == null)
            {
                // An entry with no prefab sets the default frequency instead of adding an element.
                selector.SetDefaultFrequency(sel.weight);
            }

            else
            {
                selector[sel.prefab] = sel.weight;
                // When a prefab name repeats, the lookup keeps the last entry.
                lookup[sel.prefab.name] = sel.prefab;
            }
        }
    }

    public GameObject GetPrefab(string name)
    {
        if(lookup == null)
            Initialize();

        if(lookup.ContainsKey(name))
        {
            return lookup[name];
        }

        return null;
    }

    public GameObject RandomPrefab()
    {
        if(lookup == null)
            Initialize();

        return selector.ChooseElement();
    }

    public GameObject RandomPrefab(System.Random rand)
    {
        if(lookup == null)
            Initialize();

        return selector.ChooseElement(rand.NextDouble());
    }
}

[System.Serializable]
public class PrefabSelection
{
    public GameObject prefab;
    public int weight;
}
