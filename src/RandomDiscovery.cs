/*
 * On start, picks one DiscoveryDrop prefab uniformly from the list and spawns it here under the
 * transients if its CanDrop allows, then destroys this placeholder either way.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomDiscovery : MonoBehaviour {

    public List<DiscoveryDrop> drops;

    // Use this for initialization
    void Start() {
        var prefab = drops[Random.Range(0, drops.Count)];
        if (prefab != null) {
            if (prefab.CanDrop) {
                var drop = Instantiate(prefab);
                drop.transform.parent = Manager<GameManager>.Instance.transients;
                drop.transform.position = transform.position;
                Debug.Log("Dropping " + drop);
            }
        }
        Destroy(gameObject);
    }
    
}
