using System;

/// <summary>
/// What the UI shows for a crew member (GameUIManager.GetCrewInfo); the log uses the portrait.
/// </summary>
[Serializable]
public class CrewInfo
{
    public string portraitPath;
}
