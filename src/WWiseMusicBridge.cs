/*
 * Wraps calls into AkSoundEngine and logs any exception instead of passing it to the caller. The
 * public WWiseEvent posts an event only when it differs from the last name passed to it. Volume
 * scales its value by the master volume into the Volume parameter, and Start zeroes the Threat
 * parameter. CombatCheck, when iterated, switches between the combat and unexplored events using
 * two ranges.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WWiseMusicBridge : MonoBehaviour
{
    /// <summary>
    /// Event names posted to the sound engine for each music state.
    /// </summary>
    public string SILENCE = "Set_State_Silence";
    public string UNEXPLORED_EVENT = "Set_State_Ambience_Unexplored";
    public string EXPLORED_EVENT = "Set_State_Ambience_Explored";
    public string COMBAT_EVENT = "Set_State_Battle";
    public string MENU_EVENT = "Set_State_Menu";
    public string PLAY_EVENT = "Play";

    /// <summary>
    /// Combat starts when an enemy comes within 400 units and ends only when the closest enemy is
    /// beyond 800, so an enemy hovering near one edge doesn't flip the music.
    /// </summary>
    public float threatStartRange = 4e2f;
    public float threatEndRange = 8e2f;

    private float _volume = 1f;

    private bool threatNear = false;

    private string current;

    public float Volume
    {
        get
        {
            return _volume;
        }
        set
        {
            _volume = value;
            // E.g. value 0.5 with MasterVolume 0.8 gives 0.5 × 0.8 × 50 = 20.
            var wwiseVolume = value * SoundManager.MasterVolume * 50f;

            try
            {
                AkSoundEngine.SetRTPCValue("Volume", wwiseVolume);
            }
            catch (System.Exception e)
            {
                Debug.LogError("Exception attempting to call WWise: " + e);
            }
        }
    }

    public void WWiseEvent(string eventName)
    {
        if (eventName != current)
        {
            try
            {
                AkSoundEngine.PostEvent(eventName, gameObject);
            }
            catch (System.Exception e)
            {
                Debug.LogError("Exception attempting to call WWise: " + e);
            }

            // current is updated even if posting threw, so passing the same name again posts
            // nothing.
            current = eventName;
        }
    }

    public void SetRTPC(string name, float value)
    {
        try
        {
            AkSoundEngine.SetRTPCValue(name, value);
        }
        catch (System.Exception e)
        {
            Debug.LogError("Exception attempting to call WWise: " + e);
        }
    }

    private void Start()
    {
        try
        {
            AkSoundEngine.SetRTPCValue("Threat", 0f);
        }
        catch (System.Exception e)
        {
            Debug.LogError("Exception attempting to call WWise: " + e);
        }
    }

    /// <summary>
    /// Posts without reading or writing current, so CombatCheck's events leave the public
    /// overload's duplicate check untouched.
    /// </summary>
    private void WWiseEvent(string eventName, GameObject gameObject)
    {
        try
        {
            AkSoundEngine.PostEvent(eventName, gameObject);
        }
        catch (System.Exception e)
        {
            Debug.LogError("Exception attempting to call WWise: " + e);
        }
    }

    private IEnumerable CombatCheck()
    {
        if (!Manager<GameWorld>.Exists)
        {
            yield break;
        }

        // With no enemy ship, closest stays at float.MaxValue, which ends combat but never starts
        // it.
        float closest = float.MaxValue;
        foreach (PersistentObject persistent in GameWorld.ActivePersistents)
        {
            if (persistent is Ship)
            {
                Owner owner = (persistent as Ship).Owner;
                if (Player.Team.IsEnemy(owner))
                {
                    var distance = Vector3.Distance(Player.PlayerPosition, persistent.Position);
                    if (distance < closest)
                    {
                        closest = distance;
                    }
                }
            }
        }

        if (!threatNear)
        {
            if (closest < threatStartRange)
            {
                WWiseEvent(COMBAT_EVENT, gameObject);
                threatNear = true;
            }
        }
        else
        {
            if (closest > threatEndRange)
            {
                WWiseEvent(UNEXPLORED_EVENT, gameObject);
                threatNear = false;
            }
        }

        yield return null;
    }
}
