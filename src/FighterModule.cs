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
	
	/// <summary>
	/// Threat is assumed to be six hits per fighter across a full squadron, plus a tenth of module
	/// health.
	/// </summary>
	public override float ThreatLevel
	{
		get {
			Fighter f = fighterPrefab.GetComponent<Fighter>();
			float d = f.attackDamage * 6f * MaxFighters;
			return Health.maxHealth * 0.1f + d;
		}
	}
	
	public int MaxFighters
	{
		get {
			if(Ship == null)
				return 0;
			// A damaged bay launches fewer fighters, e.g. squadron size 6 at efficacy 0.75 rounds
			// to 5 (4.5 rounds to even).
			return (int)Mathf.Round(Ship.Fighters.SquadronSize * Efficacy);
		}
	}
	
	public bool WaveReady
	{
		get {
			// A new wave is only ready once every fighter from the last one is gone.
			return squadron.Count == 0;
		}
	}
	
	protected void Update ()
	{
		if(Ship == null || !Ship.IsAlive)
			return;
		// The timer stops counting once past the launch interval, so a ready bay fires at once
		// when a wave is ordered.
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
		
		// Pooled or destroyed fighters can leave null entries, which are dropped before averaging.
		squadron.RemoveAll(item => item == null);
		
		Vector3 center = Vector3.zero;
		Vector3 heading = Vector3.zero;
		Vector3 cohesionVector;
		Vector3 avoidVector;
		Vector3 targetVector;
		
		foreach(Fighter f in squadron) {
			Vector3 vel = f.Rigid.velocity;
			heading += vel;
			center += f.transform.position;
		}
		
		// Average velocity and position, flattened to the y = 0 plane, drive alignment and
		// cohesion.
		heading /= squadron.Count;
		heading.y = 0f;
		heading = heading.normalized;
		
		center /= squadron.Count;
		center.y = 0f;
		
		float sepRadSqr = Mathf.Pow(Ship.Fighters.separationRadius, 2f);
		
		int id = 0;
		foreach(Fighter f in squadron) {
			cohesionVector = (center - f.transform.position).normalized;
			
			targetVector = Vector3.zero;
			if(launchTarget != null) {
				// Fighters steer at the target for about two thirds of each ping-pong cycle and
				// drift in formation for the rest.
				float r = Mathf.PingPong(Time.time / Ship.Fighters.attackPeriod, 1f);
				if(r > 0.33f)
					targetVector = (launchTarget.Position - f.transform.position).normalized;
			}
			
			avoidVector = Vector3.zero;
			// The fighter's own entry gives a zero difference, which normalizes to zero and adds
			// nothing.
			foreach(Fighter other in squadron) {
				Vector3 dif = f.transform.position - other.transform.position;
				if(dif.sqrMagnitude < sepRadSqr)
					avoidVector += dif.normalized;
			}
			
			Vector3 formationVector = Vector3.zero;
			int count = Ship.Fighters.formation.Count;
			if(count > 0 && squadron.Count > 0) {
				// Formation slots are relative to the first fighter in the list and wrap when
				// there are more fighters than slots.
				Transform leader = squadron[0].transform;
				formationVector = leader.TransformPoint(Ship.Fighters.formation[id % count]) - f.transform.position;
			}
			
			Vector3 move = (
				heading * Ship.Fighters.alignmentWeight +
				cohesionVector * Ship.Fighters.cohesionWeight +
				avoidVector * Ship.Fighters.separationWeight +
				formationVector * Ship.Fighters.formationWeight +
				targetVector * Ship.Fighters.targetWeight
			).normalized;
			
			float dot = Vector3.Dot(move, transform.forward);
			float speed = Ship.Fighters.fighterSpeed;
			// Flying against the mothership's facing slows a fighter by up to 25 percent; flying
			// with it speeds it up by up to 10 percent.
			if(dot < 0f)
				speed += speed * 0.25f * dot;
			else
				speed += speed * 0.1f * dot;
			
			Vector3 dir = Vector3.RotateTowards(f.transform.forward, move, Time.deltaTime * Ship.Fighters.fighterTurn, 0f);
			dir.y = 0f;
			f.transform.rotation = Quaternion.LookRotation(dir);
			f.Rigid.velocity = f.transform.forward * speed;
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
		
		Fighter f = go.GetComponent<Fighter>();
		f.MotherShip = Ship;
		f.Target = launchTarget;
		f.attackDamage = Ship.Fighters.DroneDamage;
		
		Vector3 pos = transform.position;
		pos.y = 0f;
		f.transform.position = pos;
		Vector3 rot = transform.rotation.eulerAngles;
		rot.y += Random.Range(-25, 25);
		f.transform.rotation = Quaternion.Euler(rot);
		f.Rigid.velocity = f.transform.forward * Ship.Fighters.fighterSpeed;
		foreach(TrailRenderer t in f.GetComponentsInChildren<TrailRenderer>())
			t.Clear();
		
		f.transform.position += f.transform.forward * 0.5f;
		f.Owner.teamId = Ship.Owner.teamId;
		f.Health.OnKilled += OnFighterKilled;
		
		squadron.Add(f);
		
		// The counter counts this fighter before it is checked, so one wave launches MaxFighters
		// fighters.
		if(++fighterCounter >= MaxFighters) {
			waveLaunching = false;
			fighterCounter = 0;
		}
		launchTimer = 0f;
	}
	
	/// <summary>
	/// Unsubscribing stops a pooled fighter from calling back into this bay after it is reused.
	/// </summary>
	void OnFighterKilled (Health health)
	{
		Fighter f = health.GetComponent<Fighter>();
		squadron.Remove(f);
		health.OnKilled -= OnFighterKilled;
	}
}
