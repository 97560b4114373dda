/*
 * Base for map icons that stand for persistent objects. Placement comes from LoadFromData, or from
 * the linked Persistent in each Update once it is set. SlowUpdate refreshes cachedIsVisible and
 * the objective marker. Update reads IsVisible to fade the tint alpha in or out, report discovery
 * and scale with the map, and it destroys the icon once it is marked destroyed and fully faded.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public abstract class MapIcon : MonoBehaviour
{
	public Renderer visual;
	[ReadOnly]
	public float alpha = 0.01f;
	/// <summary>
	/// Scale gain per unit of MapScale: with MapScale 2 and mapScaling 0.5, the icon scale is 1 + 2
	/// * 0.5 = 2.
	/// </summary>
	public float mapScaling;

	[ReadOnly]
	public bool canPlayerSee;
	[ReadOnly]
	public bool canPlayerMapSee;
	[ReadOnly]
	public bool permanentlyVisible;
	[ReadOnly]
	public string persistentId;

	private bool isDestroyed;
	[ReadOnly]
	public float lastVisibility;
	private bool prefabPermanence;
	/// <summary>
	/// Last MapScale applied; starting at -1 makes the first Update apply the scale unless MapScale
	/// is exactly -1.
	/// </summary>
	private float mapElevation = -1f;
	[ReadOnly]
	public string universe;
	/// <summary>
	/// Written only by SlowUpdate and read through IsVisible, so this part of visibility changes
	/// only when SlowUpdate runs.
	/// </summary>
	private bool cachedIsVisible;

	[System.NonSerialized]
	private ObjectiveIndicator objectiveIndicator;

	public virtual PersistentObject Persistent {
		get;
		set;
	}

	public virtual MapTipData MapTipData {
		get {
			return null;
		}
	}

	public virtual bool IsVisible {
		// Checks run in order: a destroyed icon, a missing world or player position, or a
		// different universe all hide the icon before permanent visibility can show it.
		get {
			if (isDestroyed) {
				return false;
			}
			if (Manager<GameWorld>.Exists == false || GameWorld.PlayerCoordinates == null) {
				return false;
			}
			if (universe != GameWorld.PlayerCoordinates.universe) {
				return false;
			}
			if (permanentlyVisible) {
				return true;
			}
			return cachedIsVisible;
		}
	}

	public void PersistentDestroyed()
	{
		isDestroyed = true;
	}

	// Supercoord here are the coordinates for the sector this is inside of (for map positioning)
	public virtual void LoadFromData(SuperCoordinates sectorCoord, PersistentData data, PersistentObject prefab)
	{
		universe = sectorCoord.universe;
		// Copies the sector coordinates and substitutes the object's local x and z, so the icon
		// sits at the object's spot inside that sector.
		SuperCoordinates scoord = new SuperCoordinates (sectorCoord);
		scoord.localX = data.x;
		scoord.localZ = data.z;

		lastVisibility = data.lastVisibility;

		prefabPermanence = prefab.IsPermanent;
		// Only prefabs that are permanent and already discovered stay visible regardless of the
		// cached result.
		if (prefab.IsPermanent && data.playerDiscovered) {
			permanentlyVisible = true;
		}

		transform.localPosition = scoord.MapCoordinates;

		persistentId = data.persistentId;
	}

	private void Start()
	{
		alpha = 0.01f;
		Color col = visual.material.GetColor ("_TintColor");
		col.a = alpha;
		visual.material.SetColor ("_TintColor", col);
	}

	protected virtual void Update()
	{
		if (Persistent != null && Persistent.SuperCoordinates != null) {
			
			universe = Persistent.SuperCoordinates.universe;
			transform.position = Persistent.SuperCoordinates.MapCoordinates;

			if (Persistent.HasPlayerDiscovered && Persistent.IsPermanent) {
				permanentlyVisible = true;
			}

			if (string.IsNullOrEmpty (persistentId)) {
				persistentId = Persistent.persistentId;
			}
		}

		if (IsVisible) {
			// Reported on each visible frame while the prefab is permanent and permanentlyVisible
			// is still false.
			if (permanentlyVisible == false && prefabPermanence) { 
				GameWorld.MarkDiscovered (persistentId);
			}
			if (alpha < 1f) {
				alpha = Mathf.MoveTowards (alpha, 1f, Time.deltaTime * 0.5f);
				Color col = visual.material.GetColor ("_TintColor");
				col.a = alpha;
				visual.material.SetColor ("_TintColor", col);
			}
		} else {
			alpha = Mathf.MoveTowards (alpha, 0f, Time.deltaTime * 0.5f);
			Color col = visual.material.GetColor ("_TintColor");
			col.a = alpha;
			visual.material.SetColor ("_TintColor", col);
			// Only an icon whose object was destroyed removes itself, and only after fading fully
			// out.
			if (alpha <= 0) {
				if (isDestroyed) {
					Destroy (gameObject);
				}
			}
		}

		if (MapManager.MapScale != mapElevation) {
			float scale = 1 + MapManager.MapScale * mapScaling;
			transform.localScale = new Vector3 (scale, scale, scale);
			mapElevation = MapManager.MapScale;
		}
	}

	public virtual void SlowUpdate()
	{
		if (Persistent != null && Persistent.SuperCoordinates != null) {
			if (universe != Persistent.SuperCoordinates.universe) {
				universe = Persistent.SuperCoordinates.universe;
			}
		}

		// Active objects are judged by their own Visible value; otherwise map visibility at the
		// icon's position, together with lastVisibility, decides.
		if (Persistent != null && Persistent.gameObject.activeInHierarchy) {
			canPlayerSee = VisibilityManager.CanPlayerSee (Persistent.Visible);
			cachedIsVisible = canPlayerSee;
		} else {
			canPlayerMapSee = VisibilityManager.IsMapVisible (new Vector3 (transform.position.x, 0f, transform.position.z), lastVisibility);
			cachedIsVisible = canPlayerMapSee;
		}

		ObjectiveCheck ();
	}

	private void ObjectiveCheck()
	{
		if (objectiveIndicator == null) {
			if (GameWorld.GetPersistentFlag (persistentId, "OBJECTIVE")) {
				Debug.Log ("Creating objective indicator for " + this);
				objectiveIndicator = Instantiate (Manager<MapManager>.Instance.objectiveIndicator, transform.parent);
				objectiveIndicator.objective = this;
				objectiveIndicator.transform.position = transform.position;
			}
		} else {
			if (GameWorld.GetPersistentFlag (persistentId, "OBJECTIVE") == false) {
				Destroy (objectiveIndicator.gameObject);
			}
			// The marker is hidden while the icon lies in a different universe from the player.
			if (universe != GameWorld.PlayerCoordinates.universe) {
				objectiveIndicator.gameObject.SetActive (false);
			} else {
				objectiveIndicator.gameObject.SetActive (true);
			}
		}
	}
}
