/*
 * Base class for hex-placed ship modules. It finds and caches its parent Ship, Health and Dropper
 * on demand, and converts to and from ModuleData for saving. Each frame, Update attaches a pooled
 * burn effect once the module is damaged and the ship is no faster than MAX_BURN_SPEED, then feeds
 * it the health ratio, or 1 when burning is suppressed. Efficacy scales module output by damage,
 * with a floor set by the ship's hardening stat. Subclasses override MaxInstalled, Size,
 * ThreatLevel, Efficacy and StatsDescription.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipModule : MonoBehaviour, ISaveable<ModuleData>
{
	const float MAX_BURN_SPEED = 100f;
	
	public string moduleName;
	[TextArea(3, 6)]
	public string description;
	public string prefabId;
	public List<CommodityQuantity> buildCost;
	public Technology techPrerequisite;
	public Sprite icon;
	public float mass = 1f;
	
	public HexCoordinates coordinates;
	
	private Ship _ship;
	[System.NonSerialized] public bool removed;
	public bool suppressBurn;
	
	private BurnEffect _burnEffect;
	
	[System.NonSerialized] private Health _health;
	[System.NonSerialized] private bool _collisionsDisabled;
	[System.NonSerialized] private Collider[] allColliders;
	private Dropper _dropper;
	
	public Ship Ship
	{
		get {
			if(_ship == null) {
				// The search includes inactive parents and keeps the nearest Ship found. A miss
				// leaves the cache null, so the next access searches again.
				Ship[] parentShips = GetComponentsInParent<Ship>(true);
				if(parentShips.Length > 0)
					_ship = parentShips[0];
			}
			return _ship;
		}
	}
	
	public Health Health
	{
		get {
			if(_health == null)
				_health = GetComponent<Health>();
			return _health;
		}
	}
	
	public virtual int MaxInstalled
	{
		get { return -1; }
	}
	
	public Dropper Dropper
	{
		get {
			if(_dropper == null)
				_dropper = GetComponent<Dropper>();
			// A missing Dropper is added on first access.
			if(_dropper == null)
				_dropper = gameObject.AddComponent<Dropper>();
			return _dropper;			
		}
	}
	
	public bool CollisionsDisabled
	{
		get { return _collisionsDisabled; }
		set {
			_collisionsDisabled = value;
			// Colliders are gathered only once, so colliders added afterward are not toggled.
			if(allColliders == null)
				allColliders = GetComponentsInChildren<Collider>();
			foreach(Collider c in allColliders)
				c.enabled = !_collisionsDisabled;
		}
	}
	
	public virtual float Efficacy
	{
		get {
			// Hardening is stored in hundredths and gives a floor from 0 to 1. For example,
			// hardening 40 at HealthPercent 0.25 gives Lerp(0.4, 1, 0.5) = 0.7.
			float damageCritical = Mathf.Clamp(Ship.Stats.GetStatValue(Stat.MODULE_HARDENING_100) * 0.01f, 0f, 1f);
			float damageEfficacy = Mathf.Lerp(damageCritical, 1f, Mathf.Sqrt(Health.HealthPercent));
			return damageEfficacy;
		}
	}

	public int Rotation
	{
		// Reads back as the nearest integer from 0 to 359, since Unity reports euler angles in that
		// range, a little off the whole angle that was set.
		get { return Mathf.RoundToInt(transform.localEulerAngles.y) % 360; }
		set {
			Vector3 euler = transform.localEulerAngles;
			euler.y = value;
			transform.localEulerAngles = euler;
		}
	}
	
	public bool IsAlive
	{
		get {
			if(Health != null)
				return Health.current > 0f;
			return false;
		}
	}
	
	public virtual int Size {
		get { return 1; }
	}
	
	public virtual float ThreatLevel
	{
		get { return Health.maxHealth * 0.1f; }
	}
	
	public virtual string StatsDescription
	{
		get {
			string str = string.Empty;
			str += "Mass: " + (int)(mass * 100f) + "\n";
			str += "Health: " + Health.maxHealth;
			return str;
		}
	}
	
	void Update ()
	{
		bool burning = false;
		if(Health.HealthPercent < 1f) {
			burning = true;
			// Modules on ships moving faster than MAX_BURN_SPEED show no fire.
			if(Ship != null && Ship.Speed > MAX_BURN_SPEED)
				burning = false;
			if(suppressBurn)
				burning = false;
			if(burning && _burnEffect == null)
				SpawnEffect();
		}
		
		if(_burnEffect != null) {
			// Setting 1 calms the effect but leaves it attached, ready for the next time the
			// module burns.
			if(burning)
				_burnEffect.HealthRatio = Health.HealthPercent;
			else
				_burnEffect.HealthRatio = 1f;
		}
	}
	
	public virtual void ModuleDestroyed ()
	{
	}
	
	public ModuleData GetSaveData ()
	{
		return new ModuleData() {
			prefabName = gameObject.name,
			x = coordinates.axialX,
			y = coordinates.axialY,
			rotation = Rotation,
			health = Health.current
		};
	}

	public void LoadFromData (ModuleData data)
	{
		Rotation = data.rotation;
		Health.current = data.health;
		coordinates = new HexCoordinates(data.x, data.y);
		// Loaded health is clamped to maxHealth only after it has been assigned.
		if(Health.current > Health.maxHealth)
			Health.current = Health.maxHealth;
	}
	
	void SpawnEffect ()
	{
		GameObject burnObject = PoolingManager.GetInstance("Hull Burn");
		_burnEffect = burnObject.GetComponent<BurnEffect>();
		_burnEffect.transform.parent = transform;
		_burnEffect.transform.localScale = Vector3.one;
		// The effect is placed within half a unit of the module's local centre on x and z, and
		// lifted to y = 1.
		Vector3 rand = Random.insideUnitSphere * 0.5f;
		rand.y = 1f;
		_burnEffect.transform.localPosition = rand;
	}
}

[System.Serializable]
public class ModuleData
{
	public string prefabName;
	public int x;
	public int y;
	public int rotation;
	public float health;
}
