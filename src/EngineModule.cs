/*
 * Drives an engine module's particle and trail effects each frame from its ship's engine state.
 * Update eases a smoothed impulse toward the engines' effective impulse and randomizes it while
 * sputtering. It then uses that value to fade the thrust colour, and the optional turbo colour,
 * from black up to the colours captured in Awake. A hop trail grows while Hopping is true and
 * fades afterward, with its length in seconds following hopTrailTime.
 */
using UnityEngine;

public class EngineModule : ShipModule
{	
	public ParticleSystem thrustParticles;
	public ParticleSystem turboParticles;
	public TrailRenderer hopperTrail;
	
	private float smoothedImpulse;
	private Color thrustColor;
	private Color turboColor;
	private ParticleSystem.MainModule thrustMain;
	private ParticleSystem.MainModule turboMain;
	private ParticleSystem.EmissionModule turboEmission;

	private bool _hopping;
	private float hopTrailTime;
	private Vector3 lastPos;
	
	public bool Hopping
	{
		get { return _hopping; }
		set {
			if (_hopping != value) {
				_hopping = value;
				if(_hopping) {
					// Starting a hop restarts the trail length at zero and wipes old trail points,
					// so each hop's trail grows in from nothing.
					hopTrailTime = 0f;
					if(hopperTrail != null)
						hopperTrail.Clear();
				}
			}
		}
	}
	
	public override string StatsDescription
	{
		get {
			return base.StatsDescription + string.Format("\nThrust: {0:F0}",
				Player.Team.GetStatModifier(Stat.ENGINE_THRUST));
		}
	}
	
	void Awake ()
	{
		thrustParticles.Clear();
		thrustColor = thrustParticles.main.startColor.color;
		thrustMain = thrustParticles.main;
		
		if(turboParticles != null) {
			turboColor = turboParticles.main.startColor.color;
			turboParticles.Clear();
			turboEmission = turboParticles.emission;
			turboMain = turboParticles.main;
		}
	}
	
	protected void Update ()
	{
		//Thrust effects
		if(Ship == null)
			return;
		// The value moves at most 2 per second, so going from 0 to 1 takes half a second.
		// Color.Lerp below clamps it to 0..1 anyway.
		smoothedImpulse = Mathf.MoveTowards(smoothedImpulse, Ship.Engines.EffectiveImpulse, Time.deltaTime * 2f);
		if(Ship.Engines.Sputtering)
			smoothedImpulse = Random.Range(0f, smoothedImpulse);
		
		Color colorA = Color.Lerp(Color.black, thrustColor, smoothedImpulse);
		thrustMain.startColor = new ParticleSystem.MinMaxGradient(colorA);
		
		if(turboParticles != null) {
			turboEmission.enabled = Ship.Engines.TurboOn;
			colorA = Color.Lerp(Color.black, turboColor, smoothedImpulse);
			turboMain.startColor = new ParticleSystem.MinMaxGradient(colorA);
		}
		
		if(hopperTrail != null) {
			if(Hopping) {
				// A move of over 200 units in one frame is treated as a jump, and clearing the
				// trail keeps it from drawing a streak across the gap.
				if(Vector3.Distance(lastPos, transform.position) > 200f)
					hopperTrail.Clear();
				// The trail length grows by one second per second, up to 2.
				hopTrailTime = Mathf.MoveTowards(hopTrailTime, 2f, Time.deltaTime);
				hopperTrail.enabled = true;
				lastPos = transform.position;
			}
			else {
				lastPos = transform.position;
				hopTrailTime = Mathf.MoveTowards(hopTrailTime, 0f, Time.deltaTime);
			}
			// Below 0.01 the trail is switched off and snapped to zero rather than kept at a
			// near-zero length.
			if(hopTrailTime < 0.01f) {
				hopTrailTime = 0f;
				hopperTrail.enabled = false;
			}
			else {
				hopperTrail.enabled = true;
				hopperTrail.time = hopTrailTime;
			}
		}
	}
}
