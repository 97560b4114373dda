/*
 * Builds a weighted chooser of music states from inspector list entries, assigning each entry's
 * frequency to its state through the selector's indexer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MusicFreq
{
    public MusicState state;
    public int frequency = 1;
}

public class MusicSelector : WeightedSelector<MusicState>
{
    public static MusicSelector InitFromList(List<MusicFreq> list)
    {
        var selector = new MusicSelector();
        foreach (MusicFreq music in list)
        {
            selector[music.state] = music.frequency;
        }
        return selector;
    }
}
