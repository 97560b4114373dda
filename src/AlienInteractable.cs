/*
 * Makes an alien ship something the player can hail. InteractPriority scores how strongly the ship
 * should take interaction focus, and DisplayName builds the prompt label. Interact either shows an
 * ignored-hail message or opens a conversation through ConversationManager. The team is read from
 * the owner of the Ship component on the same object, which is fetched once and cached. Only the
 * actor and ship name are saved and restored.
 */
using UnityEngine;

public class AlienInteractable : Interactable, IPersistentComponent, ISaveable<object>
{
	/// <summary>
	/// Past this distance from the player the priority is zero; the same value also sets the length
	/// of the distance falloff.
	/// </summary>
	public const float MAX_HAIL_RANGE = 60;

	public string shipName;

	public ActorId actor;

	private Ship _ship;
	/// <summary>
	/// Game time of the last accepted hail; for 5 seconds after it, the priority is halved.
	/// </summary>
	private float lastInteract;

	private Team Team {
		get {
			return Ship.Owner.Team;
		}
	}

	private Ship Ship {
		get {
			if (_ship == null) {
				_ship = GetComponent<Ship>();
			}
			return _ship;
		}
	}

	public bool PlayerMet {
		get {
			return LoreManager.PlayerKnows(Team.teamId + "_MET");
		}
	}

	public override float InteractPriority {
		get {
			if (Player.PlayerShip == null) {
				return 0;
			}

			float dist = Vector3.Distance(transform.position, Player.PlayerPosition);
			if (dist > MAX_HAIL_RANGE) {
				return 0;
			}

			float priority = 0;

			// A dot product above 0.5 means the player's nose points within about 60 degrees of
			// this ship. Example: facing it at 30 units gives Lerp(0, 2.5, 0.5) = 1.25, or 0.625
			// within 5 seconds of a hail.
			float facing = Vector3.Dot(Player.PlayerShip.transform.forward, (transform.position - Player.PlayerPosition).normalized);
			if (facing > 0.5f) {
				priority = Mathf.Lerp(0f, 2.5f, (1f - dist / MAX_HAIL_RANGE));
			}
			else {
				priority = Mathf.Lerp(0f, 0.5f, (1f - dist / MAX_HAIL_RANGE));
			}

			float sinceLast = GameManager.GameTime - lastInteract;
			if (sinceLast < 5f) {
				priority /= 2f;
			}

			return priority;
		}
	}

	public string DisplayName {
		get {
			string result = string.Empty;

			string disposition = string.Empty;
			if (Team.IsEnemy(TeamId.PLAYER)) {
				disposition = LocalizationManager.GetLocalizedText("INTERACTION.HOSTILE", true);
			}
			else if (Team.IsFriend(TeamId.PLAYER)) {
				disposition = LocalizationManager.GetLocalizedText("INTERACTION.FRIENDLY", true);
			}
			else {
				disposition = LocalizationManager.GetLocalizedText("INTERACTION.NEUTRAL", true);
			}

			// STARCOM ships show only their name, and other teams show their team name only after
			// the player has met them.
			if (Team.teamId == TeamId.STARCOM) {
				result = string.Format("{0} ({1})", shipName, disposition);
			}
			else if (PlayerMet) {
				result = string.Format("{0} {1} ({2})", Team.DisplayName, shipName, disposition);
			}
			else {
				result = string.Format("{0} {1} ({2})", LocalizationManager.GetLocalizedText("INTERACTION.UNKNOWN", true), shipName, disposition);
			}

			return result;
		}
	}

	protected override void Start () {
		base.Start ();

		if (string.IsNullOrEmpty(shipName)) {
			shipName = "Vessel";
		}

		if (actor == ActorId.NONE) {
			actor = ConversationManager.GetDefaultActor(Team.teamId);
		}

		// Example: a ship radius of 5 gives an interaction radius of (5 + 15) * 3 = 60.
		radius = (Ship.Radius + 15f) * 3;
	}
	
	public override void Interact() {
		float disposition = Team.GetDisposition(TeamId.PLAYER);
		// A refused hail leaves lastInteract unchanged, so the priority is not halved.
		if (disposition < Team.minHailDisposition) {
			Manager<GameUIManager>.Instance.interactionPrompt.SetText(DisplayName, LocalizationManager.GetLocalizedText("INTERACTION.HAIL_IGNORED", true));
			return;
		}

		lastInteract = GameManager.GameTime;
		StartConversation();
	}

	public void StartConversation() {
		if (AnomalyManager.SurveyInProgress) {
			Debug.LogWarning("Cannot start convo while survey in progress");
			return;
		}
		
		if (actor != ActorId.NONE) {
			ConversationManager.OpenConversation(actor, "Channel Open");
		}
		else {
			ConversationManager.OpenConversation(Team.teamId);
		}
	}

	public override void SetAsFocus() {
		base.SetAsFocus();
		UpdatePrompt();
	}

	void UpdatePrompt() {
		Manager<GameUIManager>.Instance.interactionPrompt.SetText(DisplayName, LocalizationManager.GetLocalizedText("INTERACTION.HELP_HAIL", true));
	}

	public void LoadFromData(object data) {
		AlienInteractableData loadData = (AlienInteractableData)data;
		
		actor = loadData.actor;
		// The saved field shipType carries the ship name, both here and in GetSaveData.
		shipName = loadData.shipType;
	}

	public object GetSaveData() {
		AlienInteractableData data = new AlienInteractableData();
		data.actor = actor;
		data.shipType = shipName;

		return data;
	}
}

[System.Serializable]
public class AlienInteractableData
{
	public ActorId actor;
	public string shipType;
}
