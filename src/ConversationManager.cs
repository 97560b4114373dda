/*
 * Opens and closes dialogue-system conversations with alien actors, and exposes disposition and
 * threat functions to the dialogue's Lua scripts. Opening a conversation reloads the master
 * database, picks either the actor's assigned conversation or "<actor>_DEFAULT", and records the
 * actor, team and conversation id in static fields. ConversationComplete and the Lua functions
 * read those fields, so they act on the conversation that was opened most recently. Per-actor
 * conversation assignments are the only state that is saved and loaded.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;
using System.Collections.Generic;
using System;

public class ConversationManager : Manager<ConversationManager>, ISaveable<ConversationData>
{
	public DialogueDatabase conversationDatabase;

	/// <summary>
	/// These are per-actor conversation overrides, set by SetActorConversation and saved with the
	/// game. An actor without an entry falls back to its _DEFAULT conversation.
	/// </summary>
	public Dictionary<ActorId, string> actorConversations = new Dictionary<ActorId, string>();
	public Dictionary<ActorId, string> actorNames = new Dictionary<ActorId, string>();
	/// <summary>
	/// actorTeams and defaultActors have no initializer in this class and are used without a null
	/// check, so they must be assigned before any conversation is opened.
	/// </summary>
	public Dictionary<ActorId, TeamId> actorTeams;
	public Dictionary<TeamId, ActorId> defaultActors;

	static TeamId conversantTeam;
	static ActorId conversantActor;
	static string activeConvoId;

	public static void OpenConversation(ActorId actorId, string title = "Channel Open") {
		// A request made during a scene transition is dropped and is not queued.
		if (GameManager.Transition != null) {
			Debug.LogWarning("Cannot start conversation during transition");
			return;
		}

		Debug.Log("Opening convo with " + actorId);

		// Clearing the database list and then adding one database leaves conversationDatabase as
		// the only database loaded.
		DialogueManager.DatabaseManager.Clear();

		if (Manager<ConversationManager>.Instance.conversationDatabase == null) {
			Debug.LogWarning("Missing conversation database!");
		}
		DialogueManager.DatabaseManager.Add(Manager<ConversationManager>.Instance.conversationDatabase);

		DialogueManager.UseDialogueUI(Manager<GameUIManager>.Instance.dialoguePanel.gameObject);

		string convoId = string.Empty;
		// When the actor has no entry, TryGetValue sets convoId to null, and IsNullOrEmpty treats
		// that the same as an empty assignment.
		Manager<ConversationManager>.Instance.actorConversations.TryGetValue(actorId, out convoId);
		if (string.IsNullOrEmpty(convoId)) {
			convoId = actorId.ToString() + "_DEFAULT";
		}
		Conversation convo = DialogueManager.MasterDatabase.GetConversation(convoId);
		if (convo == null) {
			Debug.Log("No conversation '" + convoId + "'");
			return;
		}

		// The conversant fields are overwritten only after the conversation is found. A failed
		// open therefore leaves the previous conversant in place.
		conversantActor = actorId;
		activeConvoId = convoId;
		// An actor with no team mapping talks for the neutral team, not the previous conversant's.
		if (Manager<ConversationManager>.Instance.actorTeams.ContainsKey(actorId)) {
			conversantTeam = Manager<ConversationManager>.Instance.actorTeams[actorId];
		}
		else {
			Debug.LogWarning("No conversant team for " + actorId);
			conversantTeam = TeamId.NEUTRAL;
		}

		Manager<GameUIManager>.Instance.dialoguePanel.dialogueTitle.text = title;

		GameEventManager.ConversationStarted(convoId, actorId, conversantTeam);

		// These Lua variables are set before StartConversation, so the conversation's first node
		// can read them. The greeted variable is reset on every open.
		DialogueLua.SetVariable("playerName", Player.Instance.playerName);
		DialogueLua.SetVariable("shipName", Player.Instance.shipName);
		DialogueLua.SetVariable("greeted", false);
		InteractionManager.StartInteraction(Manager<GameUIManager>.Instance.dialoguePanel.resourceContainer, "CONVERSATION::" + actorId, InteractionManager.InteractionType.CONVERSATION, null, null);
		string actorName = string.Empty;
		if (Manager<ConversationManager>.Instance.actorNames.ContainsKey(actorId)) {
			actorName = Manager<ConversationManager>.Instance.actorNames[actorId];
		}
		// An actor with no entry in actorNames gets the bare title "Comm Log: ".
		InteractionManager.CurrentLog.title = "Comm Log: " + actorName;

		DialogueManager.StartConversation(convoId);
	}

	public static void OpenConversation(TeamId teamId) {
		if (Manager<ConversationManager>.Instance.defaultActors.ContainsKey(teamId)) {
			OpenConversation(Manager<ConversationManager>.Instance.defaultActors[teamId], "Channel Open");
		}
		else {
			// A team with no default actor only logs this warning, and no conversation opens.
			Debug.LogWarning("No default actord for " + teamId);
		}
	}

	public static string GetActiveConvoId() {
		return activeConvoId;
	}

	public static void SetActorConversation(ActorId actorId, string convoId) {
		Manager<ConversationManager>.Instance.actorConversations[actorId] = convoId;
	}

	public static string GetActorConversation(ActorId actorId) {
		string convoId = string.Empty;
		Manager<ConversationManager>.Instance.actorConversations.TryGetValue(actorId, out convoId);
		return convoId;
	}

	public static ActorId GetDefaultActor(TeamId teamId) {
		ActorId actor = ActorId.NONE;
		Manager<ConversationManager>.Instance.defaultActors.TryGetValue(teamId, out actor);
		return actor;
	}

	public static void ConversationComplete() {
		Manager<GameUIManager>.Instance.dialoguePanel.ClosePlanel();
		InteractionManager.EndInteraction();

		// This reports the static conversant fields left by the last successful OpenConversation.
		GameEventManager.ConversationEnded(activeConvoId, conversantActor, conversantTeam);
	}

	void OnEnable() {
		// Only the canonical instance registers the Lua functions, so they are bound to the same
		// instance that the static methods use.
		if (this != Manager<ConversationManager>.Instance) {
			Debug.LogWarning(this + " is not the canonical instance");
			return;
		}

		// GetMethod looks these methods up by name, so each of them must stay public and keep the
		// name that is registered.
		Lua.RegisterFunction("GetDisposition", this, typeof(ConversationManager).GetMethod("GetDisposition"));
		Lua.RegisterFunction("AdjustDisposition", this, typeof(ConversationManager).GetMethod("AdjustDisposition"));
		Lua.RegisterFunction("ClearDisposition", this, typeof(ConversationManager).GetMethod("ClearDisposition"));
		Lua.RegisterFunction("SetDisposition", this, typeof(ConversationManager).GetMethod("SetDisposition"));
		Lua.RegisterFunction("GetLocalThreat", this, typeof(ConversationManager).GetMethod("GetLocalThreat"));
	}

	TeamId GetTeamId(string teamId) {
		return (TeamId)Enum.Parse(typeof(TeamId), teamId);
	}

	Team GetTeam(string teamId) {
		return TeamManager.GetTeam((TeamId)Enum.Parse(typeof(TeamId), teamId));
	}

	public double GetDisposition() {
		return TeamManager.GetTeam(conversantTeam).GetDisposition(TeamId.PLAYER);
	}

	/// <summary>
	/// Sums threatModel over active ships that are hostile to the conversant's team and within
	/// range of the player. Example: enemy ships with threat 3 and 4 at 50 units give 7 for range
	/// 100, and 0 for range 40.
	/// </summary>
	public double GetLocalThreat(double range) {
		double threat = 0;

		foreach (Ship ship in GameWorld.ActiveShips) {
			if (ship != null && ship.Owner != null && ship.Owner.IsEnemy(conversantTeam) && 
				Vector3.Distance(ship.Position, Player.PlayerPosition) < range) {
				threat += ship.threatModel;
			}
		}

		return threat;
	}

	/// <summary>
	/// This changes the static part of the disposition. Lua numbers arrive as double and are
	/// narrowed to float.
	/// </summary>
	public void AdjustDisposition(double delta) {
		TeamManager.GetTeam(conversantTeam).StaticDispositionChange(TeamId.PLAYER, (float)delta);
	}

	public void ClearDisposition() {
		// Only the dynamic part of the disposition is zeroed; the static part set by
		// AdjustDisposition is left as it was.
		TeamManager.GetTeam(conversantTeam).SetDynamicDisposition(TeamId.PLAYER, 0f);
	}

	public void SetDisposition(double value) {
		// An absolute target is reached through a relative change. Example: with a current
		// disposition of 20 and a target of 50, a delta of 30 goes to the static part.
		double diff = value - GetDisposition();
		AdjustDisposition(diff);
	}
	
	public void LoadFromData(ConversationData data) {
		// Loading replaces all assignments instead of merging them, so actors missing from the
		// save fall back to their defaults.
		actorConversations.Clear();
		foreach (ActorConvo convo in data.actorConvos) {
			actorConversations[convo.actorId] = convo.convoId;
		}
	}
	
	public ConversationData GetSaveData() {
		ConversationData data = new ConversationData();
		foreach (var entry in actorConversations) {
			ActorConvo convo = new ActorConvo();
			convo.actorId = entry.Key;
			convo.convoId = entry.Value;
			data.actorConvos.Add(convo);
		}
		return data;
	}
}

[System.Serializable]
public class ConversationData
{
	public List<ActorConvo> actorConvos = new List<ActorConvo>();
}

[System.Serializable]
public class ActorConvo
{
	public ActorId actorId;
	public string convoId;
}
