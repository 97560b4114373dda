using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BeamSystem : ShipSystem<BeamModule>, ISecondaryWeapon
{
	[System.NonSerialized] ISecondaryTarget _target;
	[System.NonSerialized] float _recruitCharge;
	[System.NonSerialized] bool _firing;
	Vector3 lastTargetPos;


	public string WeaponName
	{
		get
		{
			return "Lasers";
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
			float val = Ship.Stats.GetStatValue(Stat.BEAM_RANGE);
			if(Ship.IsPlayerEnemy)
			{
				// Enemy range grows with difficulty raised to 0.2; at difficulty 32 that is twice
				// the range.
				val *= Mathf.Pow(GameManager.Difficulty,0.2f);
			}
			return val;
		}
	}

	public float PredictedDPS
	{
		get
		{
			float moduleEnergy = ModuleEnergyPerSecond;
			float dpe = DamagePerEnergy;
			
			float dps = moduleEnergy * dpe;
			// The figure assumes every module is recruited and firing.
			return dps * modules.Count;
		}
	}

	public bool Firing
	{
		get
		{
			return _firing;
		}
		set
		{
			if(_firing != value)
			{
				_firing = value;
				if(!_firing)
				{
					_recruitCharge = 0;
				}
				if(_target == null || _target.TargetHealth == null || !_target.TargetHealth.IsAlive) return;
			}
		}
	}

	public float DamagePerEnergy
	{
		get
		{
			return Ship.Stats.GetStatValue(Stat.BEAM_DPE_100) * 0.01f;
		}
	}

	/// <summary>
	/// Returns the energy per second of one module.
	/// </summary>
	public float ModuleEnergyPerSecond
	{
		get 
		{ 
			return Ship.Stats.GetStatValue(Stat.BEAM_EPS) ;
		}
	}

	/// <summary>
	/// Gets the recruit time in seconds. The total amount of time it takes for each module to allow firing
	/// </summary>
	public float RecruitTime
	{
		get
		{
			// Seconds of lock needed per module; BEAM_RECRUIT_SPEED 50 gives 2 s per module.
			return 100/Ship.Stats.GetStatValue(Stat.BEAM_RECRUIT_SPEED);
		}
	}

	public ISecondaryTarget Target 
	{ 
		get
		{
			return _target;
		}
		set
		{
			_target = value;
		}
	}

	public bool ValidSelection(ISecondaryTarget candidate)
	{
		if(candidate == null || candidate.TargetHealth == null || !candidate.TargetHealth.IsAlive) return false;
		// Only hostiles can be targeted
		if(Ship.Owner.IsFriend(candidate.TargetHealth.Owner))
		{
			return false;
		}
		// Should be able to see the target
		if(!VisibilityManager.CanShipSee(Ship, candidate.Visible))
		{
			return false;
		}
		// Should be in range
		float dist = Vector3.Distance(Ship.Position, candidate.Position);
		if(dist > Range)
		{
			return false;
		}
		return true;
	}

	void Update()
	{
		int fireCount = 0;
		if(ModuleCount == 0)
		{
			// Do nothing if we have no modules
			return;
		}
		// Rounding up means the drain covers the module currently being recruited as well as those
		// already recruited.
		int canLockCount = (int)Mathf.Ceil(_recruitCharge / RecruitTime);

		if(Target == null || !Target.IsAlive)
		{
			Firing = false;
		}
		else
		{
			// We can lose something if moving away, so make sure the object is still valid
			float dist = Vector3.Distance(Ship.Position, Target.Position);
			if(dist > Range)
			{
				Firing = false;
			}
		}

		// A reactor too low for this frame's drain stops the beams.
		float energyDrain = canLockCount * ModuleEnergyPerSecond * Time.deltaTime;
		if(Ship.Reactor.Energy < energyDrain)
		{
			Firing = false;
		}

		if(Firing) 
		{
			float targetDelta = (Target.Position - lastTargetPos).magnitude;
			// A target moving faster than 100 units per second resets the lock.
			if(targetDelta/Time.deltaTime > 100)
			{
				// Too much movement, drop the lock
				_recruitCharge = 0;
			}
			// Update the lock
			if(_recruitCharge <= RecruitTime * modules.Count)
			{
				_recruitCharge += Time.deltaTime;
			}
			fireCount = (int)(_recruitCharge / RecruitTime);
			Ship.Reactor.DrawEnergy(energyDrain);
		}

		for(int i = 0; i < modules.Count; i ++)
		{
			// One module beyond those recruited shows charging, as the next in line.
			if(i <= fireCount && Firing)
			{
				modules[i].Charging = true;
			}
			else
			{
				modules[i].Charging = false;
			}
			if(i < fireCount)
			{
				// Only fire modules that are recruited
				modules[i].Firing = true;
				modules[i].Target = Target.TargetHealth;
			}
			else
			{
				// Drop recruited modules that we've invalidated
				modules[i].Firing = false;
			}
		}
		if(Target != null && Target.IsAlive)
		{
			lastTargetPos = Target.Position;
		}
	}

	public override void RefreshModules (ICollection<ShipModule> moduleValues)
	{
		base.RefreshModules (moduleValues);
		foreach(BeamModule module in modules)
		{
			// Every free side of the hex gives 0.1 cooling; an isolated module gets 0.6, a fully
			// enclosed one 0.
			int cooledSides = 6;
			cooledSides -= Shipbuilder.GetNeighbors(Ship, module.coordinates).Count;
			module.coolingBoost = (cooledSides * 0.1f);
		}
	}
}
