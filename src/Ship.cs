/*
 * Builds a physical ship from ShipModule children keyed by hex coordinates, and runs its health,
 * repair, collapse, collision damage, threat scoring, visibility, saving and death. RefreshBuild
 * is the main rebuild: it rescans moduleContainer, sets the rigidbody's mass, centre of mass and
 * drag, subscribes to each module's health events, hands the module set to every subsystem, then
 * recomputes threat. Update sums module health into currentHealth, which OnCollisionEnter later
 * reads. Module deaths go through OnModuleKilled, which breaks off orphaned modules and then
 * either kills the ship or rebuilds it. ShipData holds the saved module list, and ShipBlueprint
 * turns module build costs into one weighted cost figure.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Linq;


// Ship.cs - Main Ship Script
public class Ship : PersistentObject, ISecondaryTarget
{
    /// <summary>
    /// Applied to the rigidbody on every RefreshBuild, so any drag set elsewhere is overwritten at
    /// the next rebuild.
    /// </summary>
    public const float ANGULAR_DRAG = 16;
    public const float DRAG = 0.59f;

    /// <summary>
    /// Collision impulse, after mass scaling, must exceed COLLISION_MIN_IMPULSE to do damage, and
    /// only the excess is multiplied by COLLISION_DAMAGE. Example: impulse 170 gives an excess of
    /// 100, and 0.01 * 100 / 0.02 fixedDeltaTime gives a force of 50.
    /// </summary>
    public const float COLLISION_MIN_IMPULSE = 70;
    public const float COLLISION_DAMAGE = 0.01f;
    /// <summary>
    /// RefreshBuild and RefreshThreatLevel walk this transform's children to find modules, and
    /// AddModule reparents new modules under it.
    /// </summary>
    public Transform moduleContainer;
    /// <summary>
    /// Written by Update as the share of health left above the collapse point, times the bridge's
    /// health percent; it is 0 when there is no bridge.
    /// </summary>
    public float hullIntegrity;
    /// <summary>
    /// Sum of each child module's ThreatLevel times threatMultiplier, kept alongside the
    /// offense/defense score in threatModel.
    /// </summary>
    public float oldThreatModel;
    public float threatModel;
    /// <summary>
    /// RefreshBuild gives every module's Dropper this type. When bridgeDropTypes has entries, the
    /// bridge instead gets one picked at random on each rebuild.
    /// </summary>
    public DropType dropType;
    public List<DropType> bridgeDropTypes;

    /// <summary>
    /// Reads only the x axis and always writes a uniform scale. The setter clamps values below 0.01
    /// up to 0.01 and logs an error. Radius, visibility and death-effect size all scale by this
    /// value.
    /// </summary>
    public float Scale
    {
        get
        {
            return transform.localScale.x;
        }
        set
        {
            float s = value;
            if (s < 0.01f)
            {
                Debug.LogError("Scale too low, setting to 0.01f");
                s = 0.01f;
            }
            transform.localScale = new Vector3(s, s, s);
        }
    }

    /// <summary>
    /// Sum of module sizes set by RefreshTotalHealth; it stays 0 until that runs.
    /// </summary>
    public int Size { get { return size; } }

    /// <summary>
    /// Set at the very end of Update. It is skipped outside IN_GAME and when hullCollapse &lt;= 0,
    /// so it can be out of date in those cases.
    /// </summary>
    public float Speed { get { return _speed; } }

    private Owner _owner;
    /// <summary>
    /// Cached on first access. It can still be null when no Owner component exists, which is why
    /// callers such as Update and RefreshBuild check it.
    /// </summary>
    public Owner Owner
    {
        get
        {
            if (_owner == null)
            {
                _owner = GetComponent<Owner>();
            }
            return _owner;
        }
    }

    /// <summary>
    /// Refreshed only in SlowUpdate and false until the first SlowUpdate runs.
    /// </summary>
    private bool _playerEnemyCached;
    public bool IsPlayerEnemy { get { return _playerEnemyCached; } }

    public override bool IsPermanent => false;

    /// <summary>
    /// Fraction of totalHealth below which Update kills the bridge. A value of 0 or less turns off
    /// both repair and collapse. Example: 0.5 with 1000 total health collapses the ship once the
    /// modules hold less than 500.
    /// </summary>
    public float hullCollapse = 0.5f;

    private EntityStats _stats;
    /// <summary>
    /// This getter and most subsystem getters below find or add the component, so they never return
    /// null and a first read can attach a new component to the ship.
    /// </summary>
    public EntityStats Stats
    {
        get
        {
            if (_stats == null)
            {
                _stats = GetComponent<EntityStats>();
            }

            if (_stats == null)
            {
                _stats = gameObject.AddComponent<EntityStats>();
            }

            return _stats;
        }
    }

    private ShipCommodities _commodities;
    public ShipCommodities Commodities
    {
        get
        {
            if (_commodities == null)
            {
                _commodities = GetComponent<ShipCommodities>();
            }

            if (_commodities == null)
            {
                _commodities = gameObject.AddComponent<ShipCommodities>();
            }
            return _commodities;
        }
    }

    /// <summary>
    /// Only looked up, never added, so a ship object without a Rigidbody makes RefreshBuild and
    /// Update fail on Rigid.
    /// </summary>
    protected Rigidbody _rigid;
    public Rigidbody Rigid
    {
        get
        {
            if (_rigid == null)
            {
                _rigid = GetComponent<Rigidbody>();
            }
            return _rigid;
        }
    }

    /// <summary>
    /// Write-only. It affects only modules already in the map, so modules picked up by a later
    /// RefreshBuild keep their own setting.
    /// </summary>
    public bool CollidersEnabled
    {
        set
        {
            foreach (ShipModule module in modules.Values)
            {
                module.CollisionsDisabled = !value;
            }
        }
    }

    /// <summary>
    /// Filled only by RefreshBuild from moduleContainer's children. AddModule parents a module but
    /// does not insert it, so a new module appears here after the next rebuild.
    /// </summary>
    private Dictionary<HexCoordinates, ShipModule> modules = new Dictionary<HexCoordinates, ShipModule>();

    private float _speed;

    /// <summary>
    /// Captured once in Awake; RefreshBuild multiplies mass by it, so later Scale changes do not
    /// change mass.
    /// </summary>
    private float _normalScale;

    /// <summary>
    /// Largest local distance of any module from the container origin. Radius adds 0.5 and scales
    /// the result: a farthest module at 3 with Scale 2 gives (3 + 0.5) * 2 = 7.
    /// </summary>
    private float _radius;

    private AlienInteractable _alienInteractable;
    public AlienInteractable AlienInteractable { get { return _alienInteractable; } }

    public float Radius { get { return (_radius + 0.5f) * Scale; } }
    public float threatMultiplier = 1;

    private CommandSystem _commandSystem;
    public CommandSystem CommandSystem
    {
        get
        {
            if (_commandSystem == null)
            {
                _commandSystem = GetComponent<CommandSystem>();
            }

            if (_commandSystem == null)
            {
                _commandSystem = gameObject.AddComponent<CommandSystem>();
            }
            return _commandSystem;
        }
    }

    private CrewSystem _crewSystem;
    public CrewSystem CrewSystem
    {
        get
        {
            if (_crewSystem == null)
            {
                _crewSystem = GetComponent<CrewSystem>();
            }

            if (_crewSystem == null)
            {
                _crewSystem = gameObject.AddComponent<CrewSystem>();
            }
            return _crewSystem;
        }
    }

    private ReactorSystem _reactorSystem;
    public ReactorSystem Reactor
    {
        get
        {
            if (_reactorSystem == null)
            {
                _reactorSystem = GetComponent<ReactorSystem>();
            }
            if (_reactorSystem == null)
            {
                _reactorSystem = gameObject.AddComponent<ReactorSystem>();
            }
            return _reactorSystem;
        }
    }

    private EngineSystem _engineSystem;
    public EngineSystem Engines
    {
        get
        {
            if (_engineSystem == null)
            {
                _engineSystem = GetComponent<EngineSystem>();
            }
            if (_engineSystem == null)
            {
                _engineSystem = gameObject.AddComponent<EngineSystem>();
            }
            return _engineSystem;
        }
    }

    private StabilizerSystem _stabilizerSystem;
    public StabilizerSystem Stabilizers
    {
        get
        {
            if (_stabilizerSystem == null)
            {
                _stabilizerSystem = GetComponent<StabilizerSystem>();
            }
            if (_stabilizerSystem == null)
            {
                _stabilizerSystem = gameObject.AddComponent<StabilizerSystem>();
            }
            return _stabilizerSystem;
        }
    }

    private ArmorSystem _armorSystem;
    public ArmorSystem Armor
    {
        get
        {
            if (_armorSystem == null)
            {
                _armorSystem = GetComponent<ArmorSystem>();
            }
            if (_armorSystem == null)
            {
                _armorSystem = gameObject.AddComponent<ArmorSystem>();
            }
            return _armorSystem;
        }
    }

    private CargoSystem _cargoSystem;
    public CargoSystem Cargo
    {
        get
        {
            if (_cargoSystem == null)
            {
                _cargoSystem = GetComponent<CargoSystem>();
            }
            if (_cargoSystem == null)
            {
                _cargoSystem = gameObject.AddComponent<CargoSystem>();
            }
            return _cargoSystem;
        }
    }

    private SurveySystem _surveySystem;
    public SurveySystem Surveyor
    {
        get
        {
            if (_surveySystem == null)
            {
                _surveySystem = GetComponent<SurveySystem>();
            }
            if (_surveySystem == null)
            {
                _surveySystem = gameObject.AddComponent<SurveySystem>();
            }
            return _surveySystem;
        }
    }

    private TurretSystem _turretSystem;
    private BeamSystem _beamSystem;
    /// <summary>
    /// Unlike most subsystem getters, Beams only looks for the component and never adds one, so it
    /// may return null; callers check it.
    /// </summary>
    public BeamSystem Beams
    {
        get
        {
            if (_beamSystem == null)
            {
                _beamSystem = GetComponent<BeamSystem>();
            }
            return _beamSystem;
        }
    }

    public TurretSystem Turrets
    {
        get
        {
            if (_turretSystem == null)
            {
                _turretSystem = GetComponent<TurretSystem>();
            }
            if (_turretSystem == null)
            {
                _turretSystem = gameObject.AddComponent<TurretSystem>();
            }
            return _turretSystem;
        }
    }

    private MissileSystem _missileSystem;
    public MissileSystem Missiles
    {
        get
        {
            if (_missileSystem == null)
            {
                _missileSystem = GetComponent<MissileSystem>();
            }
            if (_missileSystem == null)
            {
                _missileSystem = gameObject.AddComponent<MissileSystem>();
            }
            return _missileSystem;
        }
    }

    private FighterSystem _fighterSystem;
    /// <summary>
    /// Fighters is lookup-only like Beams and may be null.
    /// </summary>
    public FighterSystem Fighters
    {
        get
        {
            if (_fighterSystem == null)
            {
                _fighterSystem = GetComponent<FighterSystem>();
            }
            return _fighterSystem;
        }
    }

    private PlayerDroneSystem _playerDroneSystem;
    /// <summary>
    /// This and the following optional systems are cached in Awake and never added. RefreshBuild
    /// looks up Stealth, Shields, Hopper, Havok and Axial again, but not Drones.
    /// </summary>
    public PlayerDroneSystem Drones { get { return _playerDroneSystem; } }

    private StealthSystem _stealthSystem;
    public StealthSystem Stealth { get { return _stealthSystem; } }

    private ShieldSystem _shieldSystem;
    public ShieldSystem Shields { get { return _shieldSystem; } }

    private HopperSystem _hopperSystem;
    public HopperSystem Hopper { get { return _hopperSystem; } }

    private HavokSystem _havokSystem;
    public HavokSystem Havok { get { return _havokSystem; } }

    private AxialSystem _axialSystem;
    public AxialSystem Axial { get { return _axialSystem; } }

    /// <summary>
    /// The bridge is whatever module sits at the origin hex. Its death, or its absence after a
    /// module loss, ends the ship in OnModuleKilled.
    /// </summary>
    public ShipModule Bridge { get { return GetModuleAt(HexCoordinates.Origin); } }

    /// <summary>
    /// Health of the bridge module, or null when there is none.
    /// </summary>
    public Health TargetHealth
    {
        get
        {
            ShipModule bridge = GetModuleAt(HexCoordinates.Origin);
            if (bridge != null)
            {
                return bridge.Health;
            }
            return null;
        }
    }

    /// <summary>
    /// A live view of the dictionary values, not a copy; RefreshBuild clears and refills it, so do
    /// not hold it across a rebuild.
    /// </summary>
    public ICollection<ShipModule> Modules
    {
        get
        {
            return modules.Values;
        }
    }

    private void Awake()
    {
        // Scale is recorded here before anything can resize the ship, so the Rigidbody mass stays
        // based on the authored size.
        _normalScale = transform.localScale.x;
        _alienInteractable = GetComponent<AlienInteractable>();
        _stealthSystem = GetComponent<StealthSystem>();
        _shieldSystem = GetComponent<ShieldSystem>();
        _hopperSystem = GetComponent<HopperSystem>();
        _havokSystem = GetComponent<HavokSystem>();
        _axialSystem = GetComponent<AxialSystem>();
        _playerDroneSystem = GetComponent<PlayerDroneSystem>();
    }

    protected override void Start()
    {
        base.Start();

        // Visible is compared to null but the new component is stored in _visible; both come from
        // the base class.
        if (Visible == null)
        {
            _visible = gameObject.AddComponent<Visible>();
        }

        // RefreshBuild must run first, because RefreshTotalHealth sums the module map it fills and
        // MaxEnergy depends on the reactor's refreshed modules.
        RefreshBuild();
        RefreshTotalHealth();
        Reactor.Energy = Reactor.MaxEnergy;
    }

    protected override void FirstUpdate()
    {
        base.FirstUpdate();

        // Crew is filled in the first update rather than in Start, after RefreshBuild has
        // registered the modules' stat modifiers that feed MAX_CREW.
        Commodities.SetCurrent(Commodity.CREW, Stats.GetStatValue(Stat.MAX_CREW));
    }

    protected override void Update()
    {
        base.Update();

        // currentHealth is summed before the context check, as OnCollisionEnter compares collision
        // forces against it in any context and for any hullCollapse.
        currentHealth = 0;
        // Runs before the IN_GAME and hullCollapse returns, so currentHealth stays current in
        // every context.
        foreach (ShipModule module in modules.Values)
        {
            currentHealth += module.Health.current;
        }
        if (GameManager.Context != GameManager.GameContext.IN_GAME)
        {
            return;
        }
        if (hullCollapse <= 0)
        {
            return;
        }

        // The three sources are added, scaled by 0.01 and applied per second. Example: rate 10,
        // plus 5 crew at 2 each, plus 20 modules at 0.5 each, gives 30 * 0.01 = 0.3 health per
        // second. A player-team ship also scales this by morale.
        float repairRate = Stats.GetStatValue(Stat.REPAIR_RATE_100);
        float crewRate = Stats.GetStatValue(Stat.CREW_REPAIR_100) * Commodities.Crew;
        float moduleRate = Stats.GetStatValue(Stat.MODULE_REPAIR_100) * modules.Count;

        float repairAmmount = (repairRate + crewRate + moduleRate) * 0.01f * Time.deltaTime;
        if ((Owner != null) && (Owner.teamId == TeamId.PLAYER))
        {
            repairAmmount *= Player.MoraleModifier;
        }

        // Only the single most damaged module is repaired each frame. Ties keep the first one
        // found, and undamaged ships repair nothing.
        ShipModule moduleToRepair = null;
        float moduleDamage = 0;
        foreach (ShipModule module in modules.Values)
        {
            float damage = module.Health.maxHealth - module.Health.current;
            if (damage > moduleDamage)
            {
                moduleToRepair = module;
                moduleDamage = damage;
            }
        }

        if (moduleToRepair != null)
        {
            moduleToRepair.Health.Repair(repairAmmount);
        }

        // totalHealth is set from max health by RefreshTotalHealth and is not updated by
        // RefreshBuild, so lost modules count as zero in this ratio. Example: 5 of 10 modules at
        // 100 gone gives 500 / 1000 = 0.5.
        float hullOk = (currentHealth / totalHealth);
        if (hullOk < hullCollapse)
        {
            ShipModule bridge = GetModuleAt(HexCoordinates.Origin);
            if (bridge != null)
            {
                bridge.Health.Kill();
            }
        }

        if (Bridge != null && Bridge.Health != null)
        {
            // Rescales the margin above collapse to 0..1 and weights it by bridge health. Example:
            // hullOk 0.75, hullCollapse 0.5, bridge at 0.8 gives (0.25 / 0.5) * 0.8 = 0.4.
            hullIntegrity = ((hullOk - hullCollapse) / (1.0f - hullCollapse)) * Bridge.Health.HealthPercent;
        }
        else
        {
            hullIntegrity = 0;
        }

        // The edge radar icon uses the enemy flag cached in SlowUpdate, so its colour can lag team
        // changes by one slow tick.
        if (EdgedarTarget != null)
        {
            if (IsPlayerEnemy)
            {
                EdgedarTarget.iconColor = Manager<TeamManager>.Instance.enemyColor;
            }
            else
            {
                EdgedarTarget.iconColor = Manager<TeamManager>.Instance.friendlyColor;
            }
        }
        _speed = Rigid.velocity.magnitude;
    }

    protected override void SlowUpdate()
    {
        base.SlowUpdate();
        if (Engines != null)
        {
            // The deep-space boost is recalculated only for the player's ship; Engines is never
            // null because its getter adds the component.
            if (this == Player.PlayerShip)
            {
                Engines.CalculateDeepSpaceBoost();
            }
        }
        // The enemy flag is cached here because IsPlayerEnemy is read every frame by Update.
        _playerEnemyCached = Player.Team.IsEnemy(Owner);
    }

    /** Module management **/

    public float totalHealth;
    private int size;

    public void RepairFully()
    {
        // Sets current health directly instead of calling Repair.
        foreach (ShipModule module in Modules)
        {
            module.Health.current = module.Health.maxHealth;
        }
    }

    public void AddModule(ShipModule module, HexCoordinates coordinates)
    {
        // A taken coordinate is rejected with an error and the module is left untouched and
        // unparented.
        if (modules.ContainsKey(coordinates))
        {
            Debug.LogError("Already module at " + coordinates + " (" + modules[coordinates] + ")");
            return;
        }
        module.coordinates = coordinates;

        module.transform.parent = moduleContainer;
        module.transform.localRotation = Quaternion.identity;
        // The local position comes from the shipbuilder's grid cell for these coordinates, so the
        // ship's layout follows that grid's spacing.
        module.transform.localPosition = Manager<Shipbuilder>.Instance.shipGrid.GetCellPosition(coordinates);
        module.transform.localScale = new Vector3(1, 1, 1);

        // The stat modifier is registered right away, but the module joins the module map only at
        // the next RefreshBuild.
        if (module is IStatModifier)
        {
            Stats.AddStatModifier((IStatModifier)module);
        }
    }

    public void RemoveModule(ShipModule module)
    {
        if (module == null)
        {
            Debug.LogWarning("Cannot remove null module");
            return;
        }

        // The removed flag makes RefreshBuild skip this module while it is still a child of the
        // container. The OnDamage subscription is not removed here.
        module.removed = true;
        modules.Remove(module.coordinates);
        if (module.Health != null)
        {
            module.Health.OnKilled -= OnModuleKilled;
        }

        if ((module is IStatModifier) && (Stats != null))
        {
            Stats.RemoveStatModifier((IStatModifier)module);
        }
    }

    public ShipModule GetModuleAt(HexCoordinates coordinates)
    {
        // Returns the module even when it is dead; HasModuleAt below additionally requires it to
        // be alive.
        if (modules.ContainsKey(coordinates))
        {
            return modules[coordinates];
        }

        return null;
    }

    public bool HasModuleAt(HexCoordinates coord)
    {
        if (modules.ContainsKey(coord))
        {
            return modules[coord].IsAlive;
        }

        return false;
    }

    public void RefreshBuild()
    {
        float mass = 0;

        // These optional systems may be added after Awake, so they are looked up again here while
        // still null.
        if (_stealthSystem == null)
        {
            _stealthSystem = GetComponent<StealthSystem>();
        }

        if (_shieldSystem == null)
        {
            _shieldSystem = GetComponent<ShieldSystem>();
        }

        if (_hopperSystem == null)
        {
            _hopperSystem = GetComponent<HopperSystem>();
        }

        if (_havokSystem == null)
        {
            _havokSystem = GetComponent<HavokSystem>();
        }

        if (_axialSystem == null)
        {
            _axialSystem = GetComponent<AxialSystem>();
        }

        // The map is rebuilt from scratch in child order. With duplicate coordinates the first
        // child wins and later ones are logged and skipped.
        modules.Clear();
        Vector3 centerOfMass = Vector3.zero;
        _radius = 0;
        foreach (Transform child in moduleContainer)
        {
            ShipModule module = child.GetComponent<ShipModule>();
            if (module == null)
            {
                Debug.LogWarning("Module container contains non-module child");
                continue;
            }

            if (module.removed)
            {
                continue;
            }

            if (modules.ContainsKey(module.coordinates))
            {
                Debug.LogError("Multiple modules with same coordinates: " + module.coordinates);
                continue;
            }

            if (module is IStatModifier)
            {
                Stats.AddStatModifier((IStatModifier)module);
            }

            // Centre of mass and radius use positions local to moduleContainer.
            modules[module.coordinates] = module;
            mass += module.mass;
            centerOfMass += module.transform.localPosition;
            module.Health.armorRating = Stats.GetStatValue(Stat.ARMOR);
            if (module.transform.localPosition.magnitude > _radius)
            {
                _radius = module.transform.localPosition.magnitude;
            }

            // Unsubscribing before subscribing keeps exactly one handler per module across
            // repeated rebuilds. OnDamage below does the same.
            module.Health.OnKilled -= OnModuleKilled;
            module.Health.OnKilled += OnModuleKilled;
            module.Dropper.dropType = dropType;

            // Bridge reads the map, which already holds this module, so this is true only for the
            // module at the origin.
            if ((module == Bridge) && (bridgeDropTypes.Count > 0))
            {
                DropType bridgeDrop = bridgeDropTypes[Random.Range(0, bridgeDropTypes.Count)];
                module.Dropper.dropType = bridgeDrop;
            }

            module.Health.OnDamaged -= OnDamage;
            module.Health.OnDamaged += OnDamage;

            if ((Owner != null) && (Owner.teamId != TeamId.PLAYER))
            {
                // Set only when an Owner exists and is not the player team; player modules and
                // ownerless ships keep their own colliderDeactivate value.
                module.Health.colliderDeactivate = 0;
            }
        }

        // Averages module positions. With no modules the centre of mass stays at zero and no
        // division happens.
        if (modules.Count != 0)
        {
            centerOfMass /= modules.Count;
        }
        Rigid.centerOfMass = centerOfMass;
        Rigid.mass = mass * _normalScale;
        Rigid.angularDrag = ANGULAR_DRAG;
        Rigid.drag = DRAG;

        // These nine getters add their component when missing, so they are called without null
        // checks; the systems after them are optional.
        CommandSystem.RefreshModules(modules.Values);
        Reactor.RefreshModules(modules.Values);
        Engines.RefreshModules(modules.Values);
        Stabilizers.RefreshModules(modules.Values);
        Armor.RefreshModules(modules.Values);
        Cargo.RefreshModules(modules.Values);
        Surveyor.RefreshModules(modules.Values);
        Turrets.RefreshModules(modules.Values);
        Missiles.RefreshModules(modules.Values);

        if (Fighters != null)
        {
            Fighters.RefreshModules(modules.Values);
        }
        if (Drones != null)
        {
            Drones.RefreshModules(modules.Values);
        }
        if (Beams != null)
        {
            Beams.RefreshModules(modules.Values);
        }
        if (Stealth != null)
        {
            Stealth.RefreshModules(modules.Values);
        }
        if (Shields != null)
        {
            Shields.RefreshModules(modules.Values);
        }
        if (Hopper != null)
        {
            Hopper.RefreshModules(modules.Values);
        }
        if (Havok != null)
        {
            Havok.RefreshModules(modules.Values);
        }
        if (Axial != null)
        {
            Axial.RefreshModules(modules.Values);
        }

        // Armor is refreshed after every system has its modules, and threat is computed last
        // because it reads those systems' predicted values.
        Armor.RefreshArmorNow();

        RefreshThreatLevel();
    }

    public List<ShipModule> GetNeighbors(ShipModule module)
    {
        return Shipbuilder.GetNeighbors(this, module.coordinates);
    }

    /// <summary>
    /// Called in Start and after loading, not on rebuilds, so totalHealth and size keep the
    /// full-build values while modules die.
    /// </summary>
    public void RefreshTotalHealth()
    {
        totalHealth = 0;
        size = 0;
        foreach (ShipModule module in modules.Values)
        {
            totalHealth += module.Health.maxHealth;
            size += module.Size;
        }
    }

    /// <summary>
    /// An inspector button. It updates team technologies and clears the stat cache before
    /// rebuilding, so the threat uses current modifiers, then clears the shipbuilder grid cells.
    /// </summary>
    [ButtonAttribute("Recalculate Threat")]
    public void RecalculateThreat()
    {
        Team team = TeamManager.GetTeam(Owner.teamId);
        team.UpdateTechnologies();
        Stats.ClearCache();
        RefreshBuild();
        Manager<Shipbuilder>.Instance.shipGrid.ClearCells();
    }

    /// <summary>
    /// Computes both threat scores. It returns early for dead ships after zeroing only
    /// oldThreatModel, so threatModel keeps its last value. Both loops read every child with a
    /// ShipModule, including ones flagged removed.
    /// </summary>
    public void RefreshThreatLevel()
    {
        // AutoCalculate threat value
        oldThreatModel = 0;

        if (!IsAlive)
        {
            return;
        }

        foreach (Transform child in moduleContainer)
        {
            ShipModule module = child.GetComponent<ShipModule>();
            if (module != null)
            {
                oldThreatModel += module.ThreatLevel;
            }
        }
        oldThreatModel *= threatMultiplier;

        float offense = 0;
        threatModel = 0;

        // Turrets, Missiles and Armor getters add their components, so those branches always run;
        // Beams, Axial and Fighters can be null.
        if (Turrets != null)
        {
            // Range is scaled by 0.01, so it counts in hundreds of units. Example: 50 DPS at range
            // 200 adds 50*2 = 100 to offense.
            offense += Turrets.PredictedDPS * (Turrets.Range * 0.01f);
        }
        if (Beams != null)
        {
            // Beams get the same range scaling plus a 1.25 weight. Axial DPS is weighted by 100,
            // while missiles and fighters count as plain DPS.
            offense += Beams.PredictedDPS * (Beams.Range * 0.01f) * 1.25f;
        }
        if (Axial != null)
        {
            offense += Axial.PredictedDPS * 100f;
        }
        if (Missiles != null)
        {
            offense += Missiles.PredictedDPS;
        }
        if (Fighters != null)
        {
            offense += Fighters.PredictedDPS;
        }
        if (Armor != null)
        {
            Armor.RefreshModules(Modules);
        }

        float defense = 0;

        foreach (Transform child in moduleContainer)
        {
            ShipModule module = child.GetComponent<ShipModule>();
            if (module != null)
            {
                float health = module.Health.current;
                // Resistance is what the armor takes off a 10-point hit. Toughness is health
                // divided by the remaining damage, floored at 0.01. Example: 100 health and 2
                // resistance gives 100 / 8 = 12.5.
                float resistance = module.Health.ArmorProtection(10, module.Health.armorRating);

                float divisor = 10 - resistance;
                if (divisor < 0.01f)
                {
                    divisor = 0.01f;
                }

                float toughness = health / divisor;
                defense += toughness;
            }
        }

        if (Shields != null)
        {
            defense += Shields.MaxStrength;
        }

        // Raising defense to 0.85 damps large totals.
        defense = Mathf.Pow(defense, 0.85f);

        // Example: 10 modules, offense 100 and defense 200 give 40 + 20000 * 0.015 = 340, and
        // 340^0.9 is about 190 before the multiplier.
        threatModel = (Modules.Count * 4) + (offense * defense) * 0.015f;
        threatModel = Mathf.Pow(threatModel, 0.9f) * threatMultiplier;
    }

    /** Visibility **/

    protected override float GetDynamicVis()
    {
        // Each module adds 0.005 times Scale, so 20 modules at scale 1 add 0.1. A stealth system
        // takes priority: when present, hopping is ignored. Without stealth, hopping returns -100
        // regardless of size.
        float vis = base.GetDynamicVis();

        vis += Modules.Count * 0.005f * Scale;

        if (Stealth != null)
        {
            return vis + Stealth.VisibilityModifier;
        }
        else if (Hopper != null && Hopper.IsHopping)
        {
            return -100;
        }

        return vis;
    }

    /** Persistence **/

    public override PersistentData GetSaveData()
    {
        // The map is rebuilt first so the saved modules match the container's current children.
        RefreshBuild();
        ShipData data = new ShipData();
        PopulateDefaultSave(data);
        data.moduleData = new List<ModuleData>();

        foreach (ShipModule module in modules.Values)
        {
            data.moduleData.Add(module.GetSaveData());
        }

        return data;
    }

    public override void LoadFromData(PersistentData data)
    {
        // The module layout is rebuilt from the saved data before the health and size totals are
        // summed from it.
        base.LoadFromData(data);

        ShipData shipData = (ShipData)data;
        Shipbuilder.BuildShipFromData(this, shipData);
        RefreshTotalHealth();
    }

    /** Destruction **/

    public void Remove()
    {
        // Runs only the base kill and destroys the object, skipping the death effect, kill event
        // and camera shake of Kill.
        base.Kill();
        Destroy(gameObject);
    }

    protected override void Kill()
    {
        // The effect is picked by size times Scale: above 60 capital, above 45 large, above 30
        // medium, otherwise small. Example: size 40 at scale 1 picks the medium effect.
        base.Kill();

        // Death Boom!
        float size = this.size * Scale;
        string sfxType = "Small Destruction";
        if (size > 60f)
        {
            sfxType = "Capital Ship Death";
        }
        else if (size > 45f)
        {
            sfxType = "Large Ship Death";
        }
        else if (size > 30f)
        {
            sfxType = "Medium Ship Death";
        }

        GameObject go = PoolingManager.GetInstance(sfxType);
        if (go != null)
        {
            Vector3 spawnPos = transform.position;
            spawnPos.y += 2;
            go.transform.position = spawnPos;
        }
        else
        {
            Debug.Log("No death effect: " + sfxType);
        }

        // Notify manager
        if (lastDamageTime > (GameManager.GameTime - 10))
        {
            GameEventManager.ShipKilled(this, lastDamageBlame);
        }
        else
        {
            GameEventManager.ShipKilled(this, TeamId.NEUTRAL);
        }

        // Camera shake for player
        if (this == Player.PlayerShip)
        {
            // The shake points in a random direction with a fixed strength of 20.
            Vector3 camShake = UnityEngine.Random.onUnitSphere * 20;
            Manager<Player>.Instance.cameraController.AddShake(camShake);
        }

        Destroy(gameObject);
    }

    public override PersistentObject EditorUpdate()
    {
        // The base result is cast to Ship, then rebuilt and fully healed.
        Ship ship = base.EditorUpdate() as Ship;

        ship.RefreshBuild();
        foreach (ShipModule module in ship.modules.Values)
        {
            module.Health.current = module.Health.maxHealth;
        }



        return ship;
    }

    void OnCollisionEnter(Collision collision)
    {
        // The other body is looked up before the alive check. Contacts between the ship's own
        // colliders share this Rigidbody and are ignored below.
        Rigidbody otherBody = collision.gameObject.GetComponentInParent<Rigidbody>();

        if (!IsAlive)
        {
            return;
        }

        if (otherBody == null)
        {
            return;
        }

        if (otherBody != Rigid)
        {
            // The impulse is scaled by the square root of the mass ratio, so a lighter body
            // scales it down and a heavier one scales it up.
            float massFactor = UnityEngine.Mathf.Pow(otherBody.mass / Rigid.mass, 0.5f);

            float impulse = collision.impulse.magnitude * massFactor;

            if (impulse > COLLISION_MIN_IMPULSE)
            {
                // Damage
                float force = COLLISION_DAMAGE * (impulse - COLLISION_MIN_IMPULSE) / Time.fixedDeltaTime;

                // A force above twice the health summed in the last Update kills the bridge
                // outright; damage is still applied below.
                if (force > (currentHealth * 2.0f))
                {
                    if (IsAlive)
                    {
                        Bridge.Health.Kill();
                    }
                }

                // The force is split evenly over the contacts. Volume is the square root over 100,
                // capped at 1, so a per-contact damage of 10000 or more plays at full volume.
                float damageTotal = force / collision.contacts.Length;
                float volume = Mathf.Sqrt(damageTotal) / 100.0f;
                if ((volume) > 1)
                {
                    volume = 1;
                }

                SoundManager.PlaySound(SoundManager.GameSound.SHIP_COLLISION, transform.position, volume, 1f);

                foreach (ContactPoint contact in collision.contacts)
                {
                    Health health = contact.thisCollider.GetComponent<Health>();
                    if (health != null)
                    {
                        Owner owner = otherBody.GetComponent<Owner>();
                        Team team = null;
                        if (owner != null)
                        {
                            team = owner.Team;
                        }

                        // Damage is blamed on the other body's team when it has an Owner, and on
                        // null otherwise.
                        float damageDone = health.TakeDamage(damageTotal, team);
                        if (damageDone > 0.1f)
                        {
                            // Chain damage to neaby modules
                            ShipModule module = health.GetComponent<ShipModule>();

                            if (module != null)
                            {
                                List<ShipModule> neighbors = GetNeighbors(module);
                                // The damage dealt is divided evenly among the neighbors. Example:
                                // 30 damage with 3 neighbors gives 10 each.
                                float sharedDamage = damageDone / neighbors.Count;
                                foreach (ShipModule neighbor in neighbors)
                                {
                                    neighbor.Health.TakeDamage(sharedDamage, team);
                                }
                            }
                        }

                        // One hull-collision effect spawns at each contact point that has Health,
                        // moving with the ship.
                        GameObject go = PoolingManager.GetInstance("Hull Collision");
                        go.transform.position = contact.point;
                        go.GetComponent<Rigidbody>().velocity = Rigid.velocity;
                    }
                }
            }

            // Camera shake for player
            if (this == Player.PlayerShip)
            {
                // The player's camera shakes opposite the impulse, scaled by 0.012.
                Vector3 camShake = -collision.impulse * 0.012f;
                Manager<Player>.Instance.cameraController.AddShake(camShake);
            }
        }
    }

    /// <summary>
    /// Recomputed at the start of every Update and read by the collision kill check.
    /// </summary>
    private float currentHealth;

    [System.NonSerialized]
    private TeamId lastDamageBlame;
    private float lastDamageTime;
    /// <summary>
    /// Records when and by whom the ship was last hurt, for kill credit in Kill. On the player's
    /// ship outside ghost mode with more than 6 crew, it may kill one crew member. Example: 20
    /// crew, MAX_CREW 40, 100 damage to a command module gives 100 / 250 = 0.4, reduced to 0.3 with
    /// LIFE_SUPPORT, for a 0.5 * 0.3 = 0.15 chance.
    /// </summary>
    public void OnDamage(Health health, float damage, TeamId aggressor)
    {
        lastDamageTime = GameManager.GameTime;
        lastDamageBlame = aggressor;

        if ((this == Player.PlayerShip) && (!Player.GhostMode))
        {
            float crew = Player.GetResourceQty(Commodity.CREW);

            if (crew > 6)
            {
                ShipModule module = health.GetComponent<ShipModule>();
                float shipSize = Player.PlayerShip.Stats.GetStatValue(Stat.MAX_CREW);
                float deathChance = 0;
                float critFactor = damage / 500.0f;

                if (module is CommandModule || module is CrewModule)
                {
                    critFactor = damage / 250.0f;
                }

                if (Player.PlayerHasTech("LIFE_SUPPORT"))
                {
                    critFactor *= 0.75f;
                }

                deathChance = crew / shipSize * critFactor;
                float roll = UnityEngine.Random.Range(0.0f, 1.0f);
                if (roll < deathChance)
                {
                    Player.AdjustResourceQty(Commodity.CREW, -1);
                    Manager<GameUIManager>.Instance.log.LogItem("1 Crew Killed in Action");
                }
            }
        }
    }

    void OnModuleKilled(Health health)
    {
        // The bridge is captured before the orphans are broken off, so the goodbye check compares
        // against the bridge as it was.
        ShipModule bridge = GetModuleAt(HexCoordinates.Origin);

        ShipModule shipModule = health.GetComponent<ShipModule>();

        // With HULL_INTEGRITY, only the bridge's death goes on. Other module deaths then cause no
        // orphan break-up and no rebuild here.
        if (Owner.Team.HasTech("HULL_INTEGRITY"))
        {
            if (shipModule != bridge)
            {
                return;
            }
        }

        health.OnKilled -= OnModuleKilled;
        ICollection<ShipModule> orphans = Shipbuilder.FindOrphans(this);

        // Effects
        ModuleDestruction destruction = PoolingManager.GetInstance("Module Destruction").GetComponent<ModuleDestruction>();
        // The destruction effect starts halfway between the dead module and the ship position, and
        // takes the orphan set to break apart.
        Vector3 firstOrphanSpot = (health.transform.position + Position) / 2;
        destruction.BreakModules(firstOrphanSpot, this, orphans);

        // Check for GoodBye
        if ((bridge != null) && (bridge.Health == health))
        {
            Kill();
            return;
        }

        // If the origin no longer holds a module, the ship dies; otherwise RefreshBuild recomputes
        // mass and systems without the lost modules.
        if (GetModuleAt(HexCoordinates.Origin) == null)
        {
            Kill();
        }
        else
        {
            RefreshBuild();
        }
    }

}


