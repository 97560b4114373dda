/*
 * Singleton holding the player's ship, name, morale and interaction focus, saved and restored
 * through PlayerData. Assigning PlayerShip returns the previous ship to its AI and the player
 * sector, takes the new one off AI, parents it under this object and caches its Rigidbody. Each
 * Update tracks position and velocity from that Rigidbody or extrapolates them when there is none.
 * It then flags combat when an enemy ship is within HOSTILE_RANGE, passes the position to
 * SoundManager, focuses the highest-priority interactable and decays morale once a minute.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player : Manager<Player>, ISaveable<PlayerData>
{
    public const float HOSTILE_RANGE = 270f;

    public CameraController cameraController;

    public string playerName;
    public string shipName;

    public int anomaliesSurveyed;

    public List<Interactable> interactables = new List<Interactable>();

    public float debugDetection;

    /// <summary>
    /// Multipliers applied every 60 seconds: negative morale shrinks 1% per minute, positive morale
    /// 0.5%.
    /// </summary>
    public const float MORALE_DECAY_NEGATIVE = 0.99f;
    public const float MORALE_DECAY_POSITIVE = 0.995f;

    private Ship _playerShip;
    private Rigidbody _playerRigid;
    private Vector3 playerVelocity;
    private Vector3 lastPlayerPosition;

    [System.NonSerialized]
    private Interactable currentInteractable;

    [System.NonSerialized]
    private bool _ghostMode;
    /// <summary>
    /// Toggling adds or removes the _GHOST technology on the player team; setting the current value
    /// again does nothing.
    /// </summary>
    public static bool GhostMode
    {
        get { return Instance._ghostMode; }
        set
        {
            if (Instance._ghostMode != value)
            {
                Instance._ghostMode = value;

                var ghostTech = TechnologyManager.GetTech("_GHOST");

                if (value) TechnologyManager.AddTech(Team, ghostTech);
                else TechnologyManager.RemoveTech(Team, ghostTech);
            }
        }
    }

    public static Ship PlayerShip
    {
        get
        {
            if (Instance == null) return null;
            return Instance._playerShip;
        }

        // The outgoing ship gets its ShipAI re-enabled and, when a player sector exists, is
        // re-parented there. _playerRigid is cleared before the new ship is set up, so assigning
        // null leaves Update extrapolating.
        set
        {
            if (Instance._playerShip != null)
            {
                var playerAI = Instance._playerShip.GetComponent<ShipAI>();
                if (playerAI != null) playerAI.enabled = true;

                if (Instance._playerShip != null) Debug.LogWarning("Replacing existing player ship");
                if (GameWorld.PlayerSector != null) Instance._playerShip.transform.parent = GameWorld.PlayerSector.transform;
            }

            Instance._playerShip = value;
            Instance._playerRigid = null;

            if (Instance._playerShip != null)
            {
                var playerAI = Instance._playerShip.GetComponent<ShipAI>();
                if (playerAI != null) playerAI.enabled = false;

                Instance._playerShip.transform.parent = Instance.transform;
                Instance._playerRigid = Instance._playerShip.GetComponent<Rigidbody>();
            }
        }
    }

    public static Team Team
    {
        get { return TeamManager.GetTeam(TeamId.PLAYER); }
    }

    /// <summary>
    /// Reads as 0 with no ship; the value lives as the RESEARCH_POINTS commodity on the player
    /// ship.
    /// </summary>
    public static int ResearchPoints
    {
        get
        {
            if (PlayerShip == null) { return 0; }

            return PlayerShip.Commodities.GetCurrent(Commodity.RESEARCH_POINTS);
        }

        set
        {
            PlayerShip.Commodities.SetCurrent(Commodity.RESEARCH_POINTS, value);
        }
    }

    public static Vector3 PlayerPosition
    {
        get { return Instance.lastPlayerPosition; }
    }

    public static Interactable Interactable
    {
        get { return Instance.currentInteractable; }
    }

    private static bool hostilesNear;
    private float _morale;
    private float moraleTimer;

    public static float Morale
    {
        get { return Instance._morale; }
        set { Instance._morale = value; }
    }

    public static float MoraleModifier
    {
        // 1.01 raised to morale, clamped to 0.5–2: morale 0 gives 1, about 70 gives 2, and about
        // -70 gives 0.5.
        get { return Mathf.Clamp(Mathf.Pow(1.01f, Morale), 0.5f, 2.00f); }
    }

    public static void JumpToSuperCoordinates(SuperCoordinates coordinates)
    {
        GameWorld.PlayerCoordinates = coordinates;

        if (PlayerShip != null)
        {
            // Only local X and Z are applied; the ship is placed at height 0.
            PlayerShip.transform.position = new Vector3(coordinates.localX, 0f, coordinates.localZ);
        }
        else
        {
            Debug.LogError("Player ship was null");
        }
    }

    /// <summary>
    /// Refreshed in Update, and it keeps its last value while there is no player ship.
    /// </summary>
    public static bool InCombat
    {
        get { return hostilesNear; }
    }

    public static int GetResourceQty(Commodity commodity)
    {
        if (PlayerShip != null)
        {
            return PlayerShip.Commodities.GetCurrent(commodity);
        }

        return 0;
    }

    public static void SetResourceQty(Commodity commodity, int value)
    {
        PlayerShip.Commodities.SetCurrent(commodity, value);
    }

    public static void AdjustResourceQty(Commodity commodity, int delta)
    {
        PlayerShip.Commodities.Adjust(commodity, delta);
    }

	public static bool PlayerHasTech(string techId)
    {
        return TechnologyManager.HasTech(TeamId.PLAYER, techId);
    }

    public static void RegisterInteractable(Interactable interactable)
    {
        Instance.interactables.Add(interactable);
    }

    #region SAVING

    /// <summary>
    /// A missing ship is logged, but the rest of the data is still filled in.
    /// </summary>
    public PlayerData GetSaveData()
    {
        var data = new PlayerData();

        if (_playerShip != null)
        {
            data.playerShipData = _playerShip.GetSaveData() as ShipData;
        }

        if (data.playerShipData == null) Debug.LogError("No player ship data");

        data.playerCoordinates = GameWorld.PlayerCoordinates;

        data.playerName = playerName;
        data.shipName = shipName;
        data.planetsSurveyed = anomaliesSurveyed;

        data.morale = _morale;

        return data;
    }

    /// <summary>
    /// Coordinates are applied even without ship data; in that case the early return leaves name,
    /// survey count and morale unchanged.
    /// </summary>
    public void LoadFromData(PlayerData data)
    {
        GameWorld.PlayerCoordinates = data.playerCoordinates;

        if (data.playerShipData == null) { Debug.LogError("No playership data"); return; }

        var persistent = GameWorld.LoadPersistent(data.playerShipData);
        // The ship is positioned before the PlayerShip setter re-parents it and caches its
        // Rigidbody.
        persistent.transform.position = data.playerCoordinates.LocalCoordinates;
        var ship = persistent.GetComponent<Ship>();
        PlayerShip = ship;

        playerName = data.playerName;
        shipName = data.shipName;
        anomaliesSurveyed = data.planetsSurveyed;

        _morale = data.morale;
    }

	#endregion

    private void Update()
    {
        if (this._playerRigid != null)
        {
            // The tracked position is the world-space centre of mass, not the transform origin.
            lastPlayerPosition = _playerShip.transform.TransformPoint(_playerRigid.centerOfMass);
            playerVelocity = _playerRigid.velocity;
        }
        else
        {
            // Without a Rigidbody the last velocity carries the position on, capped at 100 units
            // per second and shrinking 1% per frame.
            if (playerVelocity.magnitude > 100f) playerVelocity = playerVelocity.normalized * 100f;
            lastPlayerPosition += playerVelocity * Time.deltaTime;
            playerVelocity *= 0.99f;
        }

        if (PlayerShip != null)
        {
            debugDetection = PlayerShip.Stats.GetStatValue(Stat.DETECTION_RANGE);

            hostilesNear = false;

            foreach (var ship in GameWorld.ActiveShips)
            {
                if (ship == null) continue;

                if (ship.Owner.IsEnemy(PlayerShip.Owner) && Vector3.Distance(ship.Position, PlayerPosition) < HOSTILE_RANGE)
                {
                    hostilesNear = true;
                }
            }
        }

        SoundManager.SetMicPosition(PlayerPosition);

        InteractionCheck();
        MoraleDecay();
    }

    /// <summary>
    /// Unsubscribing first keeps repeated Init calls from registering the handler twice.
    /// </summary>
    public override void Init()
    {
        GameEventManager.ShipKilledEvent -= OnShipKilled;
        GameEventManager.ShipKilledEvent += OnShipKilled;
    }

    private void OnShipKilled(object sender, ShipKilledEventArgs args)
    {
        if (args.ship == PlayerShip)
        {
            GameAnalytics.LogEvent("PLAYER_DEATH", string.Empty, string.Empty);
            GameManager.GameOver(null, null);
        }
    }

    /// <summary>
    /// Picks the interactable with the highest InteractPriority among those allowing interaction;
    /// ties keep the earlier one, and a priority of 0 or less is never chosen. With no active ship
    /// or in ghost mode nothing is picked, which clears focus. Focus changes only when the pick
    /// differs, clearing the old before setting the new, and destroyed entries are pruned
    /// afterwards.
    /// </summary>
    private void InteractionCheck()
    {
        float best = 0f;
        Interactable nextInteractable = null;
        if (PlayerShip != null && PlayerShip.gameObject.activeInHierarchy && !GhostMode)
        {
            foreach (var interactable in interactables)
            {
                if (interactable == null) continue;

                if (!interactable.CanPlayerInteract) continue;

                if (interactable.InteractPriority > best)
                {
                    nextInteractable = interactable;
                    best = interactable.InteractPriority;
                }
            }
        }

        if (nextInteractable != currentInteractable)
        {
            if (currentInteractable != null)
            {
                currentInteractable.ClearFocus();
                currentInteractable = null;
            }

            if (nextInteractable != null)
            {
                nextInteractable.SetAsFocus();
                currentInteractable = nextInteractable;
            }
        }

        interactables.RemoveAll(item => item == null);
    }

    /// <summary>
    /// Every 60 seconds, records new morale extremes in LoreManager as truncated integers and logs
    /// them, then applies decay. Example: morale 50 becomes 49.75, morale -50 becomes -49.5.
    /// </summary>
    private void MoraleDecay()
    {
        this.moraleTimer += Time.deltaTime;

        if (this.moraleTimer > 60f)
        {
            if (_morale > LoreManager.GetValue("MAX_MORALE"))
            {
                LoreManager.SetValue("MAX_MORALE", (int)_morale);
                GameAnalytics.LogKeyValue("MAX_MORALE", _morale);
            }
            if (_morale < LoreManager.GetValue("MIN_MORALE"))
            {
                LoreManager.SetValue("MIN_MORALE", (int)_morale);
                GameAnalytics.LogKeyValue("MIN_MORALE", _morale);
            }

            this.moraleTimer = 0f;

            if (this._morale < 0)
            {
                this._morale = this._morale * MORALE_DECAY_NEGATIVE;
            }
            else
            {
                this._morale = this._morale * MORALE_DECAY_POSITIVE;
            }
        }
    }
}

/// <summary>
/// Serialized snapshot; planetsSurveyed carries the anomaliesSurveyed count.
/// </summary>
[System.Serializable]
public class PlayerData
{
    public string playerName;
    public string shipName;
    public SuperCoordinates playerCoordinates;
    public PersistentData playerShipData;
    public int planetsSurveyed;
    public float morale;
}
