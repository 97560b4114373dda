/*
 * Missile secondary weapon for a ship. Each frame it fabricates missiles from reactor energy and
 * builds a fire charge. While firing with a target, it launches one missile at a time from its
 * modules in turn. Range, damage, speed and turn come from ship stats, with range, speed and turn
 * raised by game difficulty for ships hostile to the player. Fire copies these onto the missile
 * and spends one missile from the ship's commodities, the same stock that fabrication fills.
 */
using UnityEngine;
using System;
public class MissileSystem : ShipSystem<MissileModule>, ISecondaryWeapon
{
    [NonSerialized]
    private bool _firing;
    [NonSerialized]
    private ISecondaryTarget _target;
    /// <summary>
    /// Seconds of charge built up toward the next shot; each shot spends 1 / FireRate of it.
    /// </summary>
    [NonSerialized]
    private float fireCharge;
    /// <summary>
    /// Round-robin position in modules for the next shot.
    /// </summary>
    [NonSerialized]
    private int fireIndex;
    /// <summary>
    /// Fractional progress toward the next fabricated missile; one missile is added each time it
    /// passes 1.
    /// </summary>
    [NonSerialized]
    private float fabricationCharge;

    public float aimDegrees;
    public float moduleFireRate = 1.25f;

    public string WeaponName {
        get { return "Missiles"; }
    }

    public bool ShipHas {
        get { return modules.Count > 0; }
    }

    public float Range {
        get {
            float range = Ship.Stats.GetStatValue(Stat.MISSILES_RANGE);
            if (Ship.IsPlayerEnemy) 
            {
                // With difficulty 2 the range is multiplied by 2^0.2, about 1.15.
                range *= Mathf.Pow(GameManager.Difficulty, 0.2f);
            }
            return range;
        }
    }

    public ISecondaryTarget Target {
        get {
            return _target;
        }
        set {
            _target = value;
        }
    }

    public float FireRate {
        // Three modules at the default 1.25 give 3.75 shots per second, so one shot per about 0.27
        // s of charge.
        get { return ModuleCount * moduleFireRate; }
    }

    public float Damage {
        get {
            return Ship.Stats.GetStatValue(Stat.MISSILES_DAMAGE);
        }
    }

    public float Speed {
        get {        
            if (Ship.IsPlayerEnemy) 
            {
                return (Ship.Stats.GetStatValue(Stat.MISSILES_SPEED) * Mathf.Pow(GameManager.Difficulty, 0.15f));
            } 
            else 
            {
                return Ship.Stats.GetStatValue(Stat.MISSILES_SPEED);
            }
        }
    }

    public float Weave {
        get { return Ship.Stats.GetStatValue(Stat.MISSILES_WEAVE); }
    }

    public int MaxMissiles {
        get { return Ship.Stats.GetStatValue(Stat.MISSILES_MAX_MODULE) * modules.Count; }
    }

    public float MissileTurn
    {
        get {
            // The stat is in degrees and is converted to radians here.
            float maxTurn = Ship.Stats.GetStatValue(Stat.MISSILES_TURN) * Mathf.Deg2Rad;
            if (Ship.IsPlayerEnemy) 
            {
                maxTurn *= Mathf.Pow(GameManager.Difficulty, 0.1f);
            }
            return maxTurn;
        }
    }


    public float PredictedDPS {
        get {
            // Example: damage 10 with 4 max missiles gives 10 * 2.5 * 4 * 0.1 = 10.
            return Damage * 2.5f * MaxMissiles * 0.1f;
        }
    }

    public float FabricationEnergy {
        get { return 20; }
    }

    public bool IsReadyToFire {
        get {
            if (FireRate == 0)return false;
            if (Ship.Commodities.Missiles < 1)return false;
            // The comparison is strict, so a charge exactly equal to one interval is not yet
            // enough.
            return fireCharge > 1 / FireRate;
        }
    }

