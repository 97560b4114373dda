/*
 * Drives a ship hop through states set from outside via State. Start records the starting
 * coordinates and restarts the charge particles. CHARGING ramps the charge sound and scales the
 * flare from the engines' hop distance. FIZZLED fades both and ends after 1 s. HOPPING flies the
 * ship forward at speed until distance is covered. HOPPED idles. EndTransition ends the engine hop
 * and, after long enough travel, spawns a warp shock before clearing the transition and destroying
 * itself.
 */
using UnityEngine;

/// <summary>
/// Hop charging/execution
/// </summary>
public class HopTransition : GameTransition
{
    public enum HopState
    {
        // Charge/fire audio
        CHARGING,

        // fizzle audio
        FIZZLED,

        // HOP Audio
        HOPPING,

        HOPPED,
    }

    /// <summary>
    /// Only HOPPING blocks controls; camera controls keep the base default of false.
    /// </summary>
    public override bool BlocksControls
    {
        get
        {
            if ( state == HopState.HOPPING )
            {
                return true;
            }

            return false;
        }
    }

    #region Hop
    /// <summary>
    /// Not serialized and not set here, so ship, speed and distance must be assigned before Start;
    /// start is replaced in Start.
    /// </summary>
    [System.NonSerialized] public float speed;
    [System.NonSerialized] public float distance;
    [System.NonSerialized] public Ship ship;
    [System.NonSerialized] public SuperCoordinates start;
    #endregion

    #region Components
    public AudioSource chargeSound;
    public AudioSource startHopSound;
    public ParticleSystem chargeEffect;
    public LineRenderer lineRenderer;
    #endregion

    #region Particle Effects
    public GameObject hopperFlash;
    public ProFlare flare;
    public WarpShock warpShockPrefab;
    #endregion

    private float stateTimer;
    private HopState state;

    private GameObject flashInstance;

    #region State Change
    public HopState State
    {
        set
        {
            // Acts only on a real change, so setting the same state again keeps the state timer
            // and does not replay the hop sound.
            if ( value != state )
            {
                stateTimer = 0;
                if ( value != HopState.CHARGING )
                {
                    chargeEffect.Stop();
                }

                if ( value == HopState.HOPPING )
                {
                    startHopSound.Play();
                }

                state = value;
            }
        }
    }
    #endregion

    #region Methods
    public void Abort()
    {
        ship.Rigid.velocity = Vector3.zero;
        EndTransition();
    }
    #endregion

    #region Update
    void Start()
    {
        if ( ship == null )
        {
            // Without a ship the component only disables itself; the object stays and no
            // transition is cleared.
            enabled = false;
            return;
        }
        start = new SuperCoordinates( ship.SuperCoordinates );

        chargeEffect.Clear();
        chargeEffect.Play();
        flare.GlobalScale = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if ( ship == null )
        {
            EndTransition();
            return;
        }

        stateTimer += Time.deltaTime;

        switch ( state )
        {
            case HopState.CHARGING:
                {
                    UpdateCharging();
                    break;
                }
            case HopState.FIZZLED:
                {
                    UpdateFizzled();
                    break;
                }
            case HopState.HOPPING:
                {
                    UpdateHopping();
                    break;
                }
            case HopState.HOPPED:
                {
                    break;
                }
        }

        // Runs after the state update each frame so the effects follow the hopper point when the
        // ship has one, otherwise the ship.
        if ( ship.Hopper != null )
        {
            transform.position = ship.Hopper.HopperPosition;
        }
        else
        {
            transform.position = ship.transform.position;
        }
    }

    private void UpdateCharging()
    {
        chargeSound.volume = Mathf.MoveTowards( chargeSound.volume, 1, Time.deltaTime * 1.5f );
        // Example: from volume 0 and pitch 1, volume reaches 1 after about 0.67 s and pitch
        // reaches 5 after 4 s.
        chargeSound.pitch = Mathf.MoveTowards( chargeSound.pitch, 5, Time.deltaTime * 1.0f );

        if ( flare != null )
        {
            flare.GlobalScale = ship.Engines.HopDistance * 0.1f;
        }
    }

    private void UpdateFizzled()
    {
        chargeSound.volume = Mathf.MoveTowards( chargeSound.volume, 0, Time.deltaTime * 5 );
        chargeSound.pitch = Mathf.MoveTowards( chargeSound.pitch, 1, Time.deltaTime * 5 );
        if ( flare != null )
        {
            // Lerp by deltaTime*5 shrinks the flare by a fixed fraction each frame, so it nears
            // zero without reaching it before the 1 s end.
            flare.GlobalScale = Mathf.Lerp( flare.GlobalScale, 0, Time.deltaTime * 5 );
        }

        if ( stateTimer > 1.0f )
        {
            EndTransition();
        }
    }

    private void UpdateHopping()
    {
        chargeSound.volume = Mathf.MoveTowards( chargeSound.volume, 0, Time.deltaTime * 5 );
        Vector3 dir = ship.transform.forward.normalized;
        ship.Rigid.velocity = dir * speed;
        float diff = SuperCoordinates.Distance( ship.SuperCoordinates, start );
        // Example: with distance 500 the flash is fetched once 400 has been covered; flashInstance
        // stays set, so only one is fetched.
        if ( diff > distance - 100 && hopperFlash != null && flashInstance == null )
        {
            flashInstance = PoolingManager.GetInstance( hopperFlash );
        }

        if ( flashInstance != null )
        {
            flashInstance.transform.position = ship.transform.position;
        }

        if ( diff >= distance )
        {
            // On arrival the ship keeps a forward speed of 10 instead of stopping.
            ship.Rigid.velocity = dir * 10f;
            EndTransition();
        }

        if ( flare != null )
        {
            flare.GlobalBrightness = ship.Engines.HopDistance * 0.1f;
        }
    }

    private void EndTransition()
    {
        if ( ship != null && start != null )
        {
            ship.Engines.EndHop();

            // Apply hop shock if far enough away
            float dist = SuperCoordinates.Distance( ship.SuperCoordinates, start );
            // Also runs on Abort and fizzle, so any end more than 75 from start spawns the shock.
            if ( dist > 75 && warpShockPrefab != null )
            {
                // Example: dist 300 and stat 20 give 500*20*0.01 = 100; stat 50 gives 250, clamped
                // to 200.
                float dmgBase = ( 200 + dist ) * ship.Stats.GetStatValue( Stat.HOP_SHOCK_DPD_100 ) * 0.01f;
                float maxDamage = Mathf.Clamp( dmgBase, 0, 200 );

                var blast = UnityEngine.Object.Instantiate( warpShockPrefab, Manager<GameManager>.Instance.transients );
                blast.transform.position = ship.transform.position;
                blast.transform.rotation = ship.transform.rotation;
                blast.teamId = ship.Owner.teamId;
                blast.Range = ship.Stats.GetStatValue( Stat.HOP_SHOCK_RANGE );
                blast.MaxDamage = maxDamage;
            }
        }

        GameManager.ClearTransition();
        Destroy( gameObject );
    }
    #endregion
}
