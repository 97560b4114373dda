/*
 * Developer overlay with cheat hotkeys. Every frame it refreshes an FPS readout; the rest of
 * Update runs only when cheats are enabled or in the editor. It registers itself as a stat
 * modifier on the ship the player currently controls, and moves that registration when the ship
 * changes. This lets detectionBoost and the timed tractor bonus reach ship stats through
 * GetModifier. Other hotkeys move the player, kill enemies, step through points of interest or
 * controllable ships, change time scale and difficulty, skip mission waits and grant resources.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using static GameManager;

public class DevUtil : MonoBehaviour, IStatModifier
{
	public Text fpsDisplay;
	public GameObject testSpawn;

	/// <summary>
	/// Number of frames the FPS readout averages. It is read once, in Start, to size both sample
	/// buffers.
	/// </summary>
	public int sampleSize = 10;

	private float[] fps1Samples;
	private float[] fps2Samples;
	private int fpsIndex;

	private GameData quickSave;

	private Ship playerShip;
	private List<Stat> modifies;
	private int detectionBoost;
	/// <summary>
	/// Seconds left of the tractor and pickup bonus. CheatKill sets it to 10, and Update counts it
	/// down.
	/// </summary>
	private float superTractorTimer;
	/// <summary>
	/// The last CheatLeap target, so the next press continues with the item after it.
	/// </summary>
	private PersistentObject lastCheatLeap;


	void Start() {
		fps1Samples = new float[sampleSize];
		fps2Samples = new float[sampleSize];
	}

	void Update() {
		FpsSample();

		if (!CheatEnabled && !Application.isEditor) {
			return;
		}

		// Moving the modifier from the old ship to the new one keeps it registered on at most one
		// ship.
		if (playerShip != Player.PlayerShip) {
			if (playerShip != null) {
				playerShip.Stats.RemoveStatModifier(this);
			}
			playerShip = Player.PlayerShip;
			if (playerShip != null) {
				playerShip.Stats.AddStatModifier(this);
			}
		}

		if (Input.GetKeyDown(KeyCode.V) && Player.PlayerShip != null && Context == GameContext.IN_GAME) {
			float dist = 200;
			// Holding Shift jumps 2000 units instead of 200, straight along the ship's forward
			// axis.
			if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) {
				dist = 2000;
			}

			Vector3 dest = Player.PlayerShip.transform.position + Player.PlayerShip.transform.forward * dist;

			Player.PlayerShip.transform.position = dest;
		}

		if (Input.GetKeyDown(KeyCode.K) && Context == GameContext.IN_GAME) {
			CheatKill();
		}

		if (Input.GetKeyDown(KeyCode.J) && Context == GameContext.IN_GAME) {
			StartCoroutine(CheatKite());
		}

		if (Input.GetKeyDown(KeyCode.O) && Context == GameContext.IN_GAME) {
			CheatLeap();
		}

		if (Input.GetKeyDown(KeyCode.P) && MapManager.IsMapMode && Context == GameContext.IN_GAME) {
			StartCoroutine(CheatTeleport());
		}

		if (Input.GetKeyDown(KeyCode.Y)) {
			GameUIManager.TrailerMode = !GameUIManager.TrailerMode;
		}

		if (Input.GetKeyDown(KeyCode.Slash)) {
			CheatDelaySkip();
		}

		if (Input.GetKeyDown(KeyCode.PageDown)) {
			if (Input.GetKey(KeyCode.LeftAlt)) {
				GameManager.Difficulty = 1f;
				Debug.Log("Difficulty: " + Difficulty);
			}
			else {
				// Slowing down from above 1 first snaps back to 1; otherwise each press multiplies
				// by 0.75, for example 1, then 0.75, then 0.5625. Any value within 0.1 of 1 snaps
				// to exactly 1.
				if (unpausedTimeScale > 1f) {
					unpausedTimeScale = 1f;
				}
				else {
					unpausedTimeScale *= 0.75f;
				}
				if (Mathf.Abs(unpausedTimeScale - 1f) < 0.1f) {
					unpausedTimeScale = 1f;
				}
				Debug.Log("Timescale: " + unpausedTimeScale);
			}
		}
		if (Input.GetKeyDown(KeyCode.PageUp)) {
			if (Input.GetKey(KeyCode.LeftAlt)) {
				GameManager.Difficulty *= 2f;
				Debug.Log("Difficulty: " + Difficulty);
			}
			else {
				// Speeding up mirrors slowing down, multiplying by about 4/3 up to a cap of 60: 1,
				// then 1.33, then 1.78.
				if (unpausedTimeScale < 1f) {
					unpausedTimeScale = 1f;
				}
				else {
					unpausedTimeScale *= 1.33333f;
					if (unpausedTimeScale > 60f) {
						unpausedTimeScale = 60f;
					}
				}
				if (Mathf.Abs(unpausedTimeScale - 1f) < 0.1f) {
					unpausedTimeScale = 1f;
				}
				Debug.Log("Timescale: " + unpausedTimeScale);
			}
		}

		if (Input.GetKeyDown (KeyCode.KeypadEnter) && Player.PlayerShip != null) {
			List<Ship> ships = new List<Ship>(GameWorld.ActiveShips);

			// Control passes to the next active ship and wraps around to the first. Nothing
			// happens when the player ship is not in the active list.
			int idx = ships.IndexOf(Player.PlayerShip);
			if (idx >= 0) {
				// Advance to next ship
				idx++;
				if (idx >= ships.Count) {
					idx = 0;
				}

				Player.PlayerShip = ships[idx];
			}
		}
			
		if (Input.GetKeyDown(KeyCode.F2)) {
			TeamManager.Instance.visualizeAI = !TeamManager.Instance.visualizeAI;
		}

		if (Input.GetKeyDown(KeyCode.F3)) {
			TradePartner partner = TradeManager.GetTradePartner(TeamId.ULOOQUO, GameWorld.PlayerSector);

			GameUIManager.Instance.tradePanel.Trader = partner;
			GameUIManager.Instance.tradePanel.Show();
		}

		if (Input.GetKeyDown(KeyCode.F4)) {
			if (testSpawn != null) {
				GameObject.Instantiate(testSpawn, Player.PlayerPosition, Quaternion.identity, GameManager.Instance.transients);
			}
		}

		if (Input.GetKeyDown(KeyCode.F6)) {
			// Each press adds 500 detection range. The 40th press reaches 20000, and the 41st
			// wraps back to 0.
			detectionBoost += 500;
			if (detectionBoost > 20000) {
				detectionBoost = 0;
			}
		}

		if (Input.GetKeyDown(KeyCode.F9)) {
			if (Player.PlayerShip != null) {
				Player.PlayerShip.GetModuleAt(HexCoordinates.Origin).Health.Kill();
			}
		}

		if (Input.GetKeyDown(KeyCode.F10)) {
			GameUIManager.Instance.stationScreen.OpenStation();
		}
		if (Input.GetKeyDown(KeyCode.F11)) {
			Player.ResearchPoints += 520;
			// The commodities need a player ship, as the other ship hotkeys do.
			if (Player.PlayerShip != null) {
				Player.PlayerShip.Commodities.Adjust(Commodity.TITANIUM, 545);
				Player.PlayerShip.Commodities.Adjust(Commodity.NEUTRONIUM, 220);
				Player.PlayerShip.Commodities.Adjust(Commodity.ADAMANTINE, 130);
				Player.PlayerShip.Commodities.Adjust(Commodity.GOLD, 175);
				Player.PlayerShip.Commodities.Adjust(Commodity.PLATINUM, 151);
				Player.PlayerShip.Commodities.Adjust(Commodity.YTTRIUM, 280);
				Player.PlayerShip.Commodities.Adjust(Commodity.CHIRALITE, 282);
				Player.PlayerShip.Commodities.Adjust(Commodity.COBALT_60, 140);
			}

			TechnologyManager.AddTech(Player.Team, TechnologyManager.GetTech("_DEV_CHEAT"));
		}

		if (superTractorTimer > 0) {
			superTractorTimer -= Time.deltaTime;
		}
	}

	void CheatKill() {
		// Killing the enemies also starts the 10-second tractor and pickup bonus that GetModifier
		// returns.
		superTractorTimer = 10;
		// Only direct children of the player's sector are checked.
		foreach (Transform child in GameWorld.PlayerSector.transform) {
			Ship ship = child.GetComponent<Ship>();
			if (ship != null && Player.Team.IsEnemy(ship.Owner)) {
				ship.Bridge.Health.Kill();
			}
		}
	}

	IEnumerator CheatKite() {
		SuperCoordinates kiteCoord = GameWorld.GetPersistentSuperCoordinates("KITE_STATION");
		kiteCoord.localX += 25;
		GameWorld.PlayerCoordinates = kiteCoord;

		yield return new WaitForSeconds(0.1f);
		Player.PlayerShip.transform.position = new Vector3(kiteCoord.localX, 0, kiteCoord.localZ);
	}

	IEnumerator CheatTeleport() {
		Vector2 cursor = MapManager.MapCursorCoordinates;

		Vector3 mapCoord = new Vector3(cursor.x, 0, cursor.y);
		SuperCoordinates coord = SuperCoordinates.FromMapCoord(mapCoord, GameWorld.PlayerCoordinates.universe);
		Debug.Log("Teleporting to map coordinates of " + mapCoord + ", super coordinates: " + coord);

		GameWorld.PlayerCoordinates = coord;
		MapManager.IsMapMode = false;
		yield return new WaitForSeconds(0.1f);

		// The ship is placed only after the 0.1-second wait that follows the coordinate change.
		Player.PlayerShip.transform.position = new Vector3(coord.localX, 0, coord.localZ);
	}

	void CheatLeap() {
		List<PersistentObject> interestList = new List<PersistentObject>();
		int lastIdx = -1;

		// Points of interest are unsurveyed anomalies on planets and celestial bodies,
		// undiscovered proximity discoveries, warp nexuses and rift attractors, collected in
		// sibling order.
		foreach (Transform child in GameWorld.PlayerSector.transform) {
			PlanetInteractable planet = child.GetComponent<PlanetInteractable>();
			if (planet != null && planet.anomaly != null && planet.State != PlanetInteractable.PlanetInteractionState.SURVEY_COMPLETE) {
				interestList.Add(planet.Planet);
			}

			CelestialInteractable celestial = child.GetComponent<CelestialInteractable>();
			if (celestial != null && celestial.anomaly != null && celestial.State != CelestialInteractable.InteractionState.SURVEY_COMPLETE) {
				interestList.Add(celestial.GetComponent<PersistentObject>());
			}
			ProximityDiscovery discovery = child.GetComponent<ProximityDiscovery>();
			if (discovery != null && !DiscoveryManager.HasPlayerDiscovered(discovery.discovery)) {
				interestList.Add(discovery.GetComponent<PersistentObject>());
			}
			WarpNexus nexus = child.GetComponent<WarpNexus>();
			if (nexus != null) {
				interestList.Add(nexus);
			}
			RiftAttractor ufo = child.GetComponent<RiftAttractor>();
			if (ufo != null) {
				interestList.Add(ufo.GetComponent<PersistentObject>());
			}
		}

		// lastIdx stays -1 when there was no previous target or it is no longer in the list, so
		// the cycle starts again at index 0.
		if (lastCheatLeap != null) {
			lastIdx = interestList.IndexOf(lastCheatLeap);
		}
		if (interestList.Count < 1) {
			return;
		}

		int idx = lastIdx + 1;
		if (idx >= interestList.Count) {
			idx = 0;
		}

		lastCheatLeap = interestList[idx];

		Vector3 dest = lastCheatLeap.Position;
		// The ship arrives 30 units on the -x side of the target, or 75 units for a warp nexus,
		// and then turns to face it.
		if (lastCheatLeap is WarpNexus) {
			dest.x -= 75;
		}
		else {
			dest.x -= 30;
		}

		Player.PlayerShip.transform.position = dest;
		Player.PlayerShip.transform.LookAt(lastCheatLeap.Position);
	}

	void CheatDelaySkip() {
		foreach (MissionGraph mission in MissionManager.AllMissions) {
			if (mission.CurrentState == MissionGraph.State.ACTIVE) {
				foreach (MissionNode node in mission.currentNodes) {
					Debug.Log(node);
					// Every current node is logged, but only these three wait node types are
					// force-skipped.
					if (node is AwaitDelay) {
						(node as AwaitDelay).ForceSkip();
					}
					if (node is AwaitRandomDelay) {
						(node as AwaitRandomDelay).ForceSkip();
					}
					if (node is AwaitProgress) {
						(node as AwaitProgress).ForceSkip();
					}
				}
			}
		}
	}

	void FpsSample() {
		if (fpsIndex >= fps1Samples.Length) {
			fpsIndex = 0;
		}

		// The buffers act as a ring: each frame overwrites one slot. The readout is the sample
		// count divided by the summed time, so ten frames totalling 0.2 s give 50. The second
		// figure applies the same formula to GameTaskManager's last frame time.
		fps1Samples[fpsIndex] = Time.unscaledDeltaTime;
		fps2Samples[fpsIndex] = GameTaskManager.Instance.lastFrameTime;

		float totalTime1 = 0;
		float totalTime2 = 0;
		for (int i = 0; i < fps1Samples.Length; i++) {
			totalTime1 += fps1Samples [i];
			totalTime2 += fps2Samples [i];
		}

		int fps = (int)(fps1Samples.Length / totalTime1);
		int dfps = (int)(fps2Samples.Length / totalTime2);

		fpsIndex++;
		if (fpsDisplay != null) {
			fpsDisplay.text = "FPS: " + fps + " / " + dfps;
		}
	}

	void CreateGameState(string gameJson) {

	}

	public List<Stat> GetModifies() {
		// The list is built once and cached. It names the four stats that GetModifier can change.
		if (modifies == null) {
			modifies = new List<Stat>();
			// modifier does not depend on coordinates, so just register it as an absolute modifier
			modifies.Add(Stat.DETECTION_RANGE);
			modifies.Add(Stat.TRACTOR_SPEED_100);
			modifies.Add(Stat.TRACTOR_MAX_BEAMS);
			modifies.Add(Stat.DROP_PICKUP_RANGE);
		}
		return modifies;
	}

	public int GetModifier(Stat stat) {
		// The detection boost always applies, while the tractor values apply only while
		// superTractorTimer is positive.
		if (stat == Stat.DETECTION_RANGE) {
			return detectionBoost;
		}
		if (superTractorTimer > 0) {
			if (stat == Stat.TRACTOR_SPEED_100) {
				return 800;
			}
			if (stat == Stat.TRACTOR_MAX_BEAMS) {
				return 8;
			}
			if (stat == Stat.DROP_PICKUP_RANGE) {
				return 500 * 4;
			}
		}

		return 0;
	}

	/// <summary>
	/// The position-based overload adds nothing; every bonus comes from the other overload.
	/// </summary>
	public int GetModifier(Stat stat, UnityEngine.Vector3 coordinates) {
		return 0;
	}
}
