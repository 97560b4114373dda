/*
 * Gives a planet a random look at start. A seeded diamond-square heightfield is averaged into a
 * 256×256 texture colored by elevationKey, with height kept in alpha; this work is spread over
 * several frames. A copy of the planet material then gets the texture, a sea level between the
 * lowest and highest heights, optional random tints and random horizontal texture offsets. Every
 * draw comes from one System.Random, so a seed fixes the result. Update passes the atmosphere
 * shader a sun position on the object's vertical axis each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlanetVisualDiamondSquare : MonoBehaviour
{
	public Transform visual;

	public Renderer atmosphereRenderer;
	
	public Texture2D thermalMap;
	
	public Gradient elevationKey;

	public Renderer thermalDebug;

	public float minSeaLevel = 0;
	public float maxSeaLevel = 1;
	
	public bool randomBaseTint;

	public Gradient baseTintRange;
	
	public bool randomLowTint;

	public Gradient lowTintRange;
	
	public bool randomMidTint;

	public Gradient midTintRange;
	
	public bool randomHighTint;

	public Gradient highTintRange;

	private Material localPlanetMaterial;

	// Use this for initialization
	void Start ()
	{
		int seed = UnityEngine.Random.Range(0, int.MaxValue);
		StartCoroutine(CoroutineGeneration(seed));
	}
	
	// Update is called once per frame
	void Update ()
	{
		int sunPosId = Shader.PropertyToID("_SunPos");
		Vector3 sunPosition = new Vector3(0, transform.position.y, 0);
		atmosphereRenderer.material.SetVector(sunPosId, sunPosition);
	}


	private IEnumerator CoroutineGeneration(int seed)
	{
		var planetRenderer = visual.GetComponent<Renderer>();

		// Working on a copy leaves the shared material asset and other renderers using it
		// unchanged.
		localPlanetMaterial = new Material(planetRenderer.sharedMaterial);

		int gridScale = 8;
		System.Random random = new System.Random(seed);
		// The loops below read grid indices 0 to 256, so the grid must be at least 257 × 257 for
		// gridScale 8.
		float[,] grid = DiamondSquare.Create(gridScale, random, 0.5f);
		yield return new WaitForEndOfFrame();
		
		int dim = (int)Mathf.Pow(2, gridScale);
		
		thermalMap = new Texture2D(dim, dim);
		
		float lowPoint = 1;
		float highPoint = 0;
		
		for (int y = 1; y <= dim; y++)
		{
			// Yielding every 8th row spreads the 256 rows over 32 frames.
			if (y % 8 == 0)
			{
				yield return new WaitForEndOfFrame();
			}

			for (int x = 1; x <= dim; x++)
			{
				// Each pixel averages the four grid corners of its cell, so 257 grid points per
				// side give 256 pixels.
				float average = (grid[x-1, y-1] + grid[x, y-1] + grid[x-1, y] + grid[x, y])/4;

				
				Color c = elevationKey.Evaluate(average);
				c.a = average;
				thermalMap.SetPixel(x-1,y-1, c);

				if (average > highPoint)
				{
					highPoint = average;
				}

				if (average < lowPoint)
				{
					lowPoint = average;
				}
			}

		}
		
		thermalMap.Apply();
		localPlanetMaterial.SetTexture("_TerrainMap", thermalMap);

		float coverage = UniverseGenerator.Range(minSeaLevel, maxSeaLevel, random);
		// For example, a low point of 0.2, a high point of 0.8 and coverage 0.5 put the sea level
		// at 0.5.
		float seaLevel = Mathf.Lerp(lowPoint, highPoint, coverage);

		localPlanetMaterial.SetFloat("_Oceans", seaLevel);

		// r is drawn whether or not base tint is used, so toggling randomBaseTint does not change
		// the values later draws return for a seed.
		float r = (float) random.NextDouble();
		if (randomBaseTint)
		{
			Color baseTint = baseTintRange.Evaluate(r);
			localPlanetMaterial.SetColor("_BaseTint", baseTint);
		}

		if (randomLowTint)
		{
			Color lowTint = lowTintRange.Evaluate((float) random.NextDouble());
			localPlanetMaterial.SetColor("_LowTint", lowTint);
		}

		if (randomMidTint)
		{
			Color midTint = midTintRange.Evaluate((float) random.NextDouble());
			localPlanetMaterial.SetColor("_MidTint", midTint);
		}

		if (randomHighTint)
		{
			Color highTint = highTintRange.Evaluate((float) random.NextDouble());
			localPlanetMaterial.SetColor("_HighTint", highTint);
		}

		// Each offset shifts only along x, by a value in [0, 1).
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

		// The renderer keeps its original material until generation finishes.
		planetRenderer.sharedMaterial = localPlanetMaterial;		
		if (thermalDebug != null)
		{
			thermalDebug.sharedMaterial.mainTexture = thermalMap;
		}

	}
}
