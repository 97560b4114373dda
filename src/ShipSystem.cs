/*
 * Generic base for ship systems that each handle one module type. It lazily finds the Ship
 * component on the same object. It keeps the ship's modules of type T, and RefreshModules rebuilds
 * that list from the full module collection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public abstract class ShipSystem<T> : MonoBehaviour where T:ShipModule{
    private Ship _ship;

    protected List<T> modules = new List<T>();

    public Ship Ship {
        get {
            if(_ship == null) {
                _ship = GetComponent<Ship>();
            }
            return _ship;
        }
    }

    public bool HasModules {
        get {
            if (modules == null)return false;
            return modules.Count > 0;
        }
    }

    public int ModuleCount {
        get { return modules.Count; }
    }

    /// <summary>
    /// The list is cleared, then refilled with only modules of type T; overriding systems call this
    /// first, then rebuild their own state.
    /// </summary>
    public virtual void RefreshModules(ICollection<ShipModule> moduleValues) {
        modules.Clear();
        foreach (ShipModule module in moduleValues) {
            if (module is T) {
                modules.Add((T)module);
            }
        }
    }
}
