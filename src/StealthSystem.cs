/*
 * Cloak control for a ship. Setting Cloaked pushes the state to every StealthEffect found on the
 * ship's modules. Uncloaking restarts a cooldown of cloakDelay seconds before IsReady turns true
 * again. The effect list is gathered on Start and after each module refresh. The cloak drops by
 * itself when no stealth modules remain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class StealthSystem : ShipSystem<StealthModule>
{
    public float cloakedVisModifier;
    public float cloakDelay = 1;

    public bool _cloaked;
    private float cloakTimer;

    [NonSerialized]
    private List<StealthEffect> stealthEffects = new List<StealthEffect>();

    public float VisibilityModifier {
        get {
            // Cloaked ships use cloakedVisModifier; otherwise the modifier is 0.
            if (Cloaked)return cloakedVisModifier;
            return 0;
        }
    }

    public bool IsReady {
        get {
            // Ready needs the cooldown to have run out and at least one stealth module.
            if (cloakTimer >= cloakDelay && modules.Count > 0)return true;
            return false;
        }
    }

    public bool Cloaked 
    {
        get { return _cloaked; }
        set {
            if (_cloaked != value) {
                _cloaked = value;
                // Only uncloaking resets the timer, so the cooldown counts from the moment the
                // cloak drops.
                if (value == false)cloakTimer = 0;
                foreach (StealthEffect effect in stealthEffects) {
                    effect.Cloaked = value;
                }
            }
        }
    }

    public override void RefreshModules(ICollection<ShipModule> moduleValues) {
        base.RefreshModules(moduleValues);
        GetStealthEffects();
    }

    void Start() {
        GetStealthEffects();
    }

    void Update() {
        if (cloakTimer < cloakDelay)cloakTimer += Time.deltaTime;
        if (Cloaked && modules.Count == 0)Cloaked = false;
    }

    void GetStealthEffects() {
        stealthEffects.Clear();
        // Effects are gathered from every module on the ship, not only stealth modules.
        foreach (ShipModule module in Ship.Modules) {
            StealthEffect effect = module.GetComponent<StealthEffect>();
            if (effect != null) {
                stealthEffects.Add(effect);
            }
        }
    }
}
