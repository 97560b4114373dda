/*
 * Requests music priority 99 while the station screen is open and 0 otherwise.
 */
using UnityEngine;

public class StationMusicSource : MusicStateSource {
	public override float Priority {
		get {
            if (Manager<GameUIManager>.Instance.stationScreen.StationOpen) {
                return 99f;
            }
            return 0f;
        }
	}
}
