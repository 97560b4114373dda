/*
 * Plasma turret weapon. Each frame it recomputes the fire rate from module efficacy and a stat in
 * hundredths, builds a fire charge, and while Firing fires as many shots as the charge and reactor
 * energy allow. Shots rotate through the modules, aim at FireTarget and carry damage and range
 * from stats. Each shot draws energy from the reactor, ten percent less with the PLASMA_EFFICIENCY
 * tech. RefreshModules resets the charge and gives each turret a cooling boost for its empty
 * neighbour slots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TurretSystem : ShipSystem<TurretModule>
{
    /// <summary>
    /// Seconds of charge toward the next shot; each shot spends 1 / FireRate.
    /// </summary>
    private float fireCharge;

    private int fireIndex;

    [NonSerialized]
    private float fireRate;

	public bool Firing
    {
		get;
		set;
    }

	public Vector3 FireTarget
    {
		get;
		set;
    }

    public float FireRate {
        get { return fireRate; }
    }

    public float EnergyPerShot {
        get { return Ship.Stats.GetStatValue(Stat.PLASMA_ENERGY_100) / 100f; }
    }

    public float Damage {
        get {
            return Ship.Stats.GetStatValue(Stat.PLASMA_DAMAGE);
        }
    }

    public float Range {
        get
        {
            if (Ship.IsPlayerEnemy) {
                return Ship.Stats.GetStatValue(Stat.PLASMA_RANGE) * Mathf.Pow(GameManager.Difficulty, 0.2f);
            } else {
                return Ship.Stats.GetStatValue(Stat.PLASMA_RANGE);
            }
        }
    }

    public float ProjectileSpeed {
        get
        {
            return Ship.Stats.GetStatValue(Stat.PLASMA_SPEED);
        }	
    }

    public bool IsReadyToFire {
        get {
            if (FireRate == 0)
                return false;
            if (Ship.Reactor.Energy < EnergyPerShot)
                return false;
            // The comparison is strict, so a charge of exactly one interval does not fire.
            return fireCharge > 1 / FireRate;
        }
    }

    public float PredictedDPS {
        get {
            float dps = 0;
            float rateBonus = Ship.Stats.GetStatValue(Stat.PLASMA_FIRE_RATE_100) * 0.01f;

            // Uses the same rate sum as Update, multiplied by Damage.
            foreach (TurretModule module in modules) {
                dps += rateBonus * module.Efficacy;
            }
            return dps * Damage;
        }
    }

    // Update is called once per frame
    void Update()
    {
        fireRate = 0;
        // A stat of 200 with two full-efficacy modules gives 4 shots per second, one per 0.25 s of
        // charge.
        float rateBonus = Ship.Stats.GetStatValue(Stat.PLASMA_FIRE_RATE_100) * 0.01f;
        foreach (TurretModule module in modules) {
            fireRate += rateBonus * module.Efficacy;
        }
        if (fireRate <= 0)return;
        // Charge is only added below one interval, so idle time banks about one shot.
        if (fireCharge < 1 / fireRate) {
            fireCharge += Time.deltaTime;
        }
        if (Firing) {
            // The loop ends once the charge is no longer above one interval or the reactor cannot
            // pay EnergyPerShot; a long frame can fire more than one shot.
            while(IsReadyToFire) {
                Fire();
            }
        }
    }

    public override void RefreshModules(ICollection<ShipModule> moduleValues) {
        base.RefreshModules(moduleValues);
        fireCharge = 0;
        foreach (TurretModule module in modules) {
            // Six neighbour slots are assumed, and each empty one adds 0.1, so a turret with two
            // neighbours gets 0.4.
            int neighbors = 6;
            neighbors -= Shipbuilder.GetNeighbors(Ship, module.coordinates).Count;
            module.coolingBoost = 0.1f * neighbors;
        }
    }

    public void Fire(Vector3 targetPos) {
        // The target passed here stays in FireTarget for later shots fired from Update.
        if (IsReadyToFire) {
            FireTarget = targetPos;
            Fire();
        }
    }

    private void Fire() {
        if (fireIndex >= modules.Count)fireIndex = 0;
        TurretModule module = modules[fireIndex];
        fireIndex++;
        Projectile projectile = module.Fire(FireTarget);
        projectile.damage = Damage;
        projectile.Range = Range;
        fireCharge -= 1 / FireRate;
        if (Ship.Owner.Team.HasTech("PLASMA_EFFICIENCY")) {
            Ship.Reactor.DrawEnergy(EnergyPerShot * 0.9f);
        } else {
            Ship.Reactor.DrawEnergy(EnergyPerShot);
        }
    }
}
