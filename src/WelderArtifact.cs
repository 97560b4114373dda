/*
 * Runs a beam emitter at a persistent location. While the location has the ACTIVE flag, the beam
 * grows toward range, its particles play, and its glow flickers through a start-up pattern before
 * staying lit; each frame it damages the nearest valid Health along its backward axis. Without the
 * flag, the beam shrinks back and the light, glow and particles turn off. CurrentLength drives
 * both the drawn line and the ray length, so damage reaches only as far as the beam is drawn.
 */
using UnityEngine;

public class WelderArtifact : PersistentLocation {
	public Renderer visual;

	public LineRenderer line;
	public Light beamLight;

	public string destinationId;

	public float range;

	public float peakDamage;

	public LayerMask hitMask;

	public GameObject impactPrefab;

	ParticleSystem[] particles;

	float timer;

	RaycastHit[] buffer = new RaycastHit[32];

	float CurrentLength {
		get {
			return _currentLength;
		}
		set {
			_currentLength = value;
			line.SetPosition(0, Vector3.zero);
			// The line's end lies on local negative Z, matching the -transform.forward damage ray.
			line.SetPosition(1, new Vector3(0, 0,-_currentLength));
		}
	}
	public float _currentLength;

	void Awake() {
		visual.material.DisableKeyword("_EMISSION");
		particles = GetComponentsInChildren<ParticleSystem>();
	}

	protected override void FirstUpdate() {
		base.FirstUpdate();
		// Each artifact starts at a random yaw.
		transform.eulerAngles = new Vector3(0, Random.Range(0, 360), 0);
	}

	protected override void Update() {
		base.Update();

		if (!HasFlag("ACTIVE")) {
			// The length changes by up to 500 units per second in either direction.
			if (CurrentLength > 0) CurrentLength = Mathf.MoveTowards(CurrentLength, 0, Time.deltaTime * 500);
			beamLight.enabled = false;
			visual.material.DisableKeyword("_EMISSION");

			foreach (var p in particles) {
				p.Stop();
			}

			return;
		}

		foreach (var p in particles) {
			p.Play();
		}

		if (CurrentLength < range) CurrentLength = Mathf.MoveTowards(CurrentLength, range, Time.deltaTime * 500);
		beamLight.enabled = true;
		timer += Time.deltaTime;
		bool on = false;
		// timer advances only while the beam is active. In its first 2 seconds the glow is on
		// during five short windows that get longer, and after that it stays on.
		if (timer < 2) {
			if (timer > 0.1f && timer < 0.13f) on = true;
			if (timer > 0.3f && timer < 0.35f) on = true;
			if (timer > 0.5f && timer < 0.6f) on = true;
			if (timer > 0.8f && timer < 1.2f) on = true;
			if (timer > 1.4f && timer < 1.8f) on = true;
		} else {
			on = true;
		}

		if (on) visual.material.EnableKeyword("_EMISSION");
		else visual.material.DisableKeyword("_EMISSION");

		DealDamage(-transform.forward);
	}

	void DealDamage(Vector3 direction) {
		var hits = Physics.RaycastNonAlloc(transform.position, direction, buffer, CurrentLength, hitMask);
		var minDist = float.PositiveInfinity;
		Health hitHealth = null;
		Vector3 hitPoint = Vector3.zero;
		if (hits > 0) {
			for (var i = 0; i < hits; i++) {
				float dist = Vector3.SqrMagnitude(transform.position - buffer[i].point);
				// Keeps the closest hit that has a Health with an owner. A target whose team has
				// the HULL_INTEGRITY tech is skipped while it is at or below 15% health, so a
				// farther hit can be chosen instead.
				if (dist < minDist) {
					var health = buffer[i].collider.GetComponent<Health>();
					if (health != null && health.Owner != null) {
						if (!health.Owner.Team.HasTech("HULL_INTEGRITY") || health.HealthPercent > 0.15f) {
							minDist = dist;
							hitHealth = health;
							hitPoint = buffer[i].point;
						}
					}
				}
			}
		}

		if (hitHealth != null) {
			var dist = Vector3.Distance(transform.position, hitHealth.transform.position);
			// Damage falls linearly with the target's own distance: at half the beam length the
			// target takes half of peakDamage per second, scaled by frame time.
			var damagePerSecond = Mathf.Lerp(peakDamage, 0, dist / CurrentLength);
			hitHealth.TakeDamage(damagePerSecond * Time.deltaTime, null);
			// Impact effects spawn with probability damagePerSecond/1.5 relative to peak. At peak they
			// appear two thirds of the time.
			if (impactPrefab != null && Random.Range(0.0f, 1.5f) < damagePerSecond / peakDamage) {
				GameObject impact = PoolingManager.GetInstance(impactPrefab);
				impact.transform.rotation = Quaternion.LookRotation(direction);
				impact.transform.position = hitPoint;
			}
		}
	}
}
