/*
 * Shield bubble for a ship. On Start it takes a bubble from TeamManager for the ship's team and
 * parents it to the ship. Each frame it sizes the bubble and, while shields are down, recharges it
 * from reactor energy scaled by the square of the reactor's energy percent. The bubble then loses
 * EnergyProtection points per second whether up or down. Falling below 10% health forces the
 * shields down.
 */
using UnityEngine;
public class ShieldSystem : ShipSystem<ShieldModule>
{
    public const float MIN_CHARGE_PERCENT = 0.25f;
    private float _chargeRate;

    private ShieldBubble _bubble;

    public float ChargeRate {
        get { return _chargeRate; }
    }

    public ShieldBubble Bubble {
        get { return _bubble; }
    }

    public float Strength {
        get {
            if (_bubble == null)return 0;
            return _bubble.current;
        }
    }

    public float ChargePercent {
        get {
            if (_bubble == null)return 0;

            return _bubble.current / MaxStrength;
        }
    }

    public float MaxStrength {
        // Two modules at a charge stat of 50 with no bonus give 100.
        get { return modules.Count * Ship.Stats.GetStatValue(Stat.SHIELDS_MODULE_CHARGE) * EnergyProtection; }
    }

    public float EnergyProtection {
        get {
            // A stat of 20 gives 1.2, and hostile ships also multiply it by difficulty^0.33.
            float bonus = 1 + Ship.Stats.GetStatValue(Stat.SHIELD_ENERGY_BONUS_100) * 0.01f;
            if(Ship.IsPlayerEnemy){
                bonus *= Mathf.Pow(GameManager.Difficulty, 0.33f);
            }
            return bonus;
        }
    }

    public bool ShieldsUp {
        get {
            if (Bubble == null)return false;
            return Bubble.shieldsUp;
        }
        set {
            if (Bubble == null)return;
            if (Bubble.shieldsUp != value) {
                // Raising is refused when the bubble cannot raise; lowering is always allowed. A
                // sound plays only on an actual change.
                if (value == true && Bubble.CanRaise == false)return;
                Bubble.shieldsUp = value;

                if (value) {
                    SoundManager.PlaySound(SoundManager.GameSound.SHIELDS_UP, transform.position, 0.5f, 1);
                } else {
                    SoundManager.PlaySound(SoundManager.GameSound.SHIELDS_DOWN, transform.position, 0.5f, 1);
                }
            }
        }
    }

    public bool ShieldsReady {
        get {
            if (_bubble == null)return false;
            return _bubble.CanRaise;
        }
    }

    void Start() 
    {
        _bubble = TeamManager.GetShieldBubble(Ship.Owner.teamId);
        // The bubble is centred on the ship and moves with it.
        _bubble.transform.parent = transform;
        _bubble.transform.localPosition = Vector3.zero;

        _bubble.Owner.teamId = Ship.Owner.teamId;
    }

    void Update() 
    {
        _chargeRate = 0;
        _bubble.maxHealth = MaxStrength;
        // A ship with radius 4 and scale 2 gets a bubble radius of (2 + 1.5) * 2 = 7.
        _bubble.Radius = ((Ship.Radius / Ship.Scale) + 1.5f) * 2;
        foreach (ShieldModule module in modules) {
            _chargeRate += module.Efficacy * Ship.Stats.GetStatValue(Stat.SHIELDS_MODULE_RATE);
        }
        if (ShieldsUp == false) 
        {
            if (Strength < MaxStrength) 
            {
                // At half reactor energy, recharge runs at a quarter of ChargeRate.
                float energyMod = Mathf.Pow(Ship.Reactor.EnergyPercent, 2f);
                // The recharge can never draw more than the reactor holds.
                float rechargeAmt = Mathf.Clamp(ChargeRate * Time.deltaTime * energyMod, 0, Ship.Reactor.Energy);
                // This trim is in energy units, while the bubble gains rechargeAmt *
                // EnergyProtection, so the add can still overshoot; the check below clamps it to
                // maxHealth.
                if (Strength + rechargeAmt > MaxStrength) {
                    rechargeAmt = (MaxStrength - Strength);
                }
                Ship.Reactor.DrawEnergy(rechargeAmt); 
                _bubble.current += rechargeAmt * EnergyProtection;
                if (_bubble.current > _bubble.maxHealth) {
                    _bubble.current = _bubble.maxHealth;
                }
            }
        }
        // A constant drain applies every frame, including while recharging.
        _bubble.current -= Time.deltaTime * EnergyProtection;
        if (_bubble.HealthPercent < 0.1f) {
            ShieldsUp = false;
        }

    }
}
