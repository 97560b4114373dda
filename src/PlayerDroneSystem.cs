/*
 * Drone-carrier secondary weapon. The ship's DRONES commodity holds the drones ready to launch. It
 * is built up over time from titanium and spent one drone per launch at a ship target. Each frame
 * it trims stock above MaxDrones with a titanium refund and counts the drones already out from the
 * modules' squadrons. It then launches on a timer that runs faster with more modules and advances
 * the build progress that turns titanium into drones. Launches cycle through the modules in turn.
 */
using UnityEngine;
public class PlayerDroneSystem : ShipSystem<PlayerDroneModule>, ISecondaryWeapon {

    /// <summary>
    /// The launch timer advances this much per second per module; with two modules it fills to 1 in
    /// about 1/6 s.
    /// </summary>
    public const float LAUNCH_RATE = 3;

    // Unit->Unit interactions
    public float alignmentWeight = 1;
    public float separationWeight = 1;
    public float targetWeight = 1;
    public float separationRadius = 10;

    // Unit physics
    public float fighterTurn = 1f;

    // Unit behavior
    public float attackPeriod = 5;

    /// <summary>
    /// Round-robin position in modules for the next launch.
    /// </summary>
    private int moduleIndex;
    private float buildProgress;
    /// <summary>
    /// Rebuilt each Update as the sum of the modules' SquadronCount.
    /// </summary>
    private int dronesOut;
    private float launchTimer;

    /// <summary>
    /// Last target seen while firing. It is kept after Target is cleared, so launches go on while
    /// Firing stays on.
    /// </summary>
    private ISecondaryTarget _launchTarget;

    public int MaxDrones {
        get { return Ship.Stats.GetStatValue(Stat.DRONES_PER_MODULE) * modules.Count; }
    }

    public int AvailableDrones {
        get { return Ship.Commodities.GetCurrent(Commodity.DRONES); }
    }

    public int TotalDrones {
        get {
            return AvailableDrones + dronesOut;
        }
    }

    public float DroneSpeed {
        get { return Ship.Stats.GetStatValue(Stat.DRONES_SPEED); }
    }

    public float DroneDamage {
        // The stat is in hundredths, so 150 gives 1.5.
        get { return Ship.Stats.GetStatValue(Stat.DRONES_DAMAGE) * 0.01f; }
    }

    public int DroneHealth {
        get { return Ship.Stats.GetStatValue(Stat.DRONES_HEALTH); }
    }

    public float FlightTime {
        get { return Ship.Stats.GetStatValue(Stat.DRONES_FLIGHT_TIME); }
    }

    public int DroneBuildCost {
        get { return Ship.Stats.GetStatValue(Stat.DRONES_BUILD_COST); }
    }

    public bool SufficientResources {
        get {
            return Ship.Commodities.GetCurrent(Commodity.TITANIUM) >= DroneBuildCost;
        }
    }

    public void AddDrone() {
        // The cap counts only drones in stock, not those already out.
        if (AvailableDrones < MaxDrones) {
            Ship.Commodities.Adjust(Commodity.DRONES, 1);
        }
    }

    public string WeaponName {
        get { return "Drones"; }
    }

    public bool ShipHas {
        get {
            return modules.Count > 0;
        }
    }

    public bool Firing {
        get;
        set;
    }

    public float Range {
        get { return 1000; }
    }

    public ISecondaryTarget Target {
        get;
        set;
    }

    public ISecondaryTarget LaunchTarget {
        get { return _launchTarget; }
    }

    // Update is called once per frame
    void Update () {
        if (!GameManager.IsPaused) {
            // When stock exceeds MaxDrones, the excess is removed and refunded at DroneBuildCost
            // titanium each. This only happens while the game is not paused.
            if (AvailableDrones > MaxDrones) {
                int excess = AvailableDrones - MaxDrones;
                Ship.Commodities.Adjust(Commodity.DRONES, -excess);
                Ship.Commodities.Adjust(Commodity.TITANIUM, excess * DroneBuildCost);
            }
        }
        if (!HasModules)return;
        float squadSize = Ship.Stats.GetStatValue(Stat.DRONES_PER_MODULE);
        float squadProductionRate = Ship.Stats.GetStatValue(Stat.DRONES_PRODUCTION_100) * 0.01f;
        float squadLaunchRate = 0;
        int squadCount = 0;
        // Production starts from a base 0.03 per second, and each module adds its efficacy times
        // the stat in hundredths. A stat of 10 with two full-efficacy modules gives 0.03 + 0.2 =
        // 0.23.
        float droneProductionRate = 0.03f;
        dronesOut = 0;
        foreach (PlayerDroneModule module in modules) {
            squadLaunchRate += squadSize * module.Efficacy;
            squadCount += module.SquadronCount;
            droneProductionRate += squadProductionRate * module.Efficacy;
            dronesOut += module.SquadronCount;
        }
        // The launch target is only replaced while firing at a non-null Target.
        if (Firing && Target != null) {
            _launchTarget = Target;
        }
        // Launch drone squadrons
        if (launchTimer < 1) {
            // Once the timer reaches 1, that frame makes one launch attempt and resets the timer
            // to 0, whether or not a drone was launched.
            launchTimer += Time.deltaTime * LAUNCH_RATE * modules.Count;
        } else {
            // Only ships are launched at, and each launch needs a drone in stock.
            if (Firing && _launchTarget != null && AvailableDrones > 0 && _launchTarget is Ship) {
                LaunchDrone((Ship)_launchTarget);
            }
            launchTimer = 0;
        }
        // Use titanium to produce drones.
        if (AvailableDrones + dronesOut < MaxDrones) {
            // Building happens only while stock plus drones out is below MaxDrones. At the 0.23
            // rate above, progress takes about 4.3 s to reach 1.
            if (buildProgress < 1) {
                buildProgress += droneProductionRate * Time.deltaTime;
            } else {
                // Needs at least the cost in titanium; progress is kept until it can pay.
                if (Ship.Commodities.GetCurrent(Commodity.TITANIUM) >= DroneBuildCost) {
                    Ship.Commodities.Adjust(Commodity.TITANIUM, -DroneBuildCost);
                    AddDrone();
                    buildProgress = 0;
                }
            }
        }
    }

    void LaunchDrone(ISecondaryTarget target) {
        // The index is wrapped before use, so it stays valid if the module list shrinks.
        if (moduleIndex >= modules.Count)moduleIndex = 0;
        PlayerDroneModule module = modules[moduleIndex];
        module.Launch(target);
        Ship.Commodities.Adjust(Commodity.DRONES, -1);
        moduleIndex++;
    }

    public bool ValidSelection(ISecondaryTarget candidate) {
        // A null candidate fails the type test first. There is no range, friend or visibility
        // check, only a living ship.
        if (!(candidate is Ship))return false;
        if (candidate == null)return false;
        if (candidate.TargetHealth == null) return false;
        if (!candidate.TargetHealth.IsAlive) return false;
        return true;
    }
}
