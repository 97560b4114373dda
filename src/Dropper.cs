/*
 * When Drop is called, it rolls a prefab for dropType and, unless nothing is rolled or CanDrop
 * refuses, spawns it under the transients at this position with y set to 0.
 */
using UnityEngine;

[RequireComponent(typeof(Health))]
[DisallowMultipleComponent]
public class Dropper : MonoBehaviour {

    public DropType dropType;

    public void Drop() {
        var prefab = DropManager.SelectDrop(dropType);
        if (prefab != null) {
            if (prefab.CanDrop) {
                var drop = Instantiate(prefab, Manager<GameManager>.Instance.transients);
                var position = transform.position;
                position.y = 0;
                drop.transform.position = position;
            }
        }
    }
}
