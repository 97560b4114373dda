/*
 * Base music source. It registers itself with SoundManager in Start and offers defaultState at
 * priority 1; subclasses change the priority or defaultState.
 */
using UnityEngine;

public class MusicStateSource : MonoBehaviour
{
    public MusicState defaultState;

    public MusicState MusicState
    {
        get
        {
            return defaultState;
        }
    }

    public virtual float Priority
    {
        get
        {
            return 1f;
        }
    }

    protected virtual void Start()
    {
        SoundManager.RegisterMusicSource(this);
    }
}