/** Save Support **/


[System.Serializable]
public class ShipData : PersistentData
{
    /// <summary>
    /// Filled by Ship.GetSaveData with one entry per mapped module and rebuilt into modules by
    /// Shipbuilder.BuildShipFromData.
    /// </summary>
    public List<ModuleData> moduleData;
    public bool isWandering;
}



/** Blueprint Support **/

public class ShipBlueprint : ScriptableObject
{
    public string bluePrintName;
    [TextArea(2, 4)]
    public string description;
    public Texture2D shipImage;
    public bool custom;

    /// <summary>
    /// The blueprint's module list is what CalculateNormalizedCost prices.
    /// </summary>
    public List<ModuleData> moduleData;
    public List<Technology> techRequirements;

    public int normalizedCost;

    [ButtonAttribute]
    public void CalculateNormalizedCost()
    {
        // The shipbuilder is initialised first so prefab lookup by name works outside play.
        Manager<Shipbuilder>.Instance.Init();
        normalizedCost = 0;

        // Every module entry is priced, so repeated prefabs count each time, and missing prefabs
        // are skipped with a warning.
        foreach (ModuleData data in moduleData)
        {
            ShipModule prefab = Shipbuilder.GetPrefab(data.prefabName);
            if (prefab == null)
            {
                Debug.LogWarning(data.prefabName + " doesn't exist");
                continue;
            }
            foreach (CommodityQuantity resource in prefab.buildCost)
            {

                // Weights per unit: titanium 1, neutronium 15, adamantine 50, anything else 5.
                // Example: 10 titanium and 2 neutronium give 10 + 30 = 40.
                if (resource.commodity == Commodity.TITANIUM)
                {
                    normalizedCost += resource.quantity;
                }
                else if (resource.commodity == Commodity.NEUTRONIUM)
                {
                    normalizedCost += resource.quantity * 15;
                }
                else if (resource.commodity == Commodity.ADAMANTINE)
                {
                    normalizedCost += resource.quantity * 50;
                }
                else
                {
                    normalizedCost += resource.quantity * 5;
                }
            }
        }
    }
}
