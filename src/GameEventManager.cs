/*
 * Static event hub that lets game systems announce surveys, conversations, damage, kills, warps,
 * log changes, research and blueprint builds without knowing their listeners. Each raise method
 * checks that the event has subscribers, then invokes it with the manager's Instance as sender and
 * a newly built args object; the log-deletion and mission-log events are plain Action<string> and
 * pass only an id. The EventArgs subclasses below are field holders filled by their constructors.
 */
using System;

public class GameEventManager : Manager<GameEventManager> {

    /// <summary>
    /// The events are static, so a handler stays registered, and its target referenced, until it is
    /// removed.
    /// </summary>
    public static event EventHandler<PlanetSurveyArgs> PlanetSurveyEvent;
    public static event EventHandler<ConversationArgs> ConversationStartedEvent; // start of a conversation
    public static event EventHandler<ConversationArgs> ConversationEndedEvent; // end of a conversation
    public static event EventHandler<DamageEventArgs> DamageEvent; // someone has done damage to someone else
    public static event EventHandler<ShipKilledEventArgs> ShipKilledEvent;
    public static event EventHandler<WarpNexusEventArgs> WarpNexusEvent;
    public static event EventHandler<LogItemEventArgs> LogItemEvent;
    public static event Action<string> LogItemDeletedEvent;
    public static event EventHandler<ResearchEventArgs> ResearchEvent;
    public static event EventHandler<BlueprintEventArgs> BlueprintBuildEvent;
    public static event Action<string> MissionLogViewEvent;

    public static void PlanetSurveyed(Planet planet, PlanetAnomaly anomaly) {
        // Invoking an event with no subscribers would throw a NullReferenceException, so the null
        // check makes raising it a no-op when nobody listens.
        if (PlanetSurveyEvent != null) {
            PlanetSurveyEvent(Instance, new PlanetSurveyArgs(planet, anomaly));
        }
    }

    public static void ConversationStarted(string conversationId, ActorId actorId, TeamId teamId) {
        if (ConversationStartedEvent != null) {
            ConversationStartedEvent(Instance, new ConversationArgs(conversationId, actorId, teamId));
        }
    }

    public static void ConversationEnded(string conversationId, ActorId actorId, TeamId teamId) {
        if (ConversationEndedEvent != null) {
            ConversationEndedEvent(Instance, new ConversationArgs(conversationId, actorId, teamId));
        }
    }

    /// <summary>
    /// Reports only the two teams and the amount, not which ships were involved.
    /// </summary>
    public static void DamageDealt(TeamId aggressor, TeamId victim, float damage) {
        if (DamageEvent != null) {
            DamageEvent(Instance, new DamageEventArgs(aggressor, victim, damage));
        }
    }

    /// <summary>
    /// The args carry the killed ship itself but only the aggressor's team.
    /// </summary>
    public static void ShipKilled(Ship ship, TeamId aggressor) {
        if (ShipKilledEvent != null) {
            ShipKilledEvent(Instance, new ShipKilledEventArgs(ship, aggressor));
        }
    }

    public static void WarpComplete(SuperCoordinates start, SuperCoordinates end) {
        if (WarpNexusEvent != null) {
            WarpNexusEvent(Instance, new WarpNexusEventArgs(start, end));
        }
    }

    public static void LogItem(LogItem logItem) {
        if (LogItemEvent != null) {
            LogItemEvent(Instance, new LogItemEventArgs(logItem));
        }
    }

    /// <summary>
    /// Raises an Action&lt;string&gt;, so handlers get the deleted item's id and no sender.
    /// </summary>
    public static void LogItemDeleted(string logItemId) {
        if (LogItemDeletedEvent != null) {
            LogItemDeletedEvent(logItemId);
        }
    }

    public static void MissionLogView(string logId) {
        if (MissionLogViewEvent != null) {
            MissionLogViewEvent(logId);
        }
    }

    public static void Research(Technology tech) {
        if (ResearchEvent != null) {
            ResearchEvent(Instance, new ResearchEventArgs(tech));
        }
    }

    public static void BuildBlueprint(ShipBlueprint blueprint) {
        if (BlueprintBuildEvent != null) {
            BlueprintBuildEvent(Instance, new BlueprintEventArgs(blueprint));
        }
    }

    /// <summary>
    /// Adds nothing beyond the base initialisation; the static events need no setup.
    /// </summary>
    public override void Init() {
        base.Init();
    }
}

public class PlanetSurveyArgs : EventArgs {
    public Planet planet;
    public PlanetAnomaly anomaly;

    public PlanetSurveyArgs(Planet planet, PlanetAnomaly anomaly) {
        this.planet = planet;
        this.anomaly = anomaly;
    }
}

public class ConversationArgs : EventArgs {
    public string conversationId;
    public ActorId actorId;
    public TeamId teamId;

    public ConversationArgs(string conversationId, ActorId actor, TeamId teamId) {
        this.conversationId = conversationId;
        this.actorId = actor;
        this.teamId = teamId;
    }
}

/// <summary>
/// Sent for every damage report; damage is the float amount passed to DamageDealt.
/// </summary>
public class DamageEventArgs : EventArgs {
    public TeamId aggressor;
    public TeamId victim;
    public float damage;

    public DamageEventArgs(TeamId aggressor, TeamId victim, float damage) {
        this.aggressor = aggressor;
        this.victim = victim;
        this.damage = damage;
    }
}

public class ShipKilledEventArgs : EventArgs {
    public Ship ship;
    public TeamId aggressor;

    public ShipKilledEventArgs(Ship ship, TeamId aggressor) {
        this.ship = ship;
        this.aggressor = aggressor;
    }
}

/// <summary>
/// Sent when a warp completes, holding the start and end SuperCoordinates of the jump.
/// </summary>
public class WarpNexusEventArgs : EventArgs {
    public SuperCoordinates start;
    public SuperCoordinates end;

    public WarpNexusEventArgs(SuperCoordinates start, SuperCoordinates end) {
        this.start = start;
        this.end = end;
    }

}
