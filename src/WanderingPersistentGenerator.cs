using UnityEngine;
using System.Collections.Generic;
using Sirenix.OdinInspector;

/// <summary>
/// Tracks spawning frequency of persistent objects on a per wander break basis.
/// </summary>
public class WanderingPersistentGenerator : MonoBehaviour
{
    /// <summary>
    /// Spawn frequencies per wander break; an entry with a null object sets the default frequency.
    /// </summary>
    public List<PersistentFrequency> persistents;

    private PersistentSelector selector;
}
