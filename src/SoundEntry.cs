/*
 * A serializable record pairing a SoundManager.GameSound with clip and source lists and an
 * instanceLimit that defaults to 2.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SoundEntry
{
    public SoundManager.GameSound gameSound;
    public List<AudioClip> sounds;
    public List<AudioSource> currentSources;
    public int instanceLimit = 2;
}
