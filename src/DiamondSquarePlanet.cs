/*
 * Builds a seeded terrain look for a planet: a diamond-square height grid is smoothed into a
 * 512-pixel texture whose colour comes from elevationKey and whose alpha holds elevation. A copied
 * material then gets that texture, a sea level between the lowest and highest elevations, optional
 * tints and texture offsets. GenerateFromSeed picks the path: in play mode it queues
 * DeferredGeneration, which spreads the grid pass over many steps, and otherwise
 * ImmediateGeneration runs the same steps at once. Both paths draw from one System.Random in the
 * same order, so for a given seed they stay in step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using System;

public class DiamondSquarePlanet : Planet
{
    public Texture2D thermalMap;
    public Gradient elevationKey;
    public Renderer thermalDebug;
    /// <summary>
    /// Lower and upper bounds of the sea coverage fraction; the chosen fraction places seaLevel
    /// between lowElevation and highElevation.
    /// </summary>
    public float minSeaLevel;
    public float maxSeaLevel = 1f;
    [ReadOnly]
    public float seaLevel;
    [ReadOnly]
    public float lowElevation;
    [ReadOnly]
    public float highElevation;

    /// <summary>
    /// When set, one draw from baseTintRange replaces the material's _BaseTint; the low, mid and
    /// high flags below follow the same pattern.
    /// </summary>
    public bool randomBaseTint;
    public Gradient baseTintRange;

    public bool randomLowTint;
    public Gradient lowTintRange;

    public bool randomMidTint;
    public Gradient midTintRange;

    public bool randomHighTint;
    public Gradient highTintRange;

    /// <summary>
    /// Per-planet copy of the renderer's shared material, so tints and textures set here leave
    /// other planets using the original unchanged.
    /// </summary>
    private Material localPlanetMaterial;

    public override void GenerateFromSeed(int seed)
    {
        // Stored before queuing because DeferredGeneration reads the field, not this parameter.
        this.seed = seed;

        // Outside play mode, such as in the editor, generation runs synchronously instead.
        if(Application.isPlaying)
        {
            // Defer generation
            // These deferred operations help keep framerate up
            //  with system gen.
            GameTaskManager.AddTask(DeferredGeneration, 0, 1.5f);
        }

        else
        {
            ImmediateGeneration(seed);
        }
    }

    private void ImmediateGeneration(int seed)
    {
        Renderer planetRenderer = visual.GetComponent<Renderer>();

        // new Material copies the shared material, so the property changes below touch only this
        // planet.
        localPlanetMaterial = new Material(planetRenderer.sharedMaterial);

        // Using height 9 produces a 512x512 grid
        int gridScale = 9;

        System.Random random = new System.Random(seed);
        // The loops below read indices up to dim, so the returned grid must have at least dim + 1
        // entries on each side.
        float[,] grid = DiamondSquare.Create(gridScale, random, 0.5f);
        
        // 2^9 = 512, used as both the width and the height of the texture.
        int dim = (int)Mathf.Pow(2, gridScale);
        thermalMap = new Texture2D(dim, dim);
        // Start at opposite ends of the 0 to 1 range so the first average inside that range
        // replaces both.
        float lowPoint = 1f;
        float highPoint = 0f;
        
        // Loops run from 1 to dim so that each pixel (x-1, y-1) averages the grid corners x-1..x
        // and y-1..y; for example, pixel (0,0) averages grid[0,0], grid[1,0], grid[0,1] and
        // grid[1,1].
        for(int y = 1; y <= dim; y++)
        {
            for(int x = 1; x <= dim; x++)
            {
                // Average the surrounding points
                float avg = grid[x - 1, y - 1] + grid[x, y - 1] 
                    + grid[x - 1, y] + grid[x, y];
                avg /= 4;

                Color col = elevationKey.Evaluate(avg);
                // Storing the average in alpha means the texture carries raw height as well as the
                // key colour.
                col.a = avg;
                thermalMap.SetPixel(x - 1, y - 1, col);
                if(avg > highPoint)
                    highPoint = avg;

                if(avg < lowPoint)
                    lowPoint = avg;
            }
        }

        // SetPixel only changes the CPU copy; Apply uploads all pixels before the texture is
        // assigned to the material.
        thermalMap.Apply();

        localPlanetMaterial.SetTexture("_TerrainMap", thermalMap); 

        lowElevation = lowPoint;
        highElevation = highPoint;
        float seaCoverage = UniverseGenerator.Range(minSeaLevel, maxSeaLevel, random);
        // Mathf.Lerp clamps the fraction to 0..1; for example, low 0.2, high 0.8 and coverage 0.25
        // give a sea level of 0.35.
        seaLevel = Mathf.Lerp(lowPoint, highPoint, seaCoverage);
        
        localPlanetMaterial.SetFloat("_Oceans", seaLevel);

        // The low, mid and high draws below happen only when their flags are set, so changing one
        // of those flags shifts every texture offset drawn after it for the same seed.
        float s = (float)random.NextDouble();
        if(randomBaseTint)
        {
            var c = baseTintRange.Evaluate(s);
            localPlanetMaterial.SetColor("_BaseTint", c);           
        }

        if(randomLowTint)
        {
            var lc = lowTintRange.Evaluate((float)random.NextDouble());
            localPlanetMaterial.SetColor("_LowTint", lc);
        }

        if(randomMidTint)
        {
            var mc = midTintRange.Evaluate((float)random.NextDouble());
            localPlanetMaterial.SetColor("_MidTint", mc);
        }

        if(randomHighTint)
        {
            var hc = highTintRange.Evaluate((float)random.NextDouble());
            localPlanetMaterial.SetColor("_HighTint", hc);
        }

        // Each offset moves its texture horizontally by a fraction in [0, 1), so a given seed
        // reproduces the same layout.
        Vector2 baseOffset = new Vector2((float)random.NextDouble(), 0);
        localPlanetMaterial.SetTextureOffset("_Base", baseOffset);

        Vector2 lowOffset = new Vector2((float)random.NextDouble(), 0);
        localPlanetMaterial.SetTextureOffset("_LowTexture", lowOffset);

        Vector2 midOffset = new Vector2((float)random.NextDouble(), 0);
        localPlanetMaterial.SetTextureOffset("_MidTexture", midOffset);

        Vector2 highOffset = new Vector2((float)random.NextDouble(), 0);
        localPlanetMaterial.SetTextureOffset("_HighTexture", highOffset);

        Vector2 cloud1Offset = new Vector2((float)random.NextDouble(), 0);
        localPlanetMaterial.SetTextureOffset("_Cloud1", cloud1Offset);

        Vector2 cloud2Offset = new Vector2((float)random.NextDouble(), 0);
        localPlanetMaterial.SetTextureOffset("_Cloud2", cloud2Offset);

        // Assigned only after every property has been set on the copy.
        planetRenderer.sharedMaterial = localPlanetMaterial;

        if(thermalDebug != null)
        {
            // Writes to the debug renderer's shared material, so every renderer sharing that
            // material shows this planet's map.
            thermalDebug.sharedMaterial.mainTexture = thermalMap;
        }
    }

    /// <summary>
    /// Iterator queued from GenerateFromSeed that mirrors ImmediateGeneration but yields after
    /// building the grid and after each of the 512 rows, splitting the pixel pass across many
    /// resumptions.
    /// </summary>
    IEnumerable DeferredGeneration()
    {
        Renderer planetRenderer = visual.GetComponent<Renderer>();
        localPlanetMaterial = new Material(planetRenderer.sharedMaterial);

        int gridScale = 9;
        // Seeds from the stored field, which GenerateFromSeed set before queuing.
        System.Random random = new System.Random(seed);
        float[,] grid = DiamondSquare.Create(gridScale, random, 0.5f);
        yield return true;
        
        int dim = (int)Mathf.Pow(2, gridScale);
        thermalMap = new Texture2D(dim, dim);
        float lowPoint = 1f;
        float highPoint = 0f;
        
        for(int y = 1; y <= dim; y++)
        {
            for(int x = 1; x <= dim; x++)
            {
                // Average the surrounding points
                float avg = grid[x - 1, y - 1] + grid[x, y - 1] 
                    + grid[x - 1, y] + grid[x, y];
                avg /= 4;

                Color col = elevationKey.Evaluate(avg);
                col.a = avg;
                thermalMap.SetPixel(x - 1, y - 1, col);
                if(avg > highPoint)
                    highPoint = avg;

                if(avg < lowPoint)
                    lowPoint = avg;
            }
            // Each resumption fills one 512-pixel row.
            yield return true;
        }

        // Runs only once all rows are done, so the texture is uploaded a single time.
        thermalMap.Apply();

        localPlanetMaterial.SetTexture("_TerrainMap", thermalMap); 

        lowElevation = lowPoint;
        highElevation = highPoint;
        float seaCoverage = UniverseGenerator.Range(minSeaLevel, maxSeaLevel, random);
        seaLevel = Mathf.Lerp(lowPoint, highPoint, seaCoverage);
        
        localPlanetMaterial.SetFloat("_Oceans", seaLevel);

        // Drawn even when randomBaseTint is false, as in ImmediateGeneration, so later draws match.
        float s = (float)random.NextDouble();
        if(randomBaseTint)
        {
            var c = baseTintRange.Evaluate(s);
            localPlanetMaterial.SetColor("_BaseTint", c);           
        }

        if(randomLowTint)
        {
            var lc = lowTintRange.Evaluate((float)random.NextDouble());
            localPlanetMaterial.SetColor("_LowTint", lc);
        }

        if(randomMidTint)
        {
            var mc = midTintRange.Evaluate((float)random.NextDouble());
            localPlanetMaterial.SetColor("_MidTint", mc);
        }

        if(randomHighTint)
        {
            var hc = highTintRange.Evaluate((float)random.NextDouble());
            localPlanetMaterial.SetColor("_HighTint", hc);
        }

        Vector2 baseOffset = new Vector2((float)random.NextDouble(), 0);
        localPlanetMaterial.SetTextureOffset("_Base", baseOffset);

        Vector2 lowOffset = new Vector2((float)random.NextDouble(), 0);
        localPlanetMaterial.SetTextureOffset("_LowTexture", lowOffset);

        Vector2 midOffset = new Vector2((float)random.NextDouble(), 0);
        localPlanetMaterial.SetTextureOffset("_MidTexture", midOffset);

        Vector2 highOffset = new Vector2((float)random.NextDouble(), 0);
        localPlanetMaterial.SetTextureOffset("_HighTexture", highOffset);

        Vector2 cloud1Offset = new Vector2((float)random.NextDouble(), 0);
        localPlanetMaterial.SetTextureOffset("_Cloud1", cloud1Offset);

        Vector2 cloud2Offset = new Vector2((float)random.NextDouble(), 0);
        localPlanetMaterial.SetTextureOffset("_Cloud2", cloud2Offset);

        // Until this point the renderer keeps its previous material, so a partly built planet is
        // never shown.
        planetRenderer.sharedMaterial = localPlanetMaterial;

        if(thermalDebug != null)
        {
            thermalDebug.sharedMaterial.mainTexture = thermalMap;
        }
        // Ends the sequence after the last step.
        yield return null;
    }	
}
