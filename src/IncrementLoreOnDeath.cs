/*
 * Adds one to a named LoreManager counter the first time this object's Health reports a kill; any
 * later kill callbacks are ignored.
 */
using UnityEngine;

[RequireComponent(typeof(Health))]
public class IncrementLoreOnDeath : MonoBehaviour {
    public string lore;

    bool killLogged;

    void Start() 
    {
        var health = GetComponent<Health>();
        // Removing before adding keeps the handler attached only once.
        health.OnKilled -= OnKilled;
        health.OnKilled += OnKilled;
    }

    void OnKilled(Health health) 
    {
        if (killLogged) { return; }
        LoreManager.AdjustValue(lore, 1);
        killLogged = true;
    }
}
