/*
 * A Projectile that fades out. Over the last fadeTime seconds of its life, the tint alpha and the
 * trail length scale from full down to zero, and Recommission restores both and clears the trail
 * for reuse.
 */
using UnityEngine;

// Bullet with fading
public class SimpleProjectile : Projectile {
	public Renderer visual;
	public Light _light;
	public TrailRenderer trail;
	Color _normalColor;
	float trailTime;
	public float fadeTime = 0.1f;
	Rigidbody rigid;
	protected override void Awake ()
	{
		base.Awake();
		rigid = GetComponent<Rigidbody>();
		_normalColor = visual.material.GetColor("_TintColor");
		if (trail != null) {
			trailTime = trail.time;
			trail.Clear();
		}
	}

	protected override void Update ()
	{
		base.Update();
		if (Age > maxLife - fadeTime) {
			// Example: maxLife 2 and fadeTime 0.1 give a fade of 0.5 at age 1.95, which halves the
			// alpha and the trail time.
			float fade = (maxLife - Age) / fadeTime;
			var mat = visual.material;
			var c = _normalColor;
			c.a = c.a * fade;
			mat.SetColor("_TintColor", c);
			if (trail != null) {
				trail.time = trailTime * fade;
			}
		}
	}

	public override void Recommission ()
	{
		base.Recommission ();
		visual.material.SetColor("_TintColor", _normalColor);
		transform.rotation = Quaternion.identity;
		rigid.angularVelocity = Vector3.zero;
		if (trail != null) {
			trail.time = trailTime;
			trail.Clear();
		}
	}
}
