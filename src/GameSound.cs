/*
 * Plays a random clip from variants on its AudioSource. A clip is chosen in Awake, played by Play,
 * and replaced by a fresh random pick after each play, so the next clip is ready in advance.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class GameSound : MonoBehaviour
{
    public List<AudioClip> variants;

    private AudioSource _audio;

    private AudioSource Audio
    {
        get
        {
            if (_audio == null)
            {
                _audio = GetComponent<AudioSource>();
            }

            return _audio;
        }
    }

    private void Awake()
    {
        Audio.clip = ChooseClip();
    }

    public void Play()
    {
        if (Audio.isPlaying)
        {
            return;
        }

        Audio.PlayOneShot(Audio.clip);
        Audio.clip = ChooseClip();
    }

    private AudioClip ChooseClip()
    {
        // An empty list yields a null clip.
        if (variants.Count == 0)
        {
            return null;
        }

        return variants[Random.Range(0, variants.Count)];
    }
}
