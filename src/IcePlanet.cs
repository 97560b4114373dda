/*
 * A DiamondSquarePlanet with no changes, generated the same way.
 */
using UnityEngine;

public class IcePlanet : DiamondSquarePlanet 
{
}
