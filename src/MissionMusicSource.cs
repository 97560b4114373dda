/// <summary>
/// Special music source dedicated to missions.
/// </summary>
public class MissionMusicSource : MusicStateSource
{
    /// <summary>
    /// The priority of the state in the music manager, which determines
    /// fallback between the various sources.
    /// </summary>
    public override float Priority
    {
        get
        {
            // Any non-default mission music takes priority 10 so it overrides default sources;
            // default returns 0 and yields.
            if (defaultState != MusicState.DEFAULT)
            {
                return 10f; // Missions should play at a priority higher than any default
            }
            else
            {
                return 0f; // If set to default, then mission will not override anything
            }
        }
    }
}
