/*
 * Counts fighter modules with a wave ready and launches waves from them in turn. Update recounts
 * ready modules every frame. LaunchWave walks the module list from a remembered index and also
 * lowers the cached count, so repeated calls in one frame see fewer ready waves. The class also
 * reports squadron size, scaled by difficulty for player enemies, and a predicted damage rate.
 */
using System.Collections.Generic;
using UnityEngine;

public class FighterSystem : ShipSystem<FighterModule> {

	// Idiotic lines so this field shows up in
	// Odin's serialized editor.
	public List<Vector3> formation;

	public int WavesReady {
		get {
			return _wavesReady;
		}
	}

	public int SquadronSize {
		get {
			int squadron = Ship.Stats.GetStatValue(Stat.FIGHTERS_SQUADRON_SIZE);
			if (Ship.IsPlayerEnemy) {
				// Enemy squadrons grow with the square root of difficulty, rounded up: size 4 at
				// difficulty 2 becomes ceil(5.66) = 6.
				squadron = (int) Mathf.Ceil(squadron * Mathf.Pow(GameManager.Difficulty, .5F));
			}
			return squadron;
		}
	}

	public float DroneDamage {
		get {
			return Ship.Stats.GetStatValue(Stat.DRONES_DAMAGE) * 0.01F;
		}
	}

	public float PredictedDPS {
		get {
			if (modules.Count == 0) {
				return 0;
			}
			// Uses the public squadronSize field, not SquadronSize. Example: DRONES_DAMAGE 200 and
			// three modules give 2 * 3 * 5 * 6 = 180.
			return DroneDamage * modules.Count * squadronSize * 6;
		}
	}

	public float alignmentWeight = 1f;
	public float cohesionWeight = 1f;
	public float separationWeight = 1f;
	public float targetWeight = 1f;
	public float formationWeight = 1f;
	public float separationRadius = 10f;
	public float squadronSize = 5;
	public float fighterSpeed = 30f;
	public float fighterTurn = 1f;
	public float attackPeriod = 5f;

	int _wavesReady;

	void Update() {
		_wavesReady = 0;
		foreach (FighterModule module in modules) {
			if (module.WaveReady) {
				_wavesReady++;
			}
		}
	}

	int moduleIndex;
	/// <summary>
	/// Each call examines at most modules.Count modules, so it returns false after one full pass
	/// without a ready one. moduleIndex persists so the next call starts after the last module
	/// tried.
	/// </summary>
	public bool LaunchWave(Ship target) {
		if (WavesReady > 0) {
			// Round-robin over the modules with a ready wave; the index wraps in case modules were
			// removed since the last launch.
			for (int i = 0; i < modules.Count; i++) {
				if (moduleIndex >= modules.Count) {
					moduleIndex = 0;
				}
				FighterModule module = modules[moduleIndex];
				moduleIndex++;
				if (module.WaveReady) {
					module.LaunchWave(target);
					_wavesReady--;
					return true;
				}
			}
		}
		return false;
	}
}
