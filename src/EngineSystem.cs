/*
 * Moves and turns the ship and runs its jump-style hop. Update recomputes max thrust from module
 * efficacy, eases the turn, keeps the ship level on the y = 0 plane and fades the engine, turbo
 * and retro sounds. FixedUpdate pushes the rigidbody forward, or backward at half strength, and
 * pays reactor energy for the thrust, scaling thrust down when energy runs short. A hop needs
 * calls in order: StartHopper opens the transition and starts charging, UpdateHopper builds charge
 * from reactor energy and projects the destination, ExecuteHop launches or fizzles, and EndHop
 * restores colliders and modules. RefreshModules rebuilds retro-thruster visuals on the outermost
 * modules.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;

public class EngineSystem : ShipSystem<EngineModule> {

	public const float MAX_TURN = 220F;
	
	/// <summary>
	/// Energy per unit of thrust per fixed step: 1000 thrust costs .57 energy, or about 1.68 with
	/// turbo.
	/// </summary>
	public const float E_PER_THRUST = .00057F;

	/// <summary>
	/// Turns hop charge per unit of mass into distance: distance = charge * 45 / mass.
	/// </summary>
	public const float HOP_DIST_MASS_E = 45F;

	public const float TURBO_ENERGY_MULT = 2.95F;

	public const float DEEP_SPACE_RANGE = 300F;

	public AudioSource enginesSound;
	public AudioSource turboSound;
	public AudioSource retroSound;

	public HopTransition hopTransitionPrefab;

	float _thrustImpulse;
	public float ThrustImpulse {
		get {
			return _thrustImpulse;
		}
		set {
			_thrustImpulse = Mathf.Clamp(value, -1, 1);
		}
	}

	/// <summary>
	/// Update writes this through this.maxThrust because a local variable of the same name shadows
	/// it there.
	/// </summary>
	[ReadOnly, ShowInInspector]
	float maxThrust;
	[ReadOnly, ShowInInspector]
	float currentThrust;

	[ReadOnly, ShowInInspector]
	float speed;

	public bool Sputtering {
		get {
			// _cleanBurn drops to 0 when the reactor cannot cover 110% of the thrust cost. It then
			// climbs back by 4 per second, so the ship sputters for about a quarter second after
			// energy recovers.
			return _cleanBurn < 1F;
		}
	}

	Rigidbody rigid;
	float _effectiveImpulse;
	float _targetTurnImpulse;
	float _turnImpulse;
	bool _turboOn;
	float _cleanBurn;
	[NonSerialized] float _deepSpace;
	float _hopperCharge;
	bool _hopperCharging;
	bool _hopperActive;
	SuperCoordinates _hopDestination;
	[NonSerialized] HopTransition _hopTransition;
	[NonSerialized] List<RetroThrust> retroThrusters;
	float _turboBoost = 1F;

	public float TurnRate {
		get {
			// Higher damping relative to mass turns faster. If damping equals mass, 0.5^.15 ≈
			// .901, giving (1 - .901) * 220 ≈ 21.8 degrees per second. Zero damping gives no turn.
			return (1F - Mathf.Pow(rigid.mass / (Ship.Stats.GetStatValue(Stat.INERTIA_DAMPING) + rigid.mass), .15F)) * MAX_TURN;
		}
	}

	public float PredictedMaxSpeed {
		get {
			float thrust = 0;
			float thrustPerModule = Ship.Stats.GetStatValue(Stat.ENGINE_THRUST);
			// Unlike Update, this counts full per-module thrust whatever each module's efficacy.
			// It then divides by mass times drag.
			foreach (EngineModule module in modules) {
				thrust += thrustPerModule;
			}
			return thrust / (rigid.mass * rigid.drag);
		}
	}

	public float EffectiveImpulse {
		get {
			return _effectiveImpulse;
		}
	}

	public float DeepSpace {
		get {
			return _deepSpace;
		}
	}

	public float DeepSpaceBoost {
		get {
			return Ship.Stats.GetStatValue(Stat.ENGINE_DEEP_SPACE_100) * .01F;
		}
	}

	public bool TurboOn {
		get {
			return _turboOn;
		}
		set {
			_turboOn = value;
		}
	}

	public float TurnImpulse {
		get {
			return _targetTurnImpulse;
		}
		set {
			_targetTurnImpulse = Mathf.Clamp(value, -1, 1);
		}
	}

	public float HopDistance {
		get {
			if (_hopperCharge > 0) {
				// Example: charge 200 on a ship of mass 10 gives 200 * 45 / 10 = 900, then clamped
				// to HopMaxDistance. Zero or negative charge gives 0.
				return Mathf.Clamp(_hopperCharge * HOP_DIST_MASS_E / Ship.Rigid.mass, 0, HopMaxDistance);
			}
			return 0;
		}
	}

	public float HopMaxDistance {
		get {
			return Ship.Stats.GetStatValue(Stat.HOP_MAX_DISTANCE);
		}
	}

	public float HopSpeed {
		get {
			return Ship.Stats.GetStatValue(Stat.HOP_SPEED);
		}
	}

	public SuperCoordinates HopDestination {
		get {
			return _hopDestination;
		}
	}

	public float HopChargeRate {
		get {
			return Ship.Rigid.mass * Ship.Stats.GetStatValue(Stat.HOP_CHARGE_RATE_100) * .01F;
		}
	}

	public bool HopEngaged {
		get {
			return _hopTransition != null;
		}
	}

	public bool IsHopperReady {
		get {
			if (HopEngaged) {
				return false;
			}
			if (Ship.Hopper == null) {
				return false;
			}
			if (Ship.Hopper.ModuleCount == 0) {
				return false;
			}
			return true;
		}
	}

	public bool HopperCharging {
		get {
			return _hopperCharging;
		}
	}

	float HopperStartCharge {
		get {
			// Charge starts negative, so it must first climb to 0 before any distance counts. With
			// rate stat R it rises by mass * R / 100 per second, so reaching 0 takes 10000 / (45R)
			// seconds whatever the mass (about 2.2 s for R = 100). After that, distance grows by
			// .45R per second, energy permitting.
			return -Ship.Rigid.mass * 100F / HOP_DIST_MASS_E;
		}
	}

	void Start() {
		rigid = GetComponent<Rigidbody>();
		_hopperCharge = HopperStartCharge;
	}

	void Update() {
		// The hopper is updated before speed and turning, so the destination uses this frame's
		// charge but the ship's position from before this frame's turn.
		UpdateHopper();

		// This is the forward component of velocity in local space; ImpulseFixedUpdate uses it to
		// taper thrust above 150.
		speed = transform.InverseTransformDirection(Ship.Rigid.velocity).z;

		UpdateTurn();

		float maxThrust = 0;
		float thrustPerModule = Ship.Stats.GetStatValue(Stat.ENGINE_THRUST);
		// Each module adds thrust in proportion to its efficacy, so damaged or weak modules lower
		// the ceiling every frame.
		foreach (EngineModule module in modules) {
			maxThrust += module.Efficacy * thrustPerModule;
		}
		this.maxThrust = maxThrust;

		if (enginesSound != null) {
			enginesSound.volume = EffectiveImpulse;
		}

		if (turboSound != null) {
			if (TurboOn) {
				turboSound.volume = Mathf.MoveTowards(turboSound.volume, EffectiveImpulse * .05F, Time.deltaTime * 2F);
			} else {
				turboSound.volume = Mathf.MoveTowards(turboSound.volume, 0, Time.deltaTime * 2F);
			}
		}

		if (retroSound != null) {
			// Retro sound rises while turning beyond ±.1 or reversing beyond -.1, and fades
			// otherwise.
			if (TurnImpulse >  .1F || TurnImpulse < -.1F || ThrustImpulse < -.1F) {
				retroSound.volume = Mathf.MoveTowards(retroSound.volume, 1F, Time.deltaTime * 4F);
			} else {
				retroSound.volume = Mathf.MoveTowards(retroSound.volume, 0F, Time.deltaTime * 4F);
			}
		}

		// TURBO_BOOST is a percentage: 50 makes turbo multiply forward thrust by 1.5.
		_turboBoost = 1F + Ship.Stats.GetStatValue(Stat.TURBO_BOOST) / 100F;
	}

	void UpdateHopper() {
		if (_hopperActive) {
			// Charging stops once the projected distance reaches the maximum; the destination
			// keeps updating.
			if (HopDistance < HopMaxDistance) {
				float delta = HopChargeRate * Time.deltaTime;
				// Each frame's charge is capped by the reactor's energy. The energy drawn is
				// scaled by .99^reduction, so a reduction stat of 10 costs about 90.4% of the
				// charge gained.
				if (delta > Ship.Reactor.Energy) {
					delta = Ship.Reactor.Energy;
				}
				_hopperCharge += delta;
				float reduction = Mathf.Pow(.99F, Ship.Stats.GetStatValue(Stat.HOP_ENERGY_REDUCTION));
				Ship.Reactor.DrawEnergy(delta * reduction);
			}

			// The destination starts as the ship's own coordinates and moves forward only once
			// charge is positive.
			SuperCoordinates destinationCoordinates = new SuperCoordinates(Ship.SuperCoordinates);
			if (_hopperCharge > 0) {
				Vector3 destination = Ship.Position + (transform.forward * HopDistance);
				destinationCoordinates.localX = destination.x;
				destinationCoordinates.localZ = destination.z;
			}
			_hopDestination = SuperCoordinates.Normalized(destinationCoordinates);
		}
	}

	public void StartHopper() {
		// Only one game transition can run at a time, so the hopper does not start charging while
		// another is active.
		if (GameManager.Transition != null) {
			Debug.LogWarning("Can't start transition");
			return;
		}
		_hopTransition = GameManager.StartTransition(hopTransitionPrefab) as HopTransition;
		_hopTransition.ship = Ship;
		_hopTransition.speed = HopSpeed;

		_hopperCharging = true;
		_hopperActive = true;
	}

	/// <summary>
	/// Needs a prior StartHopper, since it writes to _hopTransition. HopDistance is read before the
	/// charge is reset below, so this order must stay.
	/// </summary>
	public void ExecuteHop() {
		_hopperCharging = false;
		_targetTurnImpulse = 0;
		if (_hopperCharge > 0) {
			_hopTransition.State = HopTransition.HopState.HOPPING;
			_hopTransition.start = Ship.SuperCoordinates;
			// Colliders stay off and modules stay in hopping mode until EndHop is called.
			Ship.CollidersEnabled = false;
			_hopTransition.distance = HopDistance;
			foreach (EngineModule module in modules) {
				module.Hopping = true;
			}
		} else {
			_hopTransition.State = HopTransition.HopState.FIZZLED;
		}
		// Both outcomes reset charge and stop UpdateHopper from charging further.
		_hopperCharge = HopperStartCharge;
		_hopperActive = false;
	}

	/// <summary>
	/// Undoes the collider and module changes made by ExecuteHop.
	/// </summary>
	public void EndHop() {
		Ship.CollidersEnabled = true;
		foreach (EngineModule module in modules) {
			module.Hopping = false;
		}
	}

	void UpdateTurn() {
		// The applied turn eases toward the requested one by 4 * deltaTime of the gap per frame.
		_turnImpulse = Mathf.Lerp(_turnImpulse, _targetTurnImpulse, Time.deltaTime * 4F);

		Vector3 euler = Ship.transform.eulerAngles;
		// eulerAngles reports 0 to 360, so a -1° tilt reads as 359 and also triggers the reset.
		// Only 0 to 5 on each axis is left alone.
		if (euler.x < -5 || euler.x > 5 || euler.z < -5 || euler.z > 5) {
			Ship.transform.eulerAngles = new Vector3(0, euler.y, 0);
		}

		// Keeps the ship on the y = 0 plane by snapping it back once it drifts more than .1.
		if (Ship.transform.position.y < -.1F || Ship.transform.position.y > .1F) {
			Ship.transform.position = new Vector3(Ship.transform.position.x, 0, Ship.transform.position.z);
		}

		float rot = TurnRate * _turnImpulse * Time.deltaTime;

		// Maps the roll into -180..180: 350 becomes -10.
		float zRot = Ship.moduleContainer.localEulerAngles.z;
		if (zRot > 180) {
			zRot -= 360;
		}

		Ship.transform.Rotate(transform.up * rot);
		// Banks the module container against the turn while roll is within ±25°. The next line
		// undoes 2.5% of the current roll each frame, so the hull levels out once turning stops:
		// at 20° it rolls back .5°.
		if (zRot < 25 && zRot > -25) {
			Ship.moduleContainer.Rotate(new Vector3(0, 0, -rot * .55F));
		}
		Ship.moduleContainer.Rotate(new Vector3(0, 0, -zRot * .025F));
	}

	public override void RefreshModules(ICollection<ShipModule> moduleValues) {
		base.RefreshModules(moduleValues);
		// Teams without a retro-thrust prefab keep no thrusters. Existing ones are only destroyed
		// after this check passes.
		if (Ship.Owner.Team.retroThrustPrefab == null) {
			// Team has no retro thrust.
			return;
		}
		if (retroThrusters != null) {
			foreach (RetroThrust retroThrust in retroThrusters) {
				if (retroThrust != null) {
					Destroy(retroThrust.gameObject);
				}
			}
			retroThrusters.Clear();
		} else {
			retroThrusters = new List<RetroThrust>();
		}
		// Bounds start at 0, so extremes are measured against the ship's origin. A module must sit
		// at or beyond the origin on that side to count.
		float back = 0;
		float left = 0;
		float right = 0;
		foreach (ShipModule module in moduleValues) {
			if (module.transform.localPosition.z > back) {
				back = module.transform.localPosition.z;
			}
			if (module.transform.localPosition.x < left) {
				left = module.transform.localPosition.x;
			}
			if (module.transform.localPosition.x > right) {
				right = module.transform.localPosition.x;
			}
		}
		// Modules at the largest local z get a thruster 1.35 units along their forward axis.
		// Modules at the leftmost or rightmost x get side thrusters, except those at z ≈ 0. Their
		// orientation is picked from the sign of z.
		foreach (ShipModule module in moduleValues) {
			if (MiscUtil.NearlyEqual(module.transform.localPosition.z, back, .001F)) {
				RetroThrust thrust = Instantiate(Ship.Owner.Team.retroThrustPrefab, module.transform);
				thrust.transform.position = module.transform.position + (module.transform.forward * 1.35F);
				thrust.orientation = RetroThrust.Orientation.RETRO;
				retroThrusters.Add(thrust);
			}
			if (MiscUtil.NearlyEqual(module.transform.localPosition.x, left, .001F)) {
				if (!MiscUtil.NearlyEqual(module.transform.localPosition.z, 0, .001F)) {
					RetroThrust leftThrust = Instantiate(Ship.Owner.Team.retroThrustPrefab, module.transform);
					leftThrust.transform.position = module.transform.position + (module.transform.right * -1F);
					leftThrust.transform.Rotate(module.transform.forward, 90);
					retroThrusters.Add(leftThrust);
					if (module.transform.localPosition.z < 0) {
						leftThrust.orientation = RetroThrust.Orientation.PORT_COUNTER;
					} else {
						leftThrust.orientation = RetroThrust.Orientation.PORT_CLOCKWISE;
					}
				}
			}
			if (MiscUtil.NearlyEqual(module.transform.localPosition.x, right, .001F)) {
				if (!MiscUtil.NearlyEqual(module.transform.localPosition.z, 0, .001F)) {
					RetroThrust rightThrust = Instantiate(Ship.Owner.Team.retroThrustPrefab, module.transform);
					rightThrust.transform.position = module.transform.position + (module.transform.right * 1F);
					rightThrust.transform.Rotate(module.transform.forward, -90);
					retroThrusters.Add(rightThrust);
					if (module.transform.localPosition.z > 0) {
						rightThrust.orientation = RetroThrust.Orientation.STARBOARD_CLOCKWISE;
					} else {
						rightThrust.orientation = RetroThrust.Orientation.STARBOARD_COUNTER;
					}
				}
			}
		}
	}

	/// <summary>
	/// Finds the nearest planet, star, comet or warp nexus. Beyond 300 units the boost is Lerp(0,
	/// DeepSpaceBoost, (d - 300) / 300 * .175). At d = 600 that is 17.5% of the boost. Lerp clamps
	/// at about d ≈ 2014, and with no such bodies the distance stays MaxValue, giving the full
	/// boost.
	/// </summary>
	public void CalculateDeepSpaceBoost() {
		float nearestDistance = float.MaxValue;
		foreach (PersistentObject persistent in GameWorld.ActivePersistents) {
			if (persistent == null) {
				continue;
			}
			if (persistent is Planet || persistent is Star || persistent is Comet || persistent is WarpNexus) {
				float distance = Vector3.Distance(persistent.Position, Ship.Position);
				if (distance < nearestDistance) {
					nearestDistance = distance;
				}
			}
		}
		if (nearestDistance > DEEP_SPACE_RANGE) {
			_deepSpace = Mathf.Lerp(0, DeepSpaceBoost, (nearestDistance - DEEP_SPACE_RANGE) / DEEP_SPACE_RANGE * .175F);
		} else {
			_deepSpace = 0;
		}
	}

	void FixedUpdate() {
		ImpulseFixedUpdate();
	}

	void ImpulseFixedUpdate() {
		float thrust = Mathf.Abs(maxThrust * ThrustImpulse);
		float energyCost = E_PER_THRUST * thrust;
		if (TurboOn) {
			energyCost *= TURBO_ENERGY_MULT;
		}
		// When the reactor cannot pay, thrust shrinks to what the remaining energy buys, and all
		// of it is spent. Example: .2 energy without turbo gives .2 / .00057 ≈ 351 thrust.
		if (Ship.Reactor.Energy < energyCost) {
			thrust = Ship.Reactor.Energy / E_PER_THRUST;
			if (TurboOn) {
				thrust /= TURBO_ENERGY_MULT;
			}
			energyCost = Ship.Reactor.Energy;
		}
		if (Ship.Reactor.Energy < energyCost * 1.1F) {
			_cleanBurn = 0;
		} else if (_cleanBurn < 1) {
			_cleanBurn += Time.fixedDeltaTime * 4F;
		}

		if (ThrustImpulse >= 0) {
			// The impulse is the fraction of max thrust actually afforded, taken before turbo and
			// deep-space boosts. Full throttle with ample energy gives 1.
			_effectiveImpulse = maxThrust > 0 ? thrust / maxThrust : 0;
			if (TurboOn) {
				thrust *= _turboBoost;
			}

			thrust *= 1F + _deepSpace;
			// Above a forward speed of 150, thrust is divided down: at 200 it becomes thrust /
			// 1.1.
			if (speed > 150) {
				float extraSpeed = speed - 150;
				thrust /= 1F + extraSpeed / 500F;
			}

			currentThrust = thrust;

			rigid.AddForce(transform.forward * thrust, ForceMode.Force);
		} else {
			// Reverse gets half the force, but the energy cost above was computed at full thrust.
			thrust = thrust * .5F;
			_effectiveImpulse = maxThrust > 0 ? -thrust / maxThrust : 0;
			rigid.AddForce(-transform.forward * thrust, ForceMode.Force);
		}
		Ship.Reactor.DrawEnergy(energyCost);
	}
}
