/*
 * Builds a weighted selector of persistent objects from inspector frequency entries. An entry with
 * no object sets the default frequency, and a repeated object keeps the frequency of its last
 * entry.
 */
using UnityEngine;
using System.Collections.Generic;
using Sirenix.OdinInspector;

public class PersistentSelector : WeightedSelector<PersistentObject>
{
    public static PersistentSelector FromList(List<PersistentFrequency> frequencies)
    {
        var result = new PersistentSelector();

        foreach(var freq in frequencies)
        {
            if(freq.persistent == null)
            {
                result.SetDefaultFrequency(freq.frequency);
            }

            else
            {
                result[freq.persistent] = freq.frequency;
            }
        }

        return result;
    }
}

[System.Serializable]
public class PersistentFrequency
{
    public PersistentObject persistent;
    public int frequency;
}

[System.Serializable]
public class PersistentFreqList
{
    public List<PersistentFrequency> frequencies;
}
