/*
 * Map icon for a comet. The Persistent setter accepts only a Comet and styles the icon from it,
 * and LoadFromData styles it from a comet prefab. Each Update copies the comet's rotation onto the
 * icon.
 */
using UnityEngine;

public class CometIcon : MapIcon
{
	private Comet comet;

	protected override void Update()
	{
		base.Update ();
		// Display comet appropriately, e.g. move tail away from Sol
		if (comet != null) {
			transform.rotation = Persistent.transform.rotation;
		}
	}

	public override PersistentObject Persistent {
		get {
			return comet;
		}

		set {
			if (value is Comet) {
				comet = (Comet)value;
				InitFromPrefab (comet);
			} else {
				// Values that are not comets are logged and ignored, and the previous comet stays
				// in place.
				Debug.LogError (value + " was not a comet");
			}
		}
	}

	public override void LoadFromData (SuperCoordinates sectorCoord, PersistentData data, PersistentObject prefab)
	{
		base.LoadFromData (sectorCoord, data, prefab);

		Comet cometPrefab = (Comet)prefab;
		InitFromPrefab (cometPrefab);
	}

	private void InitFromPrefab(Comet comet)
	{
		// Fixed uniform scale, applied the same way for a live comet and for a prefab.
		float scale = 0.025f;
		visual.transform.localScale = new Vector3 (scale, scale, scale);
		visual.GetComponent<Renderer> ().material.SetColor ("_TintColor", comet.mapTint);
	}
}