    public bool Firing {
        get { return _firing; }
        set {
            // Only a real change does anything. With a live target, switching either way reports
            // the first failing check: out of range first, then no missiles.
            if (value != _firing) {
                _firing = value;
                if (_target == null||!Target.IsAlive)return;
                if (!(TargetInRange()))GameUIManager.LogError("Target out of range");
                else if(Ship.Commodities.Missiles<1)GameUIManager.LogError("No missiles ready");
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!HasModules)return;
        FabricateMissiles();
        // Modules exist past the check above, so FireRate is zero only when moduleFireRate is
        // zero; returning here also avoids dividing by zero below.
        if (FireRate == 0)return;
        // Charge is only added while below one interval, so idle time banks a single shot plus at
        // most one frame's time.
        if (fireCharge < 1 / FireRate) {
            fireCharge += Time.deltaTime;
        }
        if (Firing&&IsReadyToFire && Target != null) {
            Fire(Target.TargetHealth);
        }
    }

    // start the process of firing a missile at the target.
    public Missile Fire(Health target) {
        // Returns null when not ready, so callers must check the result.
        if (!IsReadyToFire)return null;

        // The index is wrapped before use, so it stays valid if the module list has shrunk since
        // the last shot.
        if (fireIndex >= modules.Count)fireIndex = 0;
        MissileModule module = modules[fireIndex];
        Missile missile = module.Fire(target);
        fireIndex++;
        fireCharge -= 1 / FireRate;

        missile.range = Range;
        missile.damage = Damage;
        missile.speed = Speed;
        missile.turnRate = MissileTurn;
        // Only player-owned missiles get their detonatePrefab set here; for others it is left
        // unchanged.
        if(Ship.Owner.teamId == TeamId.PLAYER){
			missile.detonatePrefab = TechnologyManager.GetPlayerMissileBlast();
        }
        if (Ship.Owner.Team.HasTech("MISSILES_WEAVE")) {
            missile.weave = true;
        } else {
            missile.weave = false;
        }
        // This shot's missile comes out of the same stock FabricateMissiles adds to.
        Ship.Commodities.Missiles --;

        return missile;
    }

    bool TargetInRange() {
        if (_target == null)return false;
        if (Vector3.Distance(Ship.Position, _target.Position) > Range)return false;
        return true;
    }

    void FabricateMissiles() {
        // Fabrication stops at MaxMissiles and pauses while the reactor is below a quarter full.
        if (Ship.Commodities.Missiles >= MaxMissiles)return;
        if (Ship.Reactor.EnergyPercent < 0.25f)return;

        float fabricationRate = 0;
        foreach (MissileModule module in modules) {
            // Two modules with fabricationTime 10 and Efficacy 1 give 0.2 missiles per second,
            // costing 20 * 0.2 = 4 energy per second.
            fabricationRate += 1f / module.fabricationTime * module.Efficacy;
        }
        float progress = fabricationRate * Time.deltaTime;

        float energy = FabricationEnergy * progress;
        // If the reactor cannot cover this frame's cost, the whole frame's progress is skipped.
        if (Ship.Reactor.Energy < energy)return;
        Ship.Reactor.DrawEnergy(energy);

        fabricationCharge += progress;
        // At most one missile is produced per frame, and progress above 1 carries over.
        if (fabricationCharge > 1) {
            Ship.Commodities.Missiles++;
            fabricationCharge--;
        }
    }

    public float EvaluateTarget(ShipModule module) {
        return 0;
    }

    public bool ValidSelection(ISecondaryTarget candidate) {
        // Rejects null candidates, missing or dead health, friendly owners, targets the ship
        // cannot see, and anything beyond Range.
        if (candidate == null || candidate.TargetHealth == null || !candidate.TargetHealth.IsAlive)return false;
        if (Ship.Owner.IsFriend(candidate.TargetHealth.Owner))return false;
        if (!VisibilityManager.CanShipSee(Ship, candidate.Visible))return false;
        float dist = Vector3.Distance(Ship.Position, candidate.Position);
        if (dist > Range)return false;
        return true;
    }
}
