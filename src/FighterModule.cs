/*
 * Launches waves of pooled fighters at a target ship and steers them as a flock. LaunchWave stores
 * the target and arms launching. Update then calls Launch once per 1/launchRate seconds until
 * MaxFighters fighters have gone out. Every frame, UpdateFlock blends alignment, cohesion,
 * separation, formation and target vectors, weighted by the ship's fighter settings, into each
 * fighter's heading and speed. Killed fighters leave the squadron through the OnKilled handler,
 * and WaveReady is true only while the squadron is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class FighterModule : ShipModule
{
	public float launchRate = 2f;
	public GameObject fighterPrefab;
	
	private List<Fighter> squadron = new List<Fighter>();
	private bool waveLaunching;
	private Ship launchTarget;
	private float launchTimer;
	private int fighterCounter;
	
	public override float ThreatLevel
	{
		get {
			Fighter fighter = fighterPrefab.GetComponent<Fighter>();
			// Threat counts a full wave, with each fighter weighted at six times its prefab attack
			// damage.
			float squadronThreat = fighter.attackDamage * 6f * MaxFighters;
			return Health.maxHealth * 0.1f + squadronThreat;
		}
	}
	
	public int MaxFighters
	{
		get {
			if(Ship == null)
				return 0;
			// Damage shrinks the wave. For example, a squadron size of 6 at efficacy 0.5 gives 3.
			return (int)Mathf.Round(Ship.Fighters.SquadronSize * Efficacy);
		}
	}
	
	public bool WaveReady
	{
		get {
			return squadron.Count == 0;
		}
	}
	
	protected void Update ()
	{
		if(Ship == null || !Ship.IsAlive)
			return;
		// The timer stops growing once it passes the interval and is reset only by Launch, so a
		// wave armed later fires its first fighter on the next frame.
		if(launchTimer > 1f / launchRate) {
			if(waveLaunching && launchTarget != null)
				Launch();
		}
		else
			launchTimer += Time.deltaTime;
		
		UpdateFlock();
	}
	
	void UpdateFlock ()
	{
		if(squadron.Count == 0)
			return;
		
		// Destroyed fighters compare equal to null in Unity and are dropped before averaging.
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
		// Heading and centre are flattened onto the y = 0 plane the fighters fly in.
		heading.y = 0f;
		heading = heading.normalized;
		
		center /= squadron.Count;
		center.y = 0f;
		
		float sepRadSqr = Mathf.Pow(Ship.Fighters.separationRadius, 2f);
		
		int id = 0;
		foreach(Fighter fighter in squadron) {
			cohesionVector = (center - fighter.transform.position).normalized;
			
			targetVector = Vector3.zero;
			if(launchTarget != null) {
				// PingPong over attackPeriod swings from 0 to 1 and back. Fighters chase the
				// target only while the phase is above 0.33, so attack runs alternate with
				// regrouping.
				float phase = Mathf.PingPong(Time.time / Ship.Fighters.attackPeriod, 1f);
				if(phase > 0.33f)
					targetVector = (launchTarget.Position - fighter.transform.position).normalized;
			}
			
			avoidVector = Vector3.zero;
			// Each fighter also meets itself here, but a zero difference normalizes to zero and
			// adds nothing.
			foreach(Fighter other in squadron) {
				Vector3 dif = fighter.transform.position - other.transform.position;
				if(dif.sqrMagnitude < sepRadSqr)
					avoidVector += dif.normalized;
			}
			
			Vector3 formationVector = Vector3.zero;
			int count = Ship.Fighters.formation.Count;
			if(count > 0 && squadron.Count > 0) {
				Transform leader = squadron[0].transform;
				// Formation slots are offsets in the lead fighter's local space, picked by list
				// position and wrapping around. With 3 slots, the fourth fighter takes slot 0.
				formationVector = leader.TransformPoint(Ship.Fighters.formation[id % count]) - fighter.transform.position;
			}
			
			Vector3 move = (
				heading * Ship.Fighters.alignmentWeight +
				cohesionVector * Ship.Fighters.cohesionWeight +
				avoidVector * Ship.Fighters.separationWeight +
				formationVector * Ship.Fighters.formationWeight +
				targetVector * Ship.Fighters.targetWeight
			).normalized;
			
			// Speed is judged against the mothership's forward, not the fighter's. Moving against
			// it slows a fighter by up to 25%, and moving along it speeds one up by up to 10%.
			float dot = Vector3.Dot(move, transform.forward);
			float speed = Ship.Fighters.fighterSpeed;
			if(dot < 0f)
				speed += speed * 0.25f * dot;
			else
				speed += speed * 0.1f * dot;
			
			// Turning is capped at fighterTurn radians per second.
			Vector3 dir = Vector3.RotateTowards(fighter.transform.forward, move, Time.deltaTime * Ship.Fighters.fighterTurn, 0f);
			dir.y = 0f;
			fighter.transform.rotation = Quaternion.LookRotation(dir);
			fighter.Rigid.velocity = fighter.transform.forward * speed;
			id++;
		}
	}
	
	public void LaunchWave (Ship target)
	{
		launchTarget = target;
		waveLaunching = true;
	}
	
	void Launch ()
	{
		GameObject go = PoolingManager.GetInstance(fighterPrefab);
		
		Fighter fighter = go.GetComponent<Fighter>();
		fighter.MotherShip = Ship;
		fighter.Target = launchTarget;
		fighter.attackDamage = Ship.Fighters.DroneDamage;
		
		Vector3 pos = transform.position;
		pos.y = 0f;
		fighter.transform.position = pos;
		Vector3 rot = transform.rotation.eulerAngles;
		// The integer Random.Range excludes 25, so the yaw offset is a whole number of degrees
		// from -25 to 24.
		rot.y += Random.Range(-25, 25);
		fighter.transform.rotation = Quaternion.Euler(rot);
		fighter.Rigid.velocity = fighter.transform.forward * Ship.Fighters.fighterSpeed;
		foreach(TrailRenderer trail in fighter.GetComponentsInChildren<TrailRenderer>())
			trail.Clear();
		
		// The spawn point is nudged half a unit forward along the fighter's randomized heading.
		fighter.transform.position += fighter.transform.forward * 0.5f;
		fighter.Owner.teamId = Ship.Owner.teamId;
		fighter.Health.OnKilled += OnFighterKilled;
		
		squadron.Add(fighter);
		
		// The counter counts this fighter before it is checked, so one wave launches MaxFighters
		// fighters.
		if(++fighterCounter >= MaxFighters) {
			waveLaunching = false;
			fighterCounter = 0;
		}
		launchTimer = 0f;
	}
	
	void OnFighterKilled (Health health)
	{
		Fighter fighter = health.GetComponent<Fighter>();
		squadron.Remove(fighter);
		health.OnKilled -= OnFighterKilled;
	}
}
