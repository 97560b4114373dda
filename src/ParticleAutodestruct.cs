/*
 * Removes a particle effect object once its child particle systems have finished. It first waits
 * until any system has a particle. Then, once none is alive and minLife has passed, it returns the
 * object to its pool or destroys it. A positive maxLife forces removal after that time.
 */
using UnityEngine;

public class ParticleAutodestruct : MonoBehaviour, IPoolableComponent {

	public float minLife;
	public float maxLife;
	public PooledObject pooled;

	[System.NonSerialized]
	private ParticleSystem[] particleSystems;
	[System.NonSerialized]
	private bool started;
	[System.NonSerialized]
	private float timer;

	public GameObject GameObject
	{
		get
		{
			return gameObject;
		}
	}

	void Awake ()
	{
		pooled = GetComponent<PooledObject> ();
		particleSystems = GetComponentsInChildren<ParticleSystem>();
		// With no systems there is nothing to watch, so the component switches itself off.
		if (particleSystems.Length == 0)
		{
			Debug.LogWarning ( this + " not attached to a particle system." );
			this.enabled = false;
		}
	}

	void Update ()
	{
		timer += Time.deltaTime;

		if (!started)
		{
			foreach (ParticleSystem ps in particleSystems)
			{
				if (ps.particleCount > 0)
				{
					started = true;
				}
			}
		}
		else
		{
			bool stillAlive = false;
			foreach (ParticleSystem ps in particleSystems)
			{
				if (ps.IsAlive())
				{
					stillAlive = true;
				}
			}

			// maxLife is only checked after something has emitted, because this branch needs
			// started.
			if (maxLife > 0f && timer > maxLife)
			{
				Debug.Log ( this + " exceeded max life, removing.");
				stillAlive = false;
			}

			if (!stillAlive && timer > minLife)
			{
				if (pooled != null)
				{
					pooled.Decommission();
				}
				else
				{
					Destroy (this.gameObject);
				}
			}
		}
	}

	public void Recommission ()
	{
		timer = 0f;
		started = false;

		foreach (ParticleSystem ps in particleSystems)
		{
			ps.Clear();
			ps.Play();
		}
	}
}
