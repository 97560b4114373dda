/*
 * Ship energy store. Each frame it recomputes capacity and production from stats, difficulty and
 * reactor modules. It then adds production, adds solar energy from the nearest star within
 * MAX_SOLAR_RANGE, and caps the total at MaxEnergy. Other systems take energy through DrawEnergy,
 * which lets it fall to -10.
 */
using UnityEngine;

public class ReactorSystem : ShipSystem<ReactorModule>
{
    public const float MAX_SOLAR_RANGE = 300;

    /// <summary>
    /// Public field: writing it directly skips the cap that the Energy setter applies.
    /// </summary>
    public float _energy;

    private float production;
    private float reserves;

    public float Energy 
    {
        get { return _energy; }
        set {
            _energy = value;
            if (_energy > MaxEnergy) {
                _energy = MaxEnergy;
            }
        }
    }

    public float EnergyProduction {
        get { return production; }
    }

    public float MaxEnergy {
        get { return reserves; }
    }

    public float EnergyPercent {
        get {
            // Measured against the bare ENERGY_RESERVES stat rather than MaxEnergy and capped at
            // 1; negative energy gives a negative percent.
            if (_energy > Ship.Stats.GetStatValue(Stat.ENERGY_RESERVES))return 1;
            return _energy / Ship.Stats.GetStatValue(Stat.ENERGY_RESERVES); 
        }
    }

    void Start() 
    {
        UpdateStats();
        // The reactor starts full, using the capacity UpdateStats has just computed.
        _energy = MaxEnergy;
    }

    // Update is called once per frame
    void Update () {
        UpdateStats();
        _energy += EnergyProduction * Time.deltaTime;

        float solarResource = Ship.Stats.GetStatValue(Stat.ENERGY_SOLAR) * 0.01f;
        if (solarResource > 0) {
            Star foundStar = null;
            // Only stars closer than MAX_SOLAR_RANGE count, and the closest one wins.
            float bestDistance = MAX_SOLAR_RANGE;
            foreach (PersistentObject po in GameWorld.ActivePersistents) {
                if (po is Star) {
                    float distance = Vector3.Distance(Ship.Position, po.Position);
                    if (distance < bestDistance) {
                        foundStar = po as Star;
                        bestDistance = distance;
                    }
                }
            }
            if (foundStar != null) {
                // MoveTowards(1, 0, d/300) is 1 - d/300, so a star 150 units away yields half the
                // solar stat (in hundredths) per second.
                float solarAbundancy = Mathf.MoveTowards(1, 0, bestDistance / MAX_SOLAR_RANGE) * solarResource;
                _energy += solarAbundancy * Time.deltaTime;
            }
        }
        // Production and solar are added first, then the total is capped once.
        if (_energy > MaxEnergy) {
            _energy = MaxEnergy;
        }
    }

    void UpdateStats() 
    {
        reserves = Ship.Stats.GetStatValue(Stat.ENERGY_RESERVES);
        production = Ship.Stats.GetStatValue(Stat.ENERGY_PRODUCTION_100) * 0.01f;

        // NPC bonus
        if (Ship.IsPlayerEnemy) 
        {
            // Difficulty 2 scales both values by about 1.26.
            reserves *= Mathf.Pow(GameManager.Difficulty, 0.33f);
            production *= Mathf.Pow(GameManager.Difficulty, 0.33f);
        }

        // Module contributions are added after the difficulty scaling, so they are not scaled.
        float moduleBaseReserve = Ship.Stats.GetStatValue(Stat.ENERGY_REACTOR_RESERVES);
        float moduleBaseProduction = Ship.Stats.GetStatValue(Stat.ENERGY_REACTOR_PROD_100) * 0.01f;
        foreach (ReactorModule module in modules) {
            reserves += module.Efficacy * moduleBaseReserve;
            production += module.Efficacy * moduleBaseProduction;
        }
    }

    public void DrawEnergy(float amount) {
        _energy -= amount;
        // Overdrawing leaves a deficit of up to 10 that production must repay first.
        if (_energy < -10) {
            _energy = -10; // this should force it to recharge
        }
    }
}
