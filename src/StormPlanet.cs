/*
 * Gives a storm planet a seeded look by copying its material and setting the spec and lightning
 * colours, using one draw each from a System.Random seeded with the planet's seed.
 */
using UnityEngine;
using System;

public class StormPlanet : Planet
{
    public Gradient specColor;
    public Gradient lightningColor;

    public Gradient lowTint;
    public Gradient hightTint;

    private Material localPlanetMaterial;

    public override void GenerateFromSeed(int seed)
    {
        Renderer planetRenderer = visual.GetComponent<Renderer>();

        localPlanetMaterial = new Material(planetRenderer.sharedMaterial);
        System.Random random = new System.Random(seed);

        var spec = specColor.Evaluate((float)random.NextDouble());
        localPlanetMaterial.SetColor("_SpecColor", spec);

        var lightning = lightningColor.Evaluate((float)random.NextDouble());
        localPlanetMaterial.SetColor("_LightningColor", lightning);

        // Swapping in the copy leaves the original shared material unchanged.
        planetRenderer.sharedMaterial = localPlanetMaterial;
    }
}
