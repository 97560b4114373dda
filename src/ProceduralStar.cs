/*
 * Carries the per-star ring settings that NewSectorGenerator reads, and produces star data or a
 * live star with a random light elevation.
 */
using UnityEngine;

public class ProceduralStar : ProceduralPersistent
{
    public float orbitProbability = 0.5f;
    /// <summary>
    /// Width of one ring; ring i starts at (i + 1) times this value from the star.
    /// </summary>
    public float orbitSpacing = 100f;

    /// <summary>
    /// Distances beyond which ChooseOrbital switches to the middle pool, and beyond startOuterOrbit
    /// to the outer pool.
    /// </summary>
    public float startMiddleOrbit = 300f;

    public float startOuterOrbit = 600f;

    public float minLightElevation;
    public float maxLightElevation;

    private Star _star;

    private Star Star
    {
        get
        {
            if (_star == null)
            {
                _star = GetComponent<Star>();
            }

            return _star;
        }
    }

    public override PersistentData GeneratePersistent(System.Random random)
    {
        // The elevation is drawn between minLightElevation and maxLightElevation.
        float height = UniverseGenerator.Range(minLightElevation, maxLightElevation, random);
        StarData data = Star.GetSaveData() as StarData;
        data.planetLightElevation = height;
        return data;
    }

    public override void RandomizePersistent(System.Random random)
    {
        float height = UniverseGenerator.Range(minLightElevation, maxLightElevation, random);
        Star.planetLight.transform.localPosition = new Vector3(0f, height, 0f);
    }

}
