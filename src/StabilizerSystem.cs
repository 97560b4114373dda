/*
 * Tracks the ship's stabilizer modules with only the base module handling.
 */
using UnityEngine;
public class StabilizerSystem : ShipSystem<StabilizerModule>
{
}
