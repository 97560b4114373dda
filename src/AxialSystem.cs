/*
 * Charges an axial shot from reactor energy while Charging is set, and launches one pooled
 * projectile when firing is released. Update adds ChargeRate per second up to MaxCharge and draws
 * the same amount from the reactor. When idle, charge bleeds off at 10 per second. Setting Firing
 * to false while charging calls Fire, which launches only above MinCharge and then clears the
 * charge.
 */
using UnityEngine;

/// <summary>
/// Manages all active axial projectile launchers on a ship.
/// </summary>
public class AxialSystem : ShipSystem<AxialModule>, ISecondaryWeapon
{
	[System.NonSerialized] public float charge;
	private bool _firing;

	public bool Charging {get;set;}

	public float MaxCharge
	{
		get
		{
			return Ship.Stats.GetStatValue(Stat.AXIAL_MAX_CHARGE);
		}
	}

	public float MinCharge
	{
		get
		{
			return 1000;
		}
	}

	public float ChargeRate
	{
		get
		{
			return Ship.Reactor.ModuleCount * Ship.Stats.GetStatValue(Stat.AXIAL_CHARGE_RATE);
		}
	}

	public float DPE
	{
		get
		{
			// The stat is stored times 100, so a value of 250 gives 2.5 damage per unit of charge.
			return Ship.Stats.GetStatValue(Stat.AXIAL_DPE_100) * 0.01f;
		}
	}

	public string WeaponName
	{
		get
		{
			return "Axial Cannon";
		}
	}

	public bool ShipHas
	{
		get
		{
			return modules.Count > 0;
		}
	}

	public float Range
	{
		get
		{
			return 1000;
		}
	}

	public bool Firing
	{
		get
		{
			return Charging;
		}
		set
		{
			if(Charging && !value)
			{
				Fire();
			}
			Charging = value;
		}
	}

	public float PredictedDPS
	{
		get 
		{ 
			return DPE * ChargeRate;
		}
	}

	public ISecondaryTarget Target 
	{ 
		get;
		set;
	}

	public bool ReadyToFire
	{
		get
		{
			return charge > MinCharge;
		}
	}

	public void Discharge()
	{
		charge = 0;
		// Charge is already zero here, so the Fire this may trigger launches nothing.
		Firing = false;
	}

	void Update()
	{
		// Do nothing if unarmed
		if(modules.Count == 0)
		{
			Charging = false;
			charge = 0;
			return;
		}
		// Charge
		if(Charging)
		{
			// The limit is checked before adding, so charge can end up to one frame's amount above
			// MaxCharge. Nothing is added in a frame when the reactor holds no more than that
			// amount.
			if(charge < MaxCharge)
			{
				float amt = Time.deltaTime * ChargeRate;
				if(Ship.Reactor.Energy > amt)
				{
					charge += amt;
					Ship.Reactor.DrawEnergy(amt);
				}
			}
		}
		else
		{
			if(charge > 0)
			{
				charge -= Time.deltaTime * 10;
			}
			else
			{
				charge = 0;
			}
		}
	}

	public bool ValidSelection(ISecondaryTarget candidate)
	{
		return true;
	}

	public void Fire()
	{
		if(ReadyToFire)
		{
			AxialProjectile projectile = GetProjectile();
			if(projectile == null)
			{
				Debug.LogWarning("Unable to get projectile");
				return;
			}
			projectile.transform.parent = null;
			projectile.transform.position = modules[0].transform.position + transform.forward * 2;
			projectile.transform.rotation = transform.rotation;
			projectile.Rigid.velocity = Ship.Rigid.velocity + projectile.transform.forward * projectile.beamSpeed;
			projectile.teamId = this.Ship.Owner.teamId;
		    projectile.Damage = charge * DPE;
			modules[0].fireSound.Play();
		}
		charge = 0;
	    // Charging is cleared before Firing is set, so the setter does not call Fire a second
	    // time.
	    Charging = false;
		Firing = false;
	}

	AxialProjectile GetProjectile()
	{
		if(Ship == null || Ship.Owner == null || Ship.Owner.Team.axialProjectilePrefab == null) return null;
		return PoolingManager.GetInstance(Ship.Owner.Team.axialProjectilePrefab.name).GetComponent<AxialProjectile> ();
	}
}
