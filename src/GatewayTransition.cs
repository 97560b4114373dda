/*
 * Plays a gateway warp as four timed states, blocking all controls and camera controls throughout.
 * Start sets the mask to black and turns off ship colliders. WARP_OUT waits 0.65 s, jumps to
 * destination, stores the ship's scale, shrinks it to zero and leaves map mode. MOVE waits 0.7 s
 * and clears the mask. ZOOM_IN waits 0.75 s and spawns a flash at the player. WARP_IN grows the
 * ship back while pushing nearby bodies away, then after 0.7 s restores scale and colliders,
 * clears the transition, may quicksave and destroys itself. The timer is reset at each state
 * change.
 */
using UnityEngine;

/// <summary>
/// Warp gateway transitiion
/// </summary>
public class GatewayTransition : GameTransition
{
    private enum TransitionState
    {
        WARP_OUT,
        MOVE,
        ZOOM_IN,
        WARP_IN
    }

    public SuperCoordinates destination;
    public GameObject warpFlashPrefab;

    public override bool BlocksControls
    {
        get
        {
            return true;
        }
    }

    public override bool BlocksCameraControls
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Not serialized, so every instance starts in WARP_OUT with a zero timer.
    /// </summary>
    [System.NonSerialized]
    private TransitionState state;

    [System.NonSerialized]
    private float timer;

    // Initial
    // Warp in
    void Start()
    {
        Manager<MetaManager>.Instance.maskCanvas.SetColor(Color.black, 0.65f);
        Player.PlayerShip.CollidersEnabled = false;
    }

    #region Update
    /// <summary>
    /// Defaults to one so the bail-out path has a value; WARP_OUT replaces it with the ship's real
    /// scale before shrinking it to zero.
    /// </summary>
    private Vector3 normalScale = Vector3.one;

    void Update()
    {
        timer += Time.deltaTime;

        // Bails out clearing the mask and transition if the ship or destination disappears, so the
        // screen is not left black; a ship still there gets its colliders and scale back.
        if ( Player.PlayerShip == null || destination == null )
        {
            Debug.LogError( "Player ship did not exist" );
            if ( Player.PlayerShip != null )
            {
                Player.PlayerShip.CollidersEnabled = true;
                // Scale is zeroed only when leaving WARP_OUT, so during WARP_OUT the ship's scale
                // is untouched and normalScale still holds its default.
                if ( state != TransitionState.WARP_OUT ) Player.PlayerShip.transform.localScale = normalScale;
            }
            GameManager.ClearTransition();
            global::Manager<MetaManager>.Instance.maskCanvas.SetColor(Color.clear, 1.2f);
            Destroy(gameObject);
            return;
        }

        switch ( state )
        {
            case TransitionState.WARP_OUT:
            {
                // Waits the same 0.65 passed to the mask in Start before jumping.
                if ( timer > 0.65f)
                {
                    Player.JumpToSuperCoordinates( destination );
                    normalScale = Player.PlayerShip.transform.localScale;
                    Player.PlayerShip.transform.localScale = Vector3.zero;
                    Manager<MapManager>.Instance.cameraController.PanOffset = Vector2.zero;
                    MapManager.IsMapMode = false;
                    state = TransitionState.MOVE;
                    timer = 0;
                }
                break;
            }
            case TransitionState.MOVE:
            {
                if ( timer > 0.7f )
                {
                    global::Manager<MetaManager>.Instance.maskCanvas.SetColor( Color.clear, 1.2f );
                    state = TransitionState.ZOOM_IN;
                    timer = 0;
                }
                break;
            }
            case TransitionState.ZOOM_IN:
            {
                if ( timer > 0.75f )
                {
                    var warpFlashObject = GameObject.Instantiate( warpFlashPrefab );
                    warpFlashObject.transform.position = Player.PlayerPosition;
                    timer = 0;
                    state = TransitionState.WARP_IN;
                }
                break;
            }
            case TransitionState.WARP_IN:
            {
                // Lerp by deltaTime*1.5 closes a fixed fraction of the gap each frame: at 60 fps
                // that is 0.025 per frame, so after 0.7 s (42 frames) about 65% of the scale is
                // back, and the rest is snapped below.
                Player.PlayerShip.transform.localScale = Vector3.Lerp( Player.PlayerShip.transform.localScale, normalScale, Time.deltaTime * 1.5f );
                ClearPath();
                if ( timer > 0.7f )
                {
                    Player.PlayerShip.transform.localScale = normalScale;
                    timer = 0;
                    EndTransition();
                }
                break;
            }
        }
    }

    private void ClearPath()
    {
        // Each WARP_IN frame, every collider within 15 units whose attached rigidbody is not the
        // ship's gets acceleration 20 directed away from the player; a body exactly at the player
        // gets a zero direction.
        var hits = Physics.OverlapSphere( Player.PlayerPosition, 15f );
        foreach(var hit in hits )
        {
            var rigid = hit.attachedRigidbody;
            if ( rigid != null && rigid != Player.PlayerShip.Rigid )
            {
                Vector3 vel = ( rigid.transform.position - Player.PlayerPosition ).normalized;
                rigid.AddForce( vel * 20f, ForceMode.Acceleration );
            }
        }
    }

    #endregion

    #region Methods
    private void EndTransition()
    {
        Player.PlayerShip.CollidersEnabled = true;
        GameManager.ClearTransition();
        // Quicksave is skipped when the warp autosave option disables it; colliders and transition
        // are restored regardless.
        if (!OptionsManager.WarpAutoSaveDisable)
        {
            GameManager.QuickSave();
        }
        Destroy(gameObject);
    }
    #endregion
}
