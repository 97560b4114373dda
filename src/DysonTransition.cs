/*
 * Runs a timed three-state narrative zoom. After animationDelay seconds it records the ship
 * position and camera elevation. Over zoomDuration it moves the ship toward zoomTarget along
 * zoomCurve and raises the camera toward 50 above the ship, setting the mask to white after
 * maskDelay. It then restores ship and camera, clears the mask and jumps the player to
 * destination. On the next frame it activates the optional mission, clears the transition,
 * quicksaves and destroys itself. The shared timer is reset at each state change.
 */
using UnityEngine;

/// <summary>
/// Interior map display
/// </summary>
public class DysonTransition : GameTransition
{
    /// <summary>
    /// Seconds spent in ANIMATION before the zoom starts; the timer counts from the component's
    /// first Update.
    /// </summary>
    public float animationDelay = 7.0f;
    public float zoomDuration = 5f;
    public float maskDelay = 2f;
    public AnimationCurve zoomCurve;
    public Transform zoomTarget;
    public SuperCoordinates destination;
    public MissionGraph activatedMission;

    #region Privates
    private Vector3 playerStart;
    private float startElevation;
    /// <summary>
    /// Starts in ANIMATION, the enum's first value.
    /// </summary>
    private State state;
    private float timer;
    private bool masked;

    /// <summary>
    /// Both blocks hold only during ZOOM, so the player keeps control in the waiting ANIMATION
    /// phase and the single INSIDE frame.
    /// </summary>
    public override bool BlocksControls => state == DysonTransition.State.ZOOM;

    public override bool BlocksCameraControls => state == DysonTransition.State.ZOOM;

    #endregion

    /// <summary>
    /// NARRATIVE ZOOM
    /// </summary>
    private void Update()
    {
        this.timer += Time.deltaTime;
        switch ( this.state )
        {
            case DysonTransition.State.ANIMATION:
                if ( this.timer >= this.animationDelay )
                {
                    this.timer = 0.0f;
                    this.playerStart = Player.PlayerShip.transform.position;
                    this.startElevation = Manager<Player>.Instance.cameraController.Elevation;
                    this.state = DysonTransition.State.ZOOM;
                }
                break;
            case DysonTransition.State.ZOOM:
                // The curve takes normalized time: with zoomDuration 5 and timer 2.5 it is
                // evaluated at 0.5; on the last frame the input can pass 1.
                float t = this.zoomCurve.Evaluate( this.timer / this.zoomDuration );
                Player.PlayerShip.transform.position = Vector3.Lerp( playerStart, zoomTarget.position, t );
                Vector3 shipPosition = Player.PlayerShip.transform.position;
                float newElevation = Mathf.Lerp( startElevation, shipPosition.y + 50, t );
                Manager<Player>.Instance.cameraController.JumpToElevation( newElevation );
                float animationTime = 2f;
                // On the frame the mask is set, the finishing branch is skipped; if zoomDuration
                // is reached before maskDelay, the zoom finishes without ever masking.
                if ( this.timer >= this.maskDelay && !this.masked )
                {
                    global::Manager<MetaManager>.Instance.maskCanvas.SetColor( Color.white, animationTime );
                    this.masked = true;
                }
                else if ( this.timer >= this.zoomDuration )
                {
                    global::Manager<MetaManager>.Instance.maskCanvas.SetColor( Color.clear, animationTime );
                    this.timer = 0.0f;
                    // Ship and camera are put back to their values from the start of the zoom
                    // before the jump, undoing the zoom's displacement.
                    Player.PlayerShip.transform.position = this.playerStart;
                    Manager<Player>.Instance.cameraController.JumpToElevation( this.startElevation );
                    this.state = DysonTransition.State.INSIDE;
                    Player.JumpToSuperCoordinates( this.destination );
                }
                break;
            // Runs on the frame after the jump; EndTransition destroys the object, so the mission
            // is activated once.
            case DysonTransition.State.INSIDE:
                if ( activatedMission != null )
                {
                    activatedMission.Activate();
                }
                this.EndTransition();
                break;
            default:
                Debug.LogError( "No default state" );
                break;
        }
    }

    /// <summary>
    /// Destroy this gameObject
    /// </summary>
    private void EndTransition()
    {
        GameManager.ClearTransition();
        GameManager.QuickSave();
        UnityEngine.Object.Destroy( this.gameObject );
    }

    private enum State
    {
        ANIMATION,
        ZOOM,
        INSIDE,
    }
}
