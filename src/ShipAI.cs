/*
 * Drives a computer-controlled ship by choosing what to do, steering toward it and firing its
 * weapons. Start hands four coroutine-style methods to GameTaskManager: these refresh turret
 * targets, pick a command, pick ship targets for beams, fighters, missiles and axials, and, for a
 * mobile ship, scan for collision threats. They share their results through fields. Each frame
 * Update runs the current command's handler, which sets interceptVector. UpdateEngines then turns
 * that vector into thrust and turn impulses, and each fitted system acts on the targets last
 * chosen. Only the isWandering flag is saved and loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

using Random = UnityEngine.Random;

/// <summary>
/// Persistence round-trips only isWandering; the command, targets and patrol history are rebuilt
/// after loading.
/// </summary>
public class ShipAI : MonoBehaviour, IPersistentComponent, ISaveable<object> {

	#region Personality
	/// <summary>
	/// In this class it is only tested for being above zero: at zero or below, no patrol candidates
	/// are offered.
	/// </summary>
	public float curiosityFactor = 1.0f;
	/// <summary>
	/// Gives never-visited objects an elapsed time of GameTime + patrolMemory, so at game time 100
	/// an unvisited object counts as 130 seconds since its last patrol.
	/// </summary>
	public float patrolMemory = 30f;
	/// <summary>
	/// Above zero, every visible ship near home is offered as an attack candidate.
	/// </summary>
	public float aggressionFactor = 1.0f;
	/// <summary>
	/// Defaults to zero, so flee candidates appear only when this is raised and the ship can move.
	/// </summary>
	public float cowardiceFactor = 0.0f;
	public float homesickFactor = 1.0f;
	#endregion

	#region Piloting
	/// <summary>
	/// Sets the length of the desired velocity in attack and flee, caps CalculateIntercept, and is
	/// the upper end of speedLimit.
	/// </summary>
	public float topSpeed = 20f;
	/// <summary>
	/// Inside this distance the intercept length shrinks linearly: at 50 units, with 100 here and
	/// topSpeed 20, the ship aims for 10.
	/// </summary>
	public float easeDistance = 100f;

	/// <summary>
	/// Recomputed in each UpdateEngines call from the collision total; UpdateLeave also reuses it
	/// as a cruising speed.
	/// </summary>
	[ReadOnly]
	public float speedLimit;
	
	public float minCollisionThreat = 10f;
	public float trafficThrottle = 1f;
	/// <summary>
	/// Lower end of speedLimit when the summed collision threat grows large.
	/// </summary>
	public float trafficSpeed = 10f;
	/// <summary>
	/// Set and cleared by UpdateAttack and read by UpdateHopper to choose which hop rule applies.
	/// </summary>
	private bool isVeering = false;

	public float commandDuration = 5f;
	/// <summary>
	/// Radius of the sphere UpdateTargets scans for turret targets.
	/// </summary>
	public float threatDistance = 200f;

	/// <summary>
	/// Veering starts when the target is closer than veerRange and stops only beyond unveerRange;
	/// the gap keeps the ship from flipping between modes every frame.
	/// </summary>
	public float veerRange = 25f;
	public float unveerRange = 50f;
	#endregion

	#region Weapons
	private const float COLLISION_LOOK_TIME = 3f;
	/// <summary>
	/// Arrival radius shared by patrol (records a visit) and home (clears homesickness).
	/// </summary>
	private const float INTERCEPT_DISTANCE = 60f;
	/// <summary>
	/// Scales the summed repulsion from RepelFromCollisions, applied as an acceleration.
	/// </summary>
	private const float REPULSION = 14f;

	#region Turrets
	/// <summary>
	/// Training steps toward 0.95 by this much per shot and is reset to zero when the target
	/// changes.
	/// </summary>
	public float turretTrainRate = 0.1f;
	/// <summary>
	/// A burst is ModuleCount × turretBurstVolleys shots, followed by this pause: with 3 modules
	/// and 2 volleys, 6 shots are fired before waiting.
	/// </summary>
	public float turretBurstDelay = 0f;
	public int turretBurstVolleys = 1;
	/// <summary>
	/// A candidate must beat this value as well as the current best to become the turret target.
	/// </summary>
	public float minTurretValue = 0f;
	public float minBeamValue = 0f;
	#endregion

	#region Missiles
	/// <summary>
	/// Weighs an incoming missile's damage when it is scored as a turret target.
	/// </summary>
	public float missileTargetingMultiplier = 1f;
	public float missileWaveDelay = 5f;
	/// <summary>
	/// Full width of the arc in degrees; targets must lie within half of it to either side of the
	/// nose.
	/// </summary>
	public float missileFireArc = 90f;
	#endregion

	#region Fighters
	/// <summary>
	/// Fighter scores below this are zeroed, so weak or close targets never draw a launch.
	/// </summary>
	public float minFighterValue = 10f;
	public float fighterWaveDelay = 10f;
	/// <summary>
	/// Only 95% of this range is used when choosing fighter targets.
	/// </summary>
	public float fighterRange = 600f;
	#endregion

	#region Shields
	/// <summary>
	/// UpdateShields raises shields when localThreat exceeds this value.
	/// </summary>
	public float minShieldThreat = 10f;
	/// <summary>
	/// Shield state is changed only while the charge fraction is above this value; below it the
	/// state is left as it is.
	/// </summary>
	public float minShieldPercent = 0.5f;
	#endregion

	#region Axials
	/// <summary>
	/// Axial scores below this are zeroed, so no axial target is chosen.
	/// </summary>
	public float minAxialValue = 100f;
	/// <summary>
	/// Minimum time after an axial shot before charging or firing is considered again.
	/// </summary>
	public float minAxialDelay = 12f;
	#endregion

	#region Transporters
	#endregion
	#endregion
	#region Hopper
	/// <summary>
	/// Seconds that must pass after a hop before UpdateHopper looks for another one.
	/// </summary>
	public float hopperCooldown = 3f;
	#endregion
	#region Task management
	/// <summary>
	/// Adds leave candidates (by warp nexus, or by slipping away) in ChooseCommand; this is the one
	/// saved value.
	/// </summary>
	public bool isWandering = false;
	public float minWanderTime = 120f;
	/// <summary>
	/// Advanced in Update only while a command is set; not serialized.
	/// </summary>
	[NonSerialized]
	public float age = 0f;
	#endregion
	#region Debugging
	private AIVisualizer visualizerInstance;
	/// <summary>
	/// avoidance and steering are intermediate vectors from UpdateEngines, kept so the visualizer
	/// can draw them.
	/// </summary>
	private Vector3 avoidance;
	private Vector3 steering;
	/// <summary>
	/// Best candidate of each kind from the last ChooseCommand, shown as text by the visualizer.
	/// </summary>
	private PatrolCommand bestPatrol;
	private AttackCommand bestAttack;
	private FleeCommand bestFlee;
	private float leaveValue = 0f;
	#endregion

	
	/// <summary>
	/// The desired velocity written by the command handlers; a zero vector makes UpdateEngines
	/// return early and leaves the previous impulses in place.
	/// </summary>
	protected Vector3 interceptVector;
	/// <summary>
	/// Game time of the last arrival at each patrolled object; ChooseCommand turns it into elapsed
	/// time for patrol candidates.
	/// </summary>
	protected Dictionary<PersistentObject, float> patrolTimes = new Dictionary<PersistentObject, float>();

	private Ship _ship;
	public Ship Ship {
		get {
			if (_ship == null) {
				_ship = GetComponent<Ship>();
			}
			return _ship;
		}
	}

	private Team _team;
	public Team Team {
		get {
			if (_team == null) {
				// Looked up once from the owner's team id and cached from then on.
				_team = TeamManager.GetTeam(Ship.Owner.teamId);
			}
			return _team;
		}
	}


	/// <summary>
	/// Null means Update only applies collision repulsion; ChooseCommand sets it to null when no
	/// candidate has a positive value.
	/// </summary>
	private ICommand command;
	public ICommand CurrentCommand {
		get {
			return command;
		}
	}
	/// <summary>
	/// Once Patrol, Attack or Hold has been called, ChooseCommand stops replacing the command;
	/// nothing in this class clears the flag.
	/// </summary>
	private bool assignedCommand = false;

	/// <summary>
	/// Captured in Start as the local position, so Home adds the sector's world position back.
	/// </summary>
	[ReadOnly]
	public Vector3 homePoint;
	private PersistentObject _homeBase;
	public PersistentObject HomeBase {
		get {
			return _homeBase;
		}
		set {
			_homeBase = value;
		}
	}
	/// <summary>
	/// A home base takes priority; otherwise the stored point is offset by the sector position, or
	/// used raw when there is no sector.
	/// </summary>
	public Vector3 Home {
		get {
			if (_homeBase != null) {
				return _homeBase.Position;
			}
			if (Ship == null || Ship.Sector == null) {
				return homePoint;
			}
			return homePoint + Ship.Sector.transform.position;
		}
	}


	/// <summary>
	/// Grows with distance from home and is passed to HomeCommand; only arriving home resets it.
	/// </summary>
	[ReadOnly]
	public float homesickness = 0f;

	private bool IsMobile {
		get {
			// Read in Start to decide whether collision scanning is scheduled at all, as well as
			// each frame.
			return Ship.Engines.ModuleCount > 0;
		}
	}

	private bool IsCloaked {
		get {
			if (Ship.Stealth == null) {
				return false;
			}
			return Ship.Stealth.Cloaked;
		}
	}

	/// <summary>
	/// Recomputed in ChooseCommand from friendly ships within 400 units; localThreat counts enemy
	/// ships within 200 units and drives the shields.
	/// </summary>
	[ReadOnly]
	public float localStrength = 0f;
	[ReadOnly]
	public float localThreat = 0f;

	/// <summary>
	/// Order matters: any fighter modules give 400, then missiles give 75% of missile range,
	/// otherwise 85% of turret range is used.
	/// </summary>
	private float AttackRange {
		get {
			if (Ship.Fighters != null && Ship.Fighters.HasModules) {
				return 400f;
			} else if (Ship.Missiles.ModuleCount > 0) {
				return Ship.Missiles.Range * 0.75f;
			} else {
				return Ship.Turrets.Range * 0.85f;
			}
		}
	}

	private void Start() {
		// Stored before the tasks are scheduled, so Home is valid from the first ChooseCommand
		// onward.
		homePoint = transform.localPosition;
		
		GameTaskManager.ScheduleTask(UpdateTargets, 0.3f, 0.02f, 1.5f);
		GameTaskManager.ScheduleTask(ChooseCommand, 2f, 0.02f, 2f);
		GameTaskManager.ScheduleTask(UpdateShipTargets, 2f, 0.02f, 4f);
		if (IsMobile) {
			// Collision scanning is set up only for a ship that had engines at Start.
			GameTaskManager.ScheduleTask(UpdateCollisionThreats, 0.5f, 0.1f, 1f);
		}
	}

	private void Update() {
		if (IsMobile && !GameManager.IsPaused) {
			// Repulsion runs even without a command, so a stopped ship still gets pushed apart
			// from its neighbours.
			RepelFromCollisions();
		}
		if (command == null) {
			return;
		}

		// At 3000 units from home this adds 0.5 per second.
		homesickness += Time.deltaTime * Vector3.Distance(transform.position, Home) / 6000f;
		if (isWandering) {
			age += Time.deltaTime;
		}

		age += Time.deltaTime;

		// The handler must run before UpdateEngines below so the engines act on this frame's
		// intercept vector.
		if (command is PatrolCommand) {
			UpdatePatrol((PatrolCommand)command);
		} else if (command is WanderCommand) {
			UpdateWander((WanderCommand)command);
		} else if (command is HomeCommand) {
			UpdateHome((HomeCommand)command);
		} else if (command is LeaveCommand) {
			UpdateLeave((LeaveCommand)command);
		} else if (command is AttackCommand) {
			UpdateAttack((AttackCommand)command);
		} else if (command is FleeCommand) {
			UpdateFlee((FleeCommand)command);
		} else if (command is HoldCommand) {
			UpdateHold((HoldCommand)command);
		} else {
			Debug.LogWarning("Unhandled command: " + command);
		}

		if (IsMobile) {
			UpdateEngines();
		}
		if (Ship.Turrets.ModuleCount > 0) {
			UpdateTurrets();
		}
		if (Ship.Missiles.ModuleCount > 0) {
			UpdateMissiles();
		}
		if (Ship.Fighters != null) {
			UpdateFighters();
		}
		if (Ship.Stealth != null) {
			UpdateCloak();
		}
		if (Ship.Beams != null) {
			UpdateBeams();
		}
		if (Ship.Shields != null) {
			UpdateShields();
		}
		if (Ship.Hopper != null) {
			UpdateHopper();
		}
		if (Ship.Axial != null) {
			UpdateAxial();
		}
		UpdateVisualizer();
	}


	public void Patrol(PersistentObject target) {
		// A zero elapsed time is passed here, unlike the chosen patrols; the flag also freezes the
		// choice against ChooseCommand.
		command = new PatrolCommand(this, target, 0f);
		assignedCommand = true;
	}

	public void Attack(Ship target) {
		command = new AttackCommand(this, target);
		assignedCommand = true;
	}

	public void Hold() {
		command = new HoldCommand();
		assignedCommand = true;
	}

	/// <summary>
	/// Update engine impulses based on current intercept-vector.
	/// </summary>
	private void UpdateEngines() {
		// Also stops Hold's tiny vector from mattering only if it were zero; handlers that want a
		// stop set interceptVector to zero.
		if (interceptVector.magnitude == 0f) {
			return;
		}

		avoidance = interceptVector;
		// A physical collision threat takes precedence over an area danger; the avoidance vector
		// points straight away from it, with 90% of the intercept length.
		if (_collisionThreat != null) {
			avoidance = (transform.position - _collisionThreat.transform.position).normalized * interceptVector.magnitude * 0.9f;
		} else if (_areaThreat != null) {
			avoidance = (transform.position - _areaThreat.Position).normalized * interceptVector.magnitude;
		}

		// Lerp weight is 0.99^total: a total of 100 gives about 0.366, so with trafficSpeed 10 and
		// topSpeed 20 the limit is about 13.7.
		if (collisionThreatTotal > 1f) {
			speedLimit = Mathf.Lerp(trafficSpeed, topSpeed, Mathf.Pow(0.99f, collisionThreatTotal));
		} else {
			speedLimit = topSpeed;
		}

		float angle2Vectors = Vector3.Angle(interceptVector, avoidance) * Mathf.Deg2Rad;
		// Turns halfway from the intercept toward the avoidance direction; a magnitude delta of 0
		// keeps the intercept's length before the speed clamp.
		steering = Vector3.RotateTowards(interceptVector, avoidance, angle2Vectors/2f, 0f);
		steering = Vector3.ClampMagnitude(steering, speedLimit);

		// Thrusting
		float dot = Vector3.Dot(steering.normalized, transform.forward);
		float shipAngle = Intercept.DeltaDegrees(transform, steering);
		// Thrust forward with the alignment as strength while the forward share of the desired
		// speed exceeds the current speed; reverse at half power when the goal lies more than 120°
		// behind; otherwise coast.
		if (steering.magnitude * dot > Ship.Rigid.velocity.magnitude) {
			Ship.Engines.ThrustImpulse = dot;
		} else if (dot < -0.5f) {
			Ship.Engines.ThrustImpulse = -0.5f;
		} else {
			Ship.Engines.ThrustImpulse = 0f;
		}

		// A 5° dead zone stops jitter; beyond it the turn strength is the angle divided by 120, so
		// 60° gives 0.5.
		if (Mathf.Abs(shipAngle) > 5f && steering.magnitude > 0f) {
			Ship.Engines.TurnImpulse = shipAngle / 120f;
		} else {
			Ship.Engines.TurnImpulse = 0f;
		}
	}

	private void UpdateTurrets() {
		int maxBursts = Ship.Turrets.ModuleCount * turretBurstVolleys;
		// When the burst is spent, the timer runs until the delay has passed, then the counter and
		// timer reset together.
		if (turretBurstCounter >= maxBursts) {
			// Between bursts
			if (turretBurstTimer < turretBurstDelay) {
				turretBurstTimer += Time.deltaTime;
			} else {
				turretBurstCounter = 0;
				turretBurstTimer = 0;
			}
			return;
		}

		if (!Ship.Turrets.IsReadyToFire) {
			return;
		}

		if (turretTarget == null || !turretTarget.IsAlive) {
			return;
		}

		// Firing always drops the cloak; UpdateCloak re-cloaks it later once stealth reports
		// ready.
		if (IsCloaked) {
			// Uncloak when firing
			Ship.Stealth.Cloaked = false;
		}
		Ship.Turrets.Fire(TurretFirePosition());
		turretBurstCounter++;
		// Higher training narrows the random spread in TurretFirePosition.
		turretTraining = Mathf.MoveTowards(turretTraining, 0.95f, turretTrainRate);
	}


	private void UpdateMissiles() {
		// Up to ModuleCount launches form a wave; each one needs the launcher ready and the target
		// between 50 units and 90% of range, inside the fire arc.
		if (missileWaveCount < Ship.Missiles.ModuleCount) {
			// Fire in waves
			if (missileTarget != null) {
				if (!Ship.Missiles.IsReadyToFire) {
					return;
				}
				float dist = Vector3.Distance(Ship.Position, missileTarget.Position);
				if (dist > Ship.Missiles.Range*0.9f) {
					return;
				}
				if (dist < 50f) {
					return;
				}
				float angle = Vector3.Angle(transform.forward, missileTarget.Position - Ship.Position);
				if (angle > missileFireArc/2f) {
					return;
				}
				if (IsCloaked) {
					// Uncloak when firing
					Ship.Stealth.Cloaked = false;
				}
				Ship.Missiles.Fire(missileTarget.TargetHealth);
				missileWaveCount++;
			}
		} else if (missileWaveTimer < missileWaveDelay) {
			missileWaveTimer += Time.deltaTime;
		} else {
			missileWaveTimer = 0;
			missileWaveCount = 0;
		}
	}


	private void UpdateFighters() {
		if (!Ship.Fighters.HasModules) {
			return;
		}

		if (Ship.Fighters.WavesReady < 1) {
			return;
		}

		// The timer counts only while a wave is ready; once past the delay it is not reset until a
		// launch happens, so a target with a bridge that appears later is attacked at once.
		if (fighterWaveTimer > fighterWaveDelay) {
			if (fighterTarget != null && fighterTarget.Bridge != null) {
				if (IsCloaked) {
					Ship.Stealth.Cloaked = false;
				}
				Ship.Fighters.LaunchWave(fighterTarget);
				fighterWaveTimer = 0;
			}
		} else {
			fighterWaveTimer += Time.deltaTime;
		}
	}


	private void UpdateCloak() {
		if (Ship.Stealth == null) {
			return;
		}
		// Beams keep the ship uncloaked while firing; the other weapons uncloak it themselves when
		// they fire.
		if (Ship.Stealth.IsReady && !Ship.Stealth.Cloaked) {
			if (Ship.Beams == null || !Ship.Beams.Firing) {
				Ship.Stealth.Cloaked = true;
			}
		}
	}


	private void UpdateBeams() {
		if (Ship.Beams == null) {
			return;
		}

		if (!Ship.Beams.Firing) {
			if (beamTarget != null && beamTarget.Bridge != null) {
				float usage = Ship.Beams.ModuleEnergyPerSecond * Ship.Beams.ModuleCount;
				// Beams start only with more than 3.5 seconds of beam energy in the reactor: 2
				// modules at 10 per second need more than 70.
				if (Ship.Reactor.Energy > usage * 3.5f) {
					Ship.Beams.Firing = true;
					Ship.Beams.Target = beamTarget;
					if (IsCloaked) {
						Ship.Stealth.Cloaked = false;
					}
				}
			}
		} else {
			// Once started, beams stop only when the target is gone.
			if (beamTarget == null || beamTarget.gameObject == null) {
				Ship.Beams.Firing = false;
			}
		}
	}

	private void UpdateShields() {
		// Raising or lowering happens only while there is enough charge and strength; otherwise
		// the last state stays.
		if (Ship.Shields.ChargePercent > minShieldPercent && Ship.Shields.Strength > 50) {
			if (localThreat > minShieldThreat) {
				Ship.Shields.ShieldsUp = true;
			} else {
				Ship.Shields.ShieldsUp = false;
			}
		}
	}


	private void UpdateHopper() {
		if (!Ship.Hopper.HasModules) {
			return;
		}

		// The timer stops at the cooldown, so a hop is possible on any later frame until one
		// actually happens.
		if (hopperCooldownTimer < hopperCooldown) {
			hopperCooldownTimer += Time.deltaTime;
		} else {
			float range = Ship.Hopper.HopRange;
			if (command is AttackCommand) {
				// Hop to maintain attack range
				AttackCommand attackCommand = (AttackCommand)command;
				if (attackCommand.target == null) {
					return;
				}

				if (isVeering) {
					float dist = Vector3.Distance(Ship.Position, attackCommand.target.Position);
					Vector3 hopTarget = transform.position + transform.forward * range;
					// The hop point lies one hop range ahead, so the ship hops when that range is
					// more than 1.5 times its distance to the target.
					if (Vector3.Distance(Ship.Position, hopTarget) > dist*1.5f) {
						// Adjust for target too close
						Hop(range);
					}
				} else {
					float angle = Vector3.Angle(transform.forward, attackCommand.target.Position - transform.position);
					if (angle < 30) {
						float hopDistance = 0;
						// Scans forward in 10-unit steps for the first point past 70 units that
						// lies between half and all of AttackRange from the target: with range 400
						// and the target 600 units ahead, it hops 210 units to land 390 away.
						for (float i=0; i<range; i+=10f) {
							float dist = Vector3.Distance(transform.position + transform.forward*i, attackCommand.target.Position);
							if (dist < AttackRange && dist > AttackRange*0.5f && i > 70f) {
								hopDistance = i;
								break;
							}
						}

						if (hopDistance > 0) {
							Hop(hopDistance);
						}
					}
				}
			}
		}
	}

	private void UpdateAxial() {
		if (axialTarget == null) {
			// With no target, any charge is dropped.
			Ship.Axial.Discharge();
		} else if (axialTimer < minAxialDelay) {
			axialTimer += Time.deltaTime;
		} else {
			float dist = Vector3.Distance(transform.position, axialTarget.Position);
			float angle = Vector3.Angle(transform.forward, axialTarget.Position - Ship.Position);
			if (!Ship.Axial.Charging) {
				// Charging starts only with the target in range and in the front half.
				if (dist < Ship.Axial.Range && angle < 90f) {
					Ship.Axial.Charging = true;
				}
			} else if (Ship.Axial.charge > Ship.Axial.MaxCharge*0.75f) {

				// The allowed aim error widens for large or near targets: radius 10 at 250 units
				// gives 0.6 + 2 = 2.6 degrees.
				float minAngle = 0.6f + axialTarget.Radius*50f/dist;
				if (dist < Ship.Axial.Range*0.9f && angle < minAngle) {
					Ship.Axial.Fire();
					axialTimer = 0;
				}
			}
		}
	}


	/// <summary>
	/// The cooldown restarts only when a hop is made; a blocked destination leaves the hopper ready
	/// for the next frame.
	/// </summary>
	private void Hop(float distance) {
		if (!HopDestinationClear(transform.position + transform.forward*distance)) {
			Debug.Log("Destination not clear, not hopping");
			return;
		}
		Ship.Hopper.Hop(distance);
		hopperCooldownTimer = 0f;
	}
	private bool HopDestinationClear(Vector3 pos) {
		// Tests a sphere of the ship's radius at the destination with the shared collider buffer;
		// any hit on the hopper mask blocks the hop.
		int numCollisions = Physics.OverlapSphereNonAlloc(pos, Ship.Radius, colliderBuffer, Manager<TeamManager>.Instance.hopperCollisionMask);
		if (numCollisions > 0) {	
			return false;
		}
		return true;
	}
	
	protected virtual void UpdatePatrol(PatrolCommand patrol) {
		if (patrol.Target == null) {
			// Clearing the command lets the next ChooseCommand pick again.
			command = null;
			return;
		}
		float dist = Vector3.Distance(patrol.Target.Position, Ship.Position);
		if (dist < INTERCEPT_DISTANCE) {
			// Rewritten every frame the ship stays within the arrival radius, so the elapsed time
			// counts from when the ship leaves.
			patrolTimes[patrol.Target] = GameManager.GameTime;
			return;
		}

		interceptVector = CalculateIntercept(patrol.Target.Position);
	}

	protected virtual void UpdateWander(WanderCommand wander) {
		float dist = (Ship.Position - wander.Target).sqrMagnitude;
		// A squared distance of 16 means within 4 units; the intercept is still set for this
		// frame.
		if (dist < 16f) {
			command = null;
		}

		interceptVector = CalculateIntercept(wander.Target);
	}

	protected virtual void UpdateHome(HomeCommand home) {
		float dist = Vector3.Distance(Ship.Position, Home);
		if (dist < INTERCEPT_DISTANCE) {
			// At home, reset homesickness
			homesickness = 0;
		}

		interceptVector = CalculateIntercept(Home);
	}

	protected virtual void UpdateLeave(LeaveCommand leave) {
		bool leaving = false;
		// With a nexus the ship must come within 20 units of it; without one it leaves once more
		// than 500 units from the player.
		if (leave.nexus != null) {
			// Leaving via warp nexus?
			float dist = Vector3.Distance(Ship.Position, leave.nexus.Position);
			if (dist < 20f) {
				// Leave
				leaving = true;
			}
		} else {
			// Leaving other ways?
			float playerDist = Vector3.Distance(Ship.Position, Player.PlayerPosition);
			if (playerDist > 500f) {
				// Sneak away
				leaving = true;
				Debug.Log("Sneaking off while player isn't looking");
			}
		}
		if (leaving) {
			// A pooled warp-out object takes over this AI, and the engines are stopped for the
			// exit.
			GameObject warpOutPrefab = PoolingManager.GetInstance("AI Warp Out");
			AIWarpOut warpOut = warpOutPrefab.GetComponent<AIWarpOut>();
			interceptVector = Vector3.zero;
			Ship.Engines.ThrustImpulse = 0;
			warpOut.AI = this;
		} else if (leave.nexus != null) {
			interceptVector = CalculateIntercept(leave.nexus.Position);
		} else {
			// With no nexus and the player still near, the ship keeps flying straight ahead at the
			// current speed limit.
			interceptVector = transform.forward * speedLimit;
		}
	}

	protected virtual void UpdateAttack(AttackCommand attack) {
		if (attack.target == null) {
			return;
		}

		Vector3 forwardVector = attack.target.Position - Ship.Position;
		if (isVeering) {
			// While veering, a target still ahead makes the ship fly straight away from it; once
			// it is behind, the ship keeps going forward until it is past unveerRange.
			float dot = Vector3.Dot(forwardVector, transform.forward);
			if (dot > 0) {
				interceptVector = -forwardVector.normalized * topSpeed;
			} else {
				interceptVector = transform.forward * topSpeed;
			}
			if (forwardVector.magnitude > unveerRange) {
				isVeering = false;
			}
		} else {
			interceptVector = forwardVector.normalized * topSpeed;

			if (forwardVector.magnitude < veerRange) {
				isVeering = true;
			}
		}
	}

	protected virtual void UpdateFlee(FleeCommand flee) {
		if (Ship == null || flee.Enemy == null) {
			return;
		}

		// Straight away from the enemy at full speed; obstacle handling is left to UpdateEngines.
		interceptVector = (Ship.Position - flee.Enemy.Position).normalized * topSpeed;
	}
	protected virtual void UpdateHold(HoldCommand hold) {
		// Non-zero, so UpdateEngines does not return early; with a steering length this small,
		// forward thrust is chosen only when the ship is almost at rest.
		interceptVector = transform.forward.normalized * 0.00001f;
	}

	protected Vector3 CalculateIntercept(Vector3 targetPos) {
		float dist = Vector3.Distance(Ship.Position, targetPos);
		float netImpulse = this.topSpeed;
		if (dist < easeDistance) {
			netImpulse = topSpeed * (dist/easeDistance);
		}
		// The vector points at the target and is clamped to the eased speed: 40 units away with
		// easeDistance 100 and topSpeed 20 gives a length of 8.
		return Vector3.ClampMagnitude(targetPos - Ship.Position, netImpulse);
	}

	/// <summary>
	/// Runs as a scheduled task. It builds candidate commands, each scored by its own Value, and
	/// keeps the highest strictly positive one. Home and wander are always offered; the others
	/// depend on the personality factors, mobility and what is visible within 2000 units of home.
	/// </summary>
	protected virtual IEnumerable ChooseCommand() {
		if (this == null || Ship == null) {
			yield break;
		}
		if (GameManager.IsPaused) {
			yield break;
		}
		if (assignedCommand) {
			yield break;
		}

		List<ICommand> candidates = new List<ICommand>();

		candidates.Add(new HomeCommand(this, homesickness));
		candidates.Add(new WanderCommand(this));
		if (isWandering && IsMobile) {
			candidates.Add(new LeaveCommand(this, null));
		}

		localStrength = 0;
		localThreat = 0;
		foreach (Ship ship in GameWorld.ActiveShips) {
			if (ship == null) {
				continue;
			}
			if (Team.IsFriend(ship.Owner)) {
				float dist = Vector3.Distance(Ship.Position, ship.Position);
				if (dist < 400f) {
					localStrength += ship.threatModel;
				}
			} else if (Team.IsEnemy(ship.Owner)) {
				float dist = Vector3.Distance(Ship.Position, ship.Position);
				if (dist < 200) {
					localThreat += ship.threatModel;
				}
			}
		}

		foreach (PersistentObject persistent in GameWorld.ActivePersistents) {
			if (persistent.Visible != null) {
				float homeDist = Vector3.Distance(Home, persistent.Position);
				if (homeDist < 2000f && CanSee(persistent.Visible)) {
					if (curiosityFactor > 0 && IsMobile) {
						// Elapsed time since the last arrival; objects never visited get a larger
						// number so they are preferred.
						float lastPatrol = GameManager.GameTime + patrolMemory;
						if (patrolTimes.ContainsKey(persistent)) {
							lastPatrol = GameManager.GameTime - patrolTimes[persistent];
						}
						PatrolCommand patrol = new PatrolCommand(this, persistent, lastPatrol);
						candidates.Add(patrol);
					} 
					if (aggressionFactor > 0 && persistent is Ship) {
						AttackCommand attack = new AttackCommand(this, (Ship)persistent);
						candidates.Add(attack);
					}
					if (cowardiceFactor > 0 && IsMobile && persistent is Ship) {
						FleeCommand flee = new FleeCommand(this, (Ship)persistent);
						candidates.Add(flee);
					}
					if (isWandering && persistent is WarpNexus && IsMobile) {
						WarpNexus nexus = persistent as WarpNexus;
						candidates.Add(new LeaveCommand(this, nexus));
					}
				}
			}
		}

		// Starting at zero means a candidate must score above zero, and if none does the command
		// becomes null.
		float bestVal = 0;
		ICommand best = null;

		// Empty commands serve as zero baselines so the per-kind bests are never null for the
		// visualizer.
		bestPatrol = new PatrolCommand();
		bestAttack = new AttackCommand();
		bestFlee = new FleeCommand();
		leaveValue = 0;

		foreach (ICommand candidate in candidates) {
			if (candidate is PatrolCommand && candidate.Value > bestPatrol.Value) {
				bestPatrol = (PatrolCommand)candidate;
			}
			if (candidate is AttackCommand && candidate.Value > bestAttack.Value) {
				bestAttack = (AttackCommand)candidate;
			}
			if (candidate is FleeCommand && candidate.Value > bestFlee.Value) {
				bestFlee = (FleeCommand)candidate;
			}
			if (candidate is LeaveCommand && candidate.Value > leaveValue) {
				leaveValue = candidate.Value;
			}
			if (candidate.Value > bestVal) {
				best = candidate;
				bestVal = candidate.Value;
			}
		}
		command = best;
		yield return null;
	}

	#region Sensors
	/// <summary>
	/// Shared by the turret scan, the collision scan and the hop check; OverlapSphereNonAlloc stops
	/// at 512 results.
	/// </summary>
	private Collider[] colliderBuffer = new Collider[512];

	#region Utility Targeting
	private Health turretTarget;
	private float turretTraining = 0f;
	private int turretBurstCounter = 0;
	private float turretBurstTimer = 0f;

	private float missileWaveTimer = 0f;
	private float missileWaveCount = 0;

	private float fighterWaveTimer = 0f;

	private float axialTimer = 0f;

	private float hopperCooldownTimer = 0f;

	

	#endregion

	private LayerMask hopperCollisions;

	[NonSerialized]
	private Ship fighterTarget;
	[NonSerialized]
	private Ship missileTarget;
	[NonSerialized]
	private Ship beamTarget;
	public Ship axialTarget;

	/// <summary>
	/// Scores every live, visible Health in the threat sphere and keeps the best one above
	/// minTurretValue.
	/// </summary>
	private IEnumerable UpdateTargets() {
		if (this == null || this.gameObject == null) {
			yield break;
		}

		if (GameManager.IsPaused) {
			yield break;
		}

		Health bestTurretTarget = null;
		float bestTurretValue = 0;

		int numColliders = Physics.OverlapSphereNonAlloc(transform.position, threatDistance, colliderBuffer, TeamManager.ThreatLayerMask);
		for (int i=0; i<numColliders; i++) {
			Collider col = colliderBuffer[i];
			Health health = col.GetComponent<Health>();
			if (health != null && health.IsAlive) {
				if (!CanSee(health.Visible)) {
					continue;
				}
				if (Ship.Turrets.ModuleCount > 0) {
					float value = EvaluateTurretTarget(health);
					if (value > bestTurretValue && value > minTurretValue) {
						bestTurretTarget = health;
						bestTurretValue = value;
					}
				}
			}
		}

		// A new target, including a loss of target, restarts turret training.
		if (bestTurretTarget != turretTarget) {
			// Target has changed
			turretTarget = bestTurretTarget;
			turretTraining = 0;
		}

		yield return null;
	}

	private IEnumerable UpdateShipTargets() {
		if (Ship == null) {
			yield break;
		}

		if (GameManager.IsPaused) {
			yield break;
		}

		// Every target is cleared first, so a system loses its target when nothing scores above
		// zero.
		float bestBeamVal = 0;
		beamTarget = null;

		float bestFighterVal = 0;
		fighterTarget = null;

		float bestMissileVal = 0;
		missileTarget = null;

		axialTarget = null;
		float bestAxialVal = 0;
		
		Ship bestAxialTarget = null;

		foreach (Ship ship in GameWorld.ActiveShips) {
			if (Ship.Beams != null) {
				float beamVal = EvaluateBeamTarget(ship);
				if (beamVal > bestBeamVal && beamVal > minBeamValue) {
					bestBeamVal = beamVal;
					beamTarget = ship;
				}
			}
			if (Ship.Fighters != null) {
				float fighterVal = EvaluateFighterTarget(ship);
				if (fighterVal > bestFighterVal) {
					bestFighterVal = fighterVal;
					fighterTarget = ship;
				}
			}
			// Missile targets also require ShipHas on the launcher.
			if (Ship.Missiles != null && Ship.Missiles.ShipHas) {
				float missileVal = EvaluateMissileTarget(ship);
				if (missileVal > bestMissileVal) {
					bestMissileVal = missileVal;
					missileTarget = ship;
				}
			}
			if (Ship.Axial != null) {
				float axialVal = EvaluateAxialTarget(ship);
				if (axialVal > bestAxialVal) {
					bestAxialVal = axialVal;
					bestAxialTarget = ship;
				}
			}
		}

		// The axial choice is written only after the loop.
		axialTarget = bestAxialTarget;
		yield return null;
	}

	private IEnumerable UpdateCollisionThreats() {
		if (this == null || this.gameObject == null) {
			yield break;
		}

		_collisionThreat = null;
		collisionThreatValue = 0;
		collisionThreatTotal = 0;
		collisionThreats = 0;

		// Looks three seconds ahead: at 10 units per second the sphere sits 30 units forward with
		// a radius of 40.
		Vector3 forwardPos = Ship.Position + Ship.Rigid.velocity*3f;
		float maxDist = Ship.Rigid.velocity.magnitude*3f + 10;
		int numColliders = Physics.OverlapSphereNonAlloc(forwardPos, maxDist, colliderBuffer, TeamManager.CollisionLayerMask);

		// A body with several colliders is scored once thanks to this set, which
		// RepelFromCollisions then reuses every frame.
		rigidHash.Clear();

		for (int i=0; i<numColliders; i++) {
			Collider co = colliderBuffer[i];
			Rigidbody rigid = co.attachedRigidbody;
			if (rigid != null && rigid != Ship.Rigid && !rigidHash.Contains(rigid)) {
				float value = EvaluateCollision(rigid);
				if (Player.PlayerShip != null && Player.PlayerShip.Rigid == rigid) {
					// The player's ship weighs 1.5 times as much in this score, though
					// RepelFromCollisions does not push away from it.
					value *= 1.5f;
				}
				if (value > 0.1f) {
					collisionThreats++;
				}
				collisionThreatTotal += value;
				if (value > collisionThreatValue) {
					collisionThreatValue = value;
					_collisionThreat = rigid;
				}
				rigidHash.Add(rigid);
			}
		}

		// The first danger hint whose radius contains the ship wins; the rest are not checked.
		_areaThreat = null;

		foreach (PersistentObject persistent in GameWorld.ActivePersistents) {
			if (persistent is IAIDangerHint) {
				IAIDangerHint hint = (IAIDangerHint) persistent;
				if (Vector3.Distance(Ship.Position, hint.Position) < hint.DangerRadius) {
					_areaThreat = hint;
					break;
				}
			}
		}

		yield return null;
	}

	private void RepelFromCollisions() {
		Vector3 repulsion = Vector3.zero;
		float radius = Ship.Radius;
		foreach (Rigidbody rigid in rigidHash) {
			if (rigid == null) {
				continue;
			}
			if (Player.PlayerShip == null || rigid != Player.PlayerShip.Rigid) {
				// The push grows with the square root of the mass ratio and falls with distance
				// measured in ship radii: a body four times heavier at two radii adds a unit push,
				// scaled to 14 by REPULSION.
				float mod = Mathf.Sqrt((rigid.mass) / Ship.Rigid.mass);
				Vector3 diff = transform.position - rigid.position;
				float dist = diff.magnitude / radius;
				repulsion += diff.normalized * mod / dist;
			}
		}
		Ship.Rigid.AddForce(repulsion * REPULSION, ForceMode.Acceleration);
	}

	float EvaluateCollision(Rigidbody other) {
		// Closer is worse
		float distBefore = Vector3.Distance(Ship.Position, other.position);
		float distAfter = Vector3.Distance(Ship.Position + Ship.Rigid.velocity, other.position + other.velocity);
		// Velocity is per second, so this is the closing distance over one second plus 2; objects
		// closing at 8 units per second score 10 when the masses are equal.
		float delta = (distBefore - distAfter) + 2f;
		if (delta <= 0) {
			return 0;
		}

		// Bigger is worse
		float mod = other.mass / Ship.Rigid.mass;

		return delta * mod;
	}

	float EvaluateTurretTarget(Health target) {
		if (!Team.IsEnemy(target)) {
			return 0f;
		}

		float range = Ship.Turrets.Range;
		float dist = Vector3.Distance(transform.position, target.transform.position);
		if (dist > range) {
			return 0f;
		}

		float value = 0f;
		ShipModule shipModule = target.GetComponent<ShipModule>();
		// Ship modules use their threat level; for other bodies the later checks override earlier
		// ones, so an alert mine wins over a fighter or missile on the same object.
		if (shipModule != null) {
			value = shipModule.ThreatLevel;
		} else {
			Missile missile = target.GetComponent<Missile>();
			if (missile != null) {
				value = missile.damage * missileTargetingMultiplier;
			}
			Fighter fighter = target.GetComponent<Fighter>();
			if (fighter != null) {
				value = fighter.attackDamage * fighter.fireRate;
			}
			Mine mine = target.GetComponent<Mine>();
			if (mine != null && mine.IsAlert) {
				value = mine.damage / 2;
			}
		}
		// The value is divided by distance, so the same threat at half the distance scores double.
		value /= dist; // Closer is more valuable

		if (IsCloaked) {
			// Low priority visible targets
			value = value / 4;
		}

		return value;
	}

	float EvaluateMissileTarget(Ship target) {
		if (target == null || target.gameObject == null) {
			return 0;
		}

		if (!Team.IsEnemy(target.Owner)) {
			return 0;
		}

		Vector3 dir = target.Position - Ship.Position;
		float dist = dir.magnitude;
		if (dist > Ship.Missiles.Range*0.95f) {
			return 0;
		}
		// Targets closer than 20 units or beyond 95% of range score zero.
		if (dist < 20f) {
			return 0;
		}
		float angle = Vector3.Angle(dir, transform.forward);
		if (angle > missileFireArc/2f) {
			return 0;
		}
		// Threat is modified by angle, distance and player disposition
		float threat = Mathf.Sqrt(target.threatModel) * -Team.GetDisposition(target.Owner.teamId) * (100f/dist) * (10f/angle);
		return threat; 
	}

	float EvaluateBeamTarget(Ship target) {
		if (target == null || target.gameObject == null) {
			return 0;
		}
		if (!Team.IsEnemy(target.Owner)) {
			return 0;
		}

		float dist = Vector3.Distance(Ship.Position, target.Position);
		if (dist > Ship.Beams.Range*0.85f) {
			// Too far away for useful damage
			return 0;
		}

		float threat = Mathf.Sqrt(target.threatModel) * -Team.GetDisposition(target.Owner.teamId);
		// Closer the better
		threat = Mathf.Lerp(threat, 0, dist/Ship.Beams.Range);

		if (IsCloaked) {
			// Low priority visible targets
			threat = threat / 4;
		}

		return threat; 
	}

	float EvaluateFighterTarget(Ship target) {
		if (target == null || target.gameObject == null) {
			return 0;
		}

		if (!Team.IsEnemy(target.Owner)) {
			return 0;
		}

		float dist = Vector3.Distance(Ship.Position, target.Position);
		// Fighter reach is limited by fighterRange.
		if (dist > fighterRange*0.95f) {
			return 0;
		}

		// Unlike the other weapons, a farther target scores higher here: threat 16, disposition −1
		// at 400 units gives 4 × 20 = 80.
		float threat = Mathf.Sqrt(target.threatModel) * -Team.GetDisposition(target.Owner.teamId) * Mathf.Sqrt(dist);

		if (threat < minFighterValue) {
			threat = 0;
		}
		return threat; 
	}

	float EvaluateAxialTarget(Ship target) {
		if (target == null || target.gameObject == null) {
			return 0;
		}

		if (!Team.IsEnemy(target.Owner)) {
			return 0;
		}

		float dist = Vector3.Distance(Ship.Position, target.Position);
		if (dist > Ship.Axial.Range) {
			// Short range weapon
			return 0;
		}

		// Angle as a fraction of a full turn, so the multiplier runs from 2 dead ahead to 1.5
		// directly behind.
		float angle = Vector3.Angle(transform.forward, target.Position - Ship.Position) / 360f;
		float val = Mathf.Sqrt(target.threatModel) * -Team.GetDisposition(target.Owner.teamId);
		val *= 1 + (1f - angle);

		if (val < minAxialValue) {
			val = 0;
		}
		return val;
	}
	#endregion 
	
	#region Debugging
	private void UpdateVisualizer() {
		// The visualizer is created on demand and destroyed when the team manager's flag is turned
		// off.
		if (Manager<TeamManager>.Instance.visualizeAI) {
			if (visualizerInstance == null) {
				visualizerInstance = Instantiate(Manager<TeamManager>.Instance.aiVisualizerPrefab);
				visualizerInstance.ai = this;
			}
			visualizerInstance.transform.position = Ship.Position;
			visualizerInstance.intercept.vector = interceptVector;
			visualizerInstance.avoidance.vector = avoidance;
			visualizerInstance.steering.vector = steering;
			visualizerInstance.Command = command;
			visualizerInstance.commandValues.text = bestPatrol + "\n" + bestAttack + "\n" + bestFlee + "\n"
							+ "Leave value: " + leaveValue + "\n"
							+ "Attack Range: " + AttackRange + "\n"
							+ "Energy: " + Ship.Reactor.Energy + "\n"
							+ "Hull: " + Ship.hullIntegrity + "\n"
							+ "Player Disposition: " + Team.GetDisposition(TeamId.PLAYER) + "\n"
							+ "Total Collision Threat: " + collisionThreatTotal + "\n"
							+ "Local Strength: " + localStrength + "\n"
							+ "Local Threat: " + localThreat + "\n"
							+ "Player Advantages: " + TeamManager.GetPlayerDamageAdvantage(Team.teamId);
							
		} else if (visualizerInstance != null) {
			Destroy(visualizerInstance.gameObject);
		}
	}
	#endregion

#region Ship control
	[NonSerialized]
	private Rigidbody _collisionThreat;
	private IAIDangerHint _areaThreat;
	public float collisionThreatValue = 0;
	private int collisionThreats = 0;
	/// <summary>
	/// Sum of all scores from the last scan; above 1 it lowers speedLimit in UpdateEngines.
	/// </summary>
	private float collisionThreatTotal = 0;
	private System.Collections.Generic.HashSet<Rigidbody> rigidHash = new HashSet<Rigidbody>();
	#endregion

#region Skirmishing
#endregion

	protected Vector3 TurretFirePosition() {
		Vector3 firePosition = Ship.Position;

		if (turretTarget != null) {

			float distance = Vector3.Distance(Ship.Position, turretTarget.transform.position);

			// The random point lies within 40% of the range around the target, so spread grows
			// with distance.
			Vector3 randomOffset = turretTarget.transform.position + (Random.insideUnitSphere * distance * 0.4f);
			Vector3 correctedOffset = Intercept.FirstOrderIntercept(Ship.Position, Ship.Rigid.velocity, Ship.Turrets.ProjectileSpeed,
			                              turretTarget.transform.position, turretTarget.Rigidbody.velocity);

			// The blend weight is drawn between the training level and 1: at training 0.95 shots
			// land almost on the lead point, at 0 anywhere between the random point and the lead.
			float rand = Random.Range(turretTraining, 1f);

			firePosition = Vector3.Lerp(randomOffset, correctedOffset, rand);
			// Flattened to y = 0, so aiming assumes the plane of play.
			firePosition.y = 0;
		}
		return firePosition;
	}

	protected bool CanSee(Visible visible) {
		return VisibilityManager.CanShipSee(Ship, visible);
	}

	#region PERSISTENCE
	public void LoadFromData(object data) {
		// The cast expects ShipAIData, the type GetSaveData produces.
		isWandering = ((ShipAIData)data).isWandering;
	}

	public object GetSaveData() {
		return new ShipAIData {
			isWandering = isWandering
		};
	}
	#endregion PERSISTENCE
}
