/*
 * An inspector button that fills shuffledStrings with a new list holding somestrings in the same
 * order.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using Array = System.Array;

public class ShuffleTest : MonoBehaviour
{
    public List<string> somestrings;

    public List<string> shuffledStrings;

    [Button]
    public void Shuffle()
    {
        shuffledStrings = new List<string>(somestrings);
    }
}
