/*
 * Moves the game camera's height toward a target elevation each frame and adds decaying shake
 * offsets. It also places a map camera over the player's map position and fades a map canvas in
 * with height. The camera remembers one elevation for field view and one for map view: the
 * IsMapMode setter swaps them in and out of targetElevation, and Zoom, SetMapElevation,
 * SetGameElevation and JumpToElevation change the active one. OrderedUpdate is a public method
 * rather than a Unity message, so something else must call it each frame, and only in play mode.
 * AddShake queues shakes, and UpdateShake sums them.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class CameraController : MonoBehaviour
{
    public Camera gameCamera;
    public Camera mapCamera;

    public float startGameHeight = 500f;
    public float startMapHeight;

    public float minGameElevation;
    public float maxGameElevation;
    public float minMapElevation;
    public float maxMapElevation;

    public float mapFadeInBand = 500f;

    private bool _mapMode;
    private CanvasGroup _mapCanvasGroup;
    private RectTransform mapRect;
    
    /// <summary>
    /// The elevation we would like to reach by Time.time = targetTime
    /// </summary>
    private float targetElevation;
    
    /// <summary>
    /// The elevation we want to return to for in-game field view.
    /// </summary>
    private float gameCamElevation;
    
    /// <summary>
    /// The elevation we want to return to, for map view.
    /// </summary>
    private float mapCamElevation;

    private Vector2 _panOffset;
    private Vector3 mapTarget;


    private List<Shake> shakers = new List<Shake>();

    public Vector2 PanOffset
    {
        get => _panOffset;
        set
        {
            // Panning in map mode sets the target to the current height, which stops any zoom
            // still in progress.
            if (_panOffset != value && IsMapMode)
            {
                targetElevation = gameCamera.transform.position.y;
            }
            _panOffset = value;
        }
    }

    public bool IsMapMode
    {
        get => _mapMode;
        set
        {
            if (_mapMode != value)
            {
                _mapMode = value;
                if (value)
                {
                    // Entering map mode stores the field target and raises the map elevation to at
                    // least minMapElevation before making it the target.
                    if (mapCamElevation < minMapElevation)
                    {
                        mapCamElevation = minMapElevation;
                    }
                    gameCamElevation = targetElevation;
                    targetElevation = mapCamElevation;
                }
                else
                {
                    // Leaving map mode keeps the map target to return to later.
                    mapCamElevation = targetElevation;
                    targetElevation = gameCamElevation;
                }
            }
        }
    }

    /// <summary>
    /// Gets and sets the map canvas group; will find it if we requested it before it was loaded
    /// </summary>
    public CanvasGroup MapCanvasGroup
    {
        get
        {
            if (_mapCanvasGroup == null)
            {
                // mapRect is only set here, so reading MapCanvasGroup first is what fills it in.
                _mapCanvasGroup = Manager<GameUIManager>.Instance.mapCanvas.GetComponent<CanvasGroup>();
                mapRect = _mapCanvasGroup.GetComponent<RectTransform>();
            }
            return _mapCanvasGroup;
        }
    }

    public float Elevation
    {
        get => gameCamera.transform.position.y;
    }

    public Vector3 MapPosition {
        // PanOffset.y is added to the z axis, because the map lies on the XZ plane.
        get => new Vector3(GameWorld.PlayerCoordinates.MapCoordinates.x + PanOffset.x, 0, GameWorld.PlayerCoordinates.MapCoordinates.z + PanOffset.y);
    }

    void Start()
    {
        targetElevation = startGameHeight;
        gameCamElevation = targetElevation;
        mapCamElevation = startMapHeight;
    }

    public void SetMapElevation(float elevation)
    {
        mapCamElevation = elevation;
        if (IsMapMode)
        {
            targetElevation = elevation;
        }
    }

    public void SetGameElevation(float elevation)
    {
        gameCamElevation = elevation;
        if (!IsMapMode)
        {
            targetElevation = elevation;
        }
    }

    public void AddShake(Vector3 v)
    {

        // Example: v = (0,0,30) becomes (0,0,20). The cross shake is then Cross((0,0,20), up) *
        // 0.25 = (-5,0,0), at right angles to the first shake and a quarter of its strength.
        v = Vector3.ClampMagnitude(v, 20);
        Shake shake = new Shake();
        shake.vector = v;
        shake.frequency = Random.Range(10f, 15f);
        // Each shake starts at age 1, where 1 - PingPong(1,2) is 0, so it ramps in from zero
        // offset.
        shake.age = 1;
        shakers.Add(shake);
        
        Shake crossShake = new Shake();
        crossShake.vector = Vector3.Cross(shake.vector, Vector3.up) * 0.25f;
        crossShake.frequency = Random.Range(7f, 10f);
        crossShake.age = 1;
        shakers.Add(crossShake);
    }

    public void OrderedUpdate()
    {
        if (!Application.isPlaying)
        {
            return;
        }
        // MapPosition reads PlayerCoordinates, so nothing moves until they exist.
        if (GameWorld.PlayerCoordinates == null)
        {
            return;
        }
        Vector3 camCenter = Player.PlayerPosition;

        // Raising the ratio t to the power dT moves the height geometrically. Example: current
        // 100, target 400, dT 0.5 gives tP 2 and nextY 200. The next frame covers the remaining
        // ratio of 2 the same way.
        float t = targetElevation / gameCamera.transform.position.y;
        float dT = Time.deltaTime / OptionsManager.ZoomScaleTime;
        float tP = Mathf.Pow(t, dT);
        float nextY = gameCamera.transform.position.y;
        if (t > 1)
        {
            nextY = gameCamera.transform.position.y * tP;
            // If dT exceeds 1 the step would overshoot, so it is clamped to the target.
            if (nextY > targetElevation)
            {
                nextY = targetElevation;
            }
        }
        else if (t < 1)
        {
            nextY = gameCamera.transform.position.y * tP;
            if (nextY < targetElevation)
            {
                nextY = targetElevation;
            }
        }

        // Snaps to the target once within 0.2%, because the geometric approach never lands on it
        // exactly.
        if (nextY / targetElevation < 1.002f && nextY / targetElevation > 0.998f)
        {
            nextY = targetElevation;
        }

        
        camCenter.y = nextY;
        gameCamera.transform.position = camCenter + UpdateShake();

        // MapCanvasGroup is evaluated first, so its getter sets mapRect before mapRect is tested.
        if (MapCanvasGroup != null && mapRect != null) {
            float frustAspect = mapRect.rect.width / mapRect.rect.height;
            Vector3 mapCamCenter = MapPosition;
            // Example: a game height of 2000 and a 16:9 rect give 2000 * 1.778 / 4000 ≈ 0.89.
            mapCamCenter.y = gameCamera.transform.position.y * frustAspect / 4000;
            mapCamera.transform.position = mapCamCenter;
            float fadeInPoint = maxGameElevation + 25;
            // Alpha is 0 at or below maxGameElevation + 25. With maxGameElevation 975, fadeInPoint
            // is 1000 and band 500, so it reaches 1 at 1500.
            float a = Mathf.Clamp((nextY - fadeInPoint) / mapFadeInBand, 0, 1);
            MapCanvasGroup.alpha = a;
            // At alpha 0 the map canvas and map camera are deactivated rather than only made
            // transparent.
            if (MapCanvasGroup.alpha == 0) {
                MapCanvasGroup.gameObject.SetActive(false);
                mapCamera.gameObject.SetActive(false);
            } else {
                MapCanvasGroup.gameObject.SetActive(true);
                mapCamera.gameObject.SetActive(true);
            }

        }
    }

    public void Zoom(float amount)
    {
        if (IsMapMode)
        {
            // A positive amount lowers the target. Example: speed 0.1 and amount 1 multiply the
            // target by 0.9. The result is clamped to the mode's range and kept as that mode's
            // elevation.
            targetElevation *= (1 - OptionsManager.MapZoomSpeed * amount);
            targetElevation = Mathf.Clamp(targetElevation, minMapElevation, maxMapElevation);
            mapCamElevation = targetElevation;
        }
        else
        {
            targetElevation *= (1 - OptionsManager.GameZoomSpeed * amount);
            targetElevation = Mathf.Clamp(targetElevation, minGameElevation, maxGameElevation);
            gameCamElevation = targetElevation;
        }
    }

    public void JumpToElevation(float elevation)
    {
        targetElevation = elevation;
        // The elevation is saved to a mode by comparing it with minMapElevation, not by the
        // current IsMapMode.
        if (elevation > minMapElevation)
        {
            mapCamElevation = elevation;
        }
        else
        {
            gameCamElevation = elevation;
        }
        Vector3 camPos = gameCamera.transform.position;
        camPos.y = elevation;
        // The camera is moved at once, so the next OrderedUpdate finds t = 1 and holds the height.
        gameCamera.transform.position = camPos;
    }

    private Vector3 UpdateShake()
    {
        Vector3 shakeV = Vector3.zero;
        // Iterates backwards, so RemoveAt does not skip the following entry.
        for (int i = shakers.Count - 1; i >= 0; i--)
        {
            Shake shaker = shakers[i];

            shaker.age += Time.deltaTime * shaker.frequency;

            // The decay happens once per frame, not per second. A shake of magnitude 20 drops
            // below 0.0001 after about 238 frames. The factor 1 - PingPong(age,2) swings between 1
            // and -1.
            shaker.vector = shaker.vector * 0.95f;
            shakeV += shaker.vector * (1 - Mathf.PingPong(shaker.age, 2));

            if (shaker.vector.magnitude < 0.0001f)
            {
                shakers.RemoveAt(i);
            }
        }
        return shakeV;
    }
}

/// <summary>
/// Shake is a class, so changes UpdateShake makes to a shaker taken from the list persist in the
/// list.
/// </summary>
public class Shake
{
    public Vector3 vector;
    public float age;
    public float frequency;
}
