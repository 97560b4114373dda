using UnityEngine;
using Sirenix.OdinInspector;

public class NonProceduralPlanet : Planet
{
    /// <summary>
    /// The look is authored by hand, so the seed is ignored.
    /// </summary>
    public override void GenerateFromSeed(int seed)
    {
        // Don't need to do anything.
    }   
}
