/*
 * Defines TerrestrialPlanet as a subclass with no members of its own, so all its behaviour comes
 * from DiamondSquarePlanet.
 */
using UnityEngine;

public class TerrestrialPlanet : DiamondSquarePlanet
{

}
