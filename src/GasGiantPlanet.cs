/*
 * Gives a gas giant a seeded look by copying its material, offsetting the low and high textures,
 * and picking tints from the two gradients. Each frame, it also turns the ring texture to face the
 * planet's light.
 */
using UnityEngine;
using System;

public class GasGiantPlanet : Planet
{
    public Gradient upperAtmosphere;
    public Gradient lowerAtmosphere;

    public Renderer ring;

    private Material localPlanetMaterial;

    public override void GenerateFromSeed(int seed)
    {
        Renderer planetRenderer = visual.GetComponent<Renderer>();

        localPlanetMaterial = new Material(planetRenderer.sharedMaterial);

        // The draw order is low offset, high offset, high tint, low tint; reordering it changes
        // the results for existing seeds.
        System.Random random = new System.Random(seed);

        Vector2 lowTextureOffset = new Vector2((float)random.NextDouble(), 0);
        Vector2 highTextureOffset = new Vector2((float)random.NextDouble(), 0);
        
        localPlanetMaterial.SetTextureOffset("_LowTexture", lowTextureOffset);
        localPlanetMaterial.SetTextureOffset("_HighTexture", highTextureOffset);

        var highTint = upperAtmosphere.Evaluate((float)random.NextDouble());
        localPlanetMaterial.SetColor("_HighTint", highTint);

        var lowTint = lowerAtmosphere.Evaluate((float)random.NextDouble());
        localPlanetMaterial.SetColor("_LowTint", lowTint);

        planetRenderer.sharedMaterial = localPlanetMaterial;
    }

    protected override void Update()
    {
        base.Update();
        if(ring != null && planetLight != null)
        {
            // The angle to the light in the XZ plane, divided by 2π, gives a fraction of a turn: a
            // light straight along +z gives (π/2) / 2π = 0.25.
            float x = Mathf.Atan2(
                planetLight.Position.z - Position.z, 
                planetLight.Position.x - Position.x) / (Mathf.PI * 2);
            
            ring.material.SetTextureOffset("_MainTex", 
                new Vector2(x, 0f));
        }
    }
}
