/*
 * Launches player drones one at a time at secondary targets, flocks them, and returns them to the
 * ship's drone stock. Each Launch adds a pooled fighter to the squadron. Every frame, UpdateFlock
 * steers fighters that still have a target toward it and sends the rest, including those past
 * their flight time, back to the module. A fighter that gets within about 1.73 units is removed
 * and credited back through Ship.Drones.AddDrone. Killed fighters are only dropped from the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerDroneModule : ShipModule
{
	public const float LAUNCH_RATE = 2f;
	public GameObject fighterPrefab;
	
	private List<Fighter> squadron = new List<Fighter>();
	
	public override float ThreatLevel
	{
		get {
			Fighter fighter = fighterPrefab.GetComponent<Fighter>();
			// Threat assumes every drone the ship can carry is out, each weighted at six times the
			// prefab's attack damage.
			float droneThreat = fighter.attackDamage * 6f * Ship.Drones.MaxDrones;
			return Health.maxHealth * 0.1f + droneThreat;
		}
	}
	
	public override int Size {
		get {
			return 2;
		}
	}
	
	public int SquadronCount
	{
		get { return squadron.Count; }
	}
	
	protected void Update ()
	{
		if(Ship == null || !Ship.IsAlive)
			return;
		
		UpdateFlock();
	}
	
	void UpdateFlock ()
	{
		if(squadron.Count == 0)
			return;
		
		squadron.RemoveAll(item => item == null);
		
		Vector3 center = Vector3.zero;
		Vector3 heading = Vector3.zero;
		Vector3 cohesionVector;
		Vector3 avoidVector;
		Vector3 targetVector;
		
		foreach(Fighter fighter in squadron) {
			Vector3 vel = fighter.Rigid.velocity;
			heading += vel;
			center += fighter.transform.position;
		}
		
		heading /= squadron.Count;
		heading.y = 0f;
		heading = heading.normalized;
		
		center /= squadron.Count;
		center.y = 0f;
		
		float sepRadSqr = Mathf.Pow(Ship.Drones.separationRadius, 2f);
		
		// Walking backward keeps the loop valid when RecoverFighter removes the current fighter
		// from the list.
		for(int i = squadron.Count - 1; i >= 0; i--) {
			Fighter fighter = squadron[i];
			
			if(fighter.recovered)
				continue;
			
			cohesionVector = (center - fighter.transform.position).normalized;
			
			targetVector = Vector3.zero;
			Vector3 newForward = fighter.transform.forward;
			// Clearing the target once a drone has flown longer than FlightTime ends its attack
			// and sends it toward recovery.
			if(fighter.Age > Ship.Drones.FlightTime)
				fighter.Target = null;
			
			if(fighter.Target != null) {
				//avoid other fighters
				avoidVector = Vector3.zero;
				// Separation applies only while attacking, so returning drones can bunch together.
				foreach(Fighter other in squadron) {
					Vector3 dif = fighter.transform.position - other.transform.position;
					if(dif.sqrMagnitude < sepRadSqr)
						avoidVector += dif.normalized;
				}
				
				// Drones chase their target only while the PingPong phase over attackPeriod is
				// above 0.33, which alternates attack runs with regrouping.
				float phase = Mathf.PingPong(Time.time / Ship.Drones.attackPeriod, 1f);
				if(phase > 0.33f)
					targetVector = (fighter.Target.Position - fighter.transform.position).normalized;
				
				// Attacking drones blend only the alignment, separation and target vectors.
				newForward = (
					heading * Ship.Drones.alignmentWeight +
					avoidVector * Ship.Drones.separationWeight +
					targetVector * Ship.Drones.targetWeight
				).normalized;
			}
			else {
				//maneuver towards recovery
				Vector3 dif = transform.position - fighter.transform.position;
				// When Intercept.InTurningRadius reports true for the module's position, the drone
				// keeps its current heading instead of turning straight at the module.
				if(Intercept.InTurningRadius(fighter.transform, transform.position, fighter.Rigid.velocity.magnitude, Ship.Drones.fighterTurn, 0f))
					newForward = fighter.transform.forward;
				else
					newForward = dif.normalized;
				
				// A squared distance under 3 means the drone is within about 1.73 units of the
				// module.
				if(dif.sqrMagnitude < 3f)
					RecoverFighter(fighter);
			}
			
			float dot = Vector3.Dot(newForward, transform.forward);
			float speed = Ship.Drones.DroneSpeed;
			// Both branches use 10%, so speed runs from 90% to 110% of DroneSpeed depending on how
			// well the heading lines up with the ship's forward.
			if(dot < 0)
				speed += speed * 0.1f * dot;
			else
				speed += speed * 0.1f * dot;
			
			Vector3 dir = Vector3.RotateTowards(fighter.transform.forward, newForward, Time.deltaTime * Ship.Drones.fighterTurn, 0f);
			dir.y = 0f;
			fighter.transform.rotation = Quaternion.LookRotation(dir);
			// A recovered fighter is held still.
			if(!fighter.recovered)
				fighter.Rigid.velocity = fighter.transform.forward * speed;
			else
				fighter.Rigid.velocity = Vector3.zero;
			
		}
	}
	
	public void Launch (ISecondaryTarget target)
	{
		GameObject go = PoolingManager.GetInstance(fighterPrefab);
		
		Fighter fighter = go.GetComponent<Fighter>();
		fighter.MotherShip = Ship;
		// A target that is not a Ship becomes null, so such a drone starts out heading for
		// recovery.
		fighter.Target = target as Ship;
		// Both maximum and current health are set, so a pooled fighter starts at full drone
		// health.
		fighter.Health.maxHealth = Ship.Drones.DroneHealth;
		fighter.Health.current = Ship.Drones.DroneHealth;
		fighter.attackDamage = Ship.Drones.DroneDamage;
		
		Vector3 pos = transform.position;
		pos.y = 0f;
		fighter.transform.position = pos;
		Vector3 rot = transform.rotation.eulerAngles;
		rot.y += Random.Range(-25, 25);
		fighter.transform.rotation = Quaternion.Euler(rot);
		fighter.Rigid.velocity = fighter.transform.forward * Ship.Drones.DroneSpeed;
		foreach(TrailRenderer trail in fighter.GetComponentsInChildren<TrailRenderer>())
			trail.Clear();
		
		fighter.transform.position += fighter.transform.forward * 0.5f;
		fighter.Owner.teamId = Ship.Owner.teamId;
		fighter.Health.OnKilled += OnFighterKilled;
		
		squadron.Add(fighter);
		
		SoundManager.PlaySound(SoundManager.GameSound.FIGHTER_LAUNCH, transform.position, 0.66f, 1f);
	}
	
	void RecoverFighter (Fighter fighter)
	{
		squadron.Remove(fighter);
		// Unsubscribing here keeps a later kill of the pooled object from reaching
		// OnFighterKilled.
		fighter.Health.OnKilled -= OnFighterKilled;
		fighter.Recover();
		Ship.Drones.AddDrone();
	}
	
	void OnFighterKilled (Health health)
	{
		Fighter fighter = health.GetComponent<Fighter>();
		squadron.Remove(fighter);
		health.OnKilled -= OnFighterKilled;
	}
}
