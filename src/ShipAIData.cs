/*
 * Serializable holder for a ship AI's wandering flag.
 */
using System;
using UnityEngine;

[Serializable]
public class ShipAIData
{
    public bool isWandering;
}
