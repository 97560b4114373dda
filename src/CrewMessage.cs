using System;

/// <summary>
/// A message from a crew member, shown by the crew-message panel (GameUIManager.CrewMessage) and
/// logged. Mission nodes hold them as assets; MissionLocalizationSource copies one to localize it.
/// </summary>
[Serializable]
public class CrewMessage
{
    public string title;
    public string text;
    public Crew crewMember;
    /// <summary>
    /// Seconds the message stays up; 0 keeps it until the player continues.
    /// </summary>
    public float duration;
    /// <summary>
    /// Label of the continue action, if any.
    /// </summary>
    public string continueAction;
    /// <summary>
    /// Extra line under the text, e.g. the research points a discovery gave.
    /// </summary>
    public string extra;
    /// <summary>
    /// Localization symbol prefix; "&lt;symbol&gt;_TITLE", "_TEXT" and "_EXTRA" are looked up.
    /// </summary>
    public string localizationSymbol;

    public CrewMessage()
    {
    }

    public CrewMessage(string title, string text, Crew crewMember)
        : this(title, text, crewMember, 0f)
    {
    }

    public CrewMessage(string title, string text, Crew crewMember, float duration)
        : this(title, text, crewMember, duration, null, null, null)
    {
    }

    public CrewMessage(string title, string text, Crew crewMember, float duration, string continueAction, string extra, string localizationSymbol)
    {
        this.title = title;
        this.text = text;
        this.crewMember = crewMember;
        this.duration = duration;
        this.continueAction = continueAction;
        this.extra = extra;
        this.localizationSymbol = localizationSymbol;
    }
}
