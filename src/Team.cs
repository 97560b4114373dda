/*
 * Holds one team's setup (stats, starting techs, trade prices, weapon prefabs) and its standing
 * toward every other team. Standing has two parts: a static part written by TeamManager, and a
 * dynamic part that damage incidents push and DynamicDecay shrinks. GetDisposition adds the two
 * parts, except where the player and STARCOM copy other teams' views, and IsEnemy and IsFriend
 * compare that sum against -1 and 1. UpdateTechnologies has to run after techs change so the
 * turret tier and stat modifier table match. Prices are built lazily, and exchange rates are
 * relative to the preferred resource.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class Team : MonoBehaviour
{
    public TeamId teamId;
    [ListDrawerSettings(NumberOfItemsPerPage = 100)]
    public List<BaseStat> teamStats;
    public List<Technology> startingTechs;
    public Commodity preferedResource = Commodity.TITANIUM;
    public Sprite tradePortrait;
    public string displayNameOverride;
    public float tradeQuantityMultiplier = 1.0f;
    public List<CommodityPrice> startingPrices;
    public List<BuyableLore> buyableLore;
    [TextArea(2, 4)]
    public string tradeText;
    public PlanetEnvironment preferedEnvironment;
    public float baseProfit = 0.12f;

    public List<Projectile> turretProjectiles;
    /// <summary>
    /// Set by UpdateTechnologies; while it is null, TurretProjectile returns null.
    /// </summary>
    [NonSerialized]
    private Projectile turretProjectilePrefab;
    public BeamEffect beamEffectPrefab;
    public AxialProjectile axialProjectilePrefab;
    public ShieldBubble shieldBubblePrefab;
    public GameObject muzzleFlashPrefab;
    public RetroThrust retroThrustPrefab;

    /// <summary>
    /// Filled by RefreshPrices, which GetExchange calls on first use while this is null.
    /// </summary>
    [NonSerialized]
    private Dictionary<Commodity, float> commodityPrices;

    private Dictionary<Commodity,float> supplyDelta;
    /// <summary>
    /// Long-term standing toward each team, written by TeamManager at init and load;
    /// dynamicDispositions holds the short-term part that damage moves and DynamicDecay shrinks.
    /// </summary>
    private Dictionary<TeamId, float> staticDispositions = new Dictionary<TeamId, float>();
    private Dictionary<TeamId, float> dynamicDispositions = new Dictionary<TeamId, float>();
    /// <summary>
    /// Disposition change per point of damage taken: at -0.01, 10 damage lowers standing by 0.1.
    /// </summary>
    public float damageDisposition = -0.01f;
    /// <summary>
    /// DynamicDecay multiplies each non-zero dynamic value by this, so at 0.9 a value of -0.2
    /// becomes -0.18.
    /// </summary>
    public float dynamicDecayRate = 0.9f;
    public float minHailDisposition = -3;
    /// <summary>
    /// Per-stat totals rebuilt by UpdateTechnologies; GetStatModifier reports 0 for stats with no
    /// entry.
    /// </summary>
    Dictionary<Stat, int> statModifiers = new Dictionary<Stat, int>();

    public string DisplayName
    {
        // With no override, an id such as A_B shows as "A B".
        get { if (!string.IsNullOrEmpty(displayNameOverride)) return displayNameOverride;
             return teamId.ToString().Replace('_',' '); }
    }

    public Projectile TurretProjectile
    {
        get
        {
            if (turretProjectilePrefab == null) return null;
            // Each access takes an instance from the pool by prefab name and writes punchThru in
            // both branches, so a reused instance never keeps a stale value.
            var instance = PoolingManager.GetInstance(turretProjectilePrefab.name).GetComponent<Projectile>();
            if (HasTech("PLASMA_PUNCH"))
            {
                instance.punchThru = true;
            }
            else
            {
                instance.punchThru = false;
            }
            return instance;
        }
    }
    
    
    public BeamEffect BeamInstance
    {
        get
        {
            if (beamEffectPrefab == null) return null;
            return PoolingManager.GetInstance(beamEffectPrefab.name).GetComponent<BeamEffect>();
        }
    }

    public GameObject MuzzleFlash
    {
        get { return muzzleFlashPrefab == null ? null : PoolingManager.GetInstance(muzzleFlashPrefab.name); }
    }

    public float ProfitMultiplier
    {
        get
        {
            float disposition = GetDisposition(TeamId.PLAYER);
            // The player's trade negotiation stat adds one point of disposition per 100.
            if (Player.PlayerShip != null)
                disposition += Player.PlayerShip.Stats.GetStatValue(Stat.TRADE_NEGOTIATION_100)*0.01f;
            
            // The markup shrinks as standing grows: with baseProfit 0.12, disposition 0 gives
            // 1.12, 2 gives about 1.068 and -2 about 1.212.
            return (1+baseProfit/(Mathf.Pow(1.33f,disposition)));
        }
    }

    public void UpdateTechnologies()
    {
        // Tiers are checked in order, each only if the list is long enough, so the highest held
        // PLASMA_DMG tech with a matching entry wins: with DMG_1 and DMG_2 held and three entries,
        // index 2 is used. An empty list leaves the previous prefab in place.
        if (turretProjectiles.Count > 0)
        {
            turretProjectilePrefab = turretProjectiles[0];
            if (HasTech("PLASMA_DMG_1") && turretProjectiles.Count > 1) turretProjectilePrefab = turretProjectiles[1];
            if (HasTech("PLASMA_DMG_2") && turretProjectiles.Count > 2) turretProjectilePrefab = turretProjectiles[2];
            if (HasTech("PLASMA_DMG_3") && turretProjectiles.Count > 3) turretProjectilePrefab = turretProjectiles[3];
            if (HasTech("PLASMA_DMG_4") && turretProjectiles.Count > 4) turretProjectilePrefab = turretProjectiles[4];
            
        }

        // Rebuilt from scratch in three steps: manager defaults first, then this team's stats
        // replace them, then tech modifiers are added on top. For example, default 5, team value 8
        // and techs +2 and +1 give 11.
        statModifiers.Clear();

        foreach (BaseStat child in Manager<TeamManager>.Instance.defaultStats)
        {
            statModifiers[child.stat] = child.value;
        }

        foreach (BaseStat child in teamStats)
        {
            statModifiers[child.stat] = child.value;
        }

        // Null techs are logged and skipped; techs with no modifier list add nothing.
        foreach (var tech in TechnologyManager.GetTeamTechnologies(teamId))
        {
            if (tech == null)
            {
                Debug.LogWarning("Null tech in team technologies");
                continue;
            }


            if (tech.statModifiers == null)
            {
                continue;
            }
                

            foreach (var modInfo in tech.statModifiers)
            {
                if (statModifiers.ContainsKey(modInfo.stat))
                {
                    statModifiers[modInfo.stat] += modInfo.modifier;
                }
                else
                {
                    statModifiers[modInfo.stat] = modInfo.modifier;
                }
            }
        }
        
    }

    public int GetStatModifier(Stat stat)
    {
        int val = 0;
        statModifiers.TryGetValue(stat, out val);
        return val;
    }

    public void DamageIncident(TeamId aggressor, float damage)
    {
        // The shift is clamped to 0.2 either way per incident; at -0.01 any hit of 20 damage or
        // more gives exactly -0.2.
        float dispositionHit = Mathf.Clamp(damage * damageDisposition, -0.2f, 0.2f);
        DynamicDispositionChange(aggressor, dispositionHit);
    }

    public void AllyDamageIncident(TeamId aggressor, float damage)
    {
        // Bystander allies feel a third of it: 30 damage gives -0.099, while the victim itself
        // takes the clamped -0.2.
        float dispositionHit = Mathf.Clamp(damage * damageDisposition * 0.33f, -0.2f, 0.2f);
        DynamicDispositionChange(aggressor, dispositionHit);
    }

    public void SetStaticDisposition(TeamId other, float disposition)
    {
        // Unlike StaticDispositionChange, this also writes the team's own id, which TeamManager
        // uses to store 100 toward itself.
        staticDispositions[other] = disposition;
    }

    public void StaticDispositionChange(TeamId other, float delta)
    {
        // Changes toward the team itself are ignored; a team with no entry starts from 0, so the
        // first delta becomes the value.
        if (other == teamId)
        {
            return;
        }
        
        if (!staticDispositions.ContainsKey(other))
        {
            staticDispositions[other] = delta;
        }
        else
        {
            staticDispositions[other] += delta;
        }
    }

    public void SetDynamicDisposition(TeamId other, float disposition)
    {
        dynamicDispositions[other] = disposition;
    }

    public void DynamicDispositionChange(TeamId other, float delta)
    {
        // Same rules as StaticDispositionChange, applied to the decaying part.
        if (other == teamId)
        {
            return;
        }

        if (!dynamicDispositions.ContainsKey(other))
        {
            dynamicDispositions[other] = delta;
        }
        else
        {
            dynamicDispositions[other] += delta;
        }
    }

    public void DynamicDecay()
    {
        foreach (TeamId team in Enum.GetValues(typeof(TeamId)))
        {
            if (dynamicDispositions.ContainsKey(team))
            {
                float current = dynamicDispositions[team];
                if (current != 0)
                {
                    // The value is clamped to ±99 before scaling, then snapped to 0 once below
                    // 0.001 so it stops being saved; -0.2 decaying at 0.9 reaches 0 after 51
                    // calls.
                    current = Mathf.Clamp(current, -99, 99);
                    current *= dynamicDecayRate;
                    if (Mathf.Abs(current) < 0.001f)
                    {
                        current = 0;
                    }

                    dynamicDispositions[team] = current;
                }
            }
        }
    }

    public float GetDisposition(TeamId other)
    {
        float ret = 0.0f;
        // Self is always 100. Every team regards STARCOM as it regards the player, which makes the
        // player's own view of STARCOM 100. The player's view of any other team, and STARCOM's
        // view of any non-player team, are copied from that team's view of the player. Only the
        // remaining cases read the stored static plus dynamic values.
        if (other == teamId)
        {
            ret = 100.0f;
        }
        else if(other == TeamId.STARCOM)
        {
            ret = TeamManager.GetDisposition(teamId, TeamId.PLAYER);
        }
        else if (teamId == TeamId.PLAYER)
        {
            //all other teams use the player's current disposition
            ret = TeamManager.GetDisposition(other, TeamId.PLAYER);
        }
        else if (teamId == TeamId.STARCOM && other!=TeamId.PLAYER)
        {
            ret = TeamManager.GetDisposition(other, TeamId.PLAYER);
        }
        else
        {
            // Unknown teams give 0 for both parts, so they are neutral.
            staticDispositions.TryGetValue(other, out ret);
            if (dynamicDispositions.ContainsKey(other))
            {
                ret += dynamicDispositions[other];
            }
        }

        return ret;
    }
    
    public float GetStaticDisposition(TeamId other)
    {
        float ret = 0;
        staticDispositions.TryGetValue(other, out ret);
        return ret;
    }
    
    public float GetDynamicDisposition(TeamId other)
    {
        float ret = 0;
        dynamicDispositions.TryGetValue(other, out ret);
        return ret;
    }

    public bool IsEnemy(TeamId other)
    {
        // Both bounds are strict: -1 is not an enemy and 1 is not a friend, so values from -1 to 1
        // are neutral.
        if (GetDisposition(other) < -1)
        {
            return true;
        }
        return false;
    }

    public bool IsEnemy(Owner other)
    {
        if (other == null) return false;
        if (GetDisposition(other.teamId) < -1)
        {
            return true;
        }
        return false;
    }

    public bool IsEnemy(Health other)
    {
        if (other == null) return false;
        // Dead targets and targets with no Owner count as neither enemies nor friends.
        if (!other.IsAlive) return false;

        if (other.Owner == null) return false;
        if (GetDisposition(other.Owner.teamId) < -1)
        {
            return true;
        }
        return false;
    }

    public bool IsFriend(TeamId other)
    {
        if (GetDisposition(other) > 1)
        {
            return true;
        }
        return false;
    }
    
    public bool IsFriend(Owner other)
    {
        if (other == null) return false;
        if (GetDisposition(other.teamId) > 1)
        {
            return true;
        }
        return false;
    }
    public bool IsFriend(Health other)
    {
        if (other == null) return false;
        if (!other.IsAlive) return false;
        if (other.Owner == null) return false;
        if (GetDisposition(other.Owner.teamId) > 1)
        {
            return true;
        }
        return false;
    }

    public bool HasTech(string techId)
    {
        return TechnologyManager.HasTech(teamId, techId);
    }

    public void RefreshPrices()
    {
        // Resets to the configured starting prices; a commodity listed twice keeps its later
        // price.
        if (commodityPrices==null)
        {
            commodityPrices = new Dictionary<Commodity, float>();
        }
        else
        {
            commodityPrices.Clear();
        }
        
        foreach (var cp in startingPrices)
        {
            commodityPrices[cp.commodity] = cp.price;
        }
    }

    public float GetExchange(Commodity commodity)
    {
        float val = 0;
        if (commodityPrices == null)
        {
            RefreshPrices();
        }
        if (commodityPrices.ContainsKey(commodity))
        {
            val = commodityPrices[commodity];
        }

        // Missing or non-positive prices are logged and treated as 1, so no rate comes out zero or
        // negative.
        if (val <= 0)
        {
            Debug.LogWarning(this+" price for "+commodity+" was "+val+" setting to 1");
            val = 1;
        }
        
        float divisor = 1;
        // Without a positive price for the preferred resource the raw price is returned.
        if (!commodityPrices.TryGetValue(preferedResource, out divisor) || divisor <= 0)
        {
            divisor = 1;
        }
        
        // This gives the price in units of the preferred resource: a price of 30 against a
        // preferred price of 10 gives 3.
        float exchangeRate = val / divisor;

        return exchangeRate;
    }

    public void ShuffleBuyable()
    {
        // Fisher-Yates shuffle in place, using a new System.Random each call; lists of 0 or 1
        // entries are left untouched.
        int n = buyableLore.Count;
        System.Random rnd = new System.Random();
        while (n > 1)
        {
            n--;
            int k = rnd.Next(n + 1);
            var value = buyableLore[k];
            buyableLore[k] = buyableLore[n];
            buyableLore[n] = value;
        }
    }
}
