/*
 * Serializable pairing of one stat with an integer value.
 */
using UnityEngine;
using System;

[Serializable]
public class BaseStat {
    public Stat stat;
    public int value;
}
