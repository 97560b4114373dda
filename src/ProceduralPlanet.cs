/*
 * Randomizes a planet in two ways. RandomizePersistent applies values live to the Planet
 * component, while GeneratePersistent writes them into PlanetData. Both draw a seed, then a size
 * clamped to 40..200, then a rotation period with a floor of 30, in that order.
 */
using UnityEngine;

public class ProceduralPlanet : ProceduralPersistent
{
    private const float MIN_SIZE = 40f;
    private const float MAX_SIZE = 200f;

    private Planet _planet;

    public float averageSize = 50f;
    public float sizeDistribution = 10f;

    public float averageRotation = 120f;
    public float rotationDistribution = 20f;

    private Planet Planet
    {
        get
        {
            if (_planet == null)
            {
                _planet = GetComponent<Planet>();
            }
            return _planet;
        }
    }

    /// <summary>
    /// Average size plus four spreads; the defaults give 50 + 40 = 90.
    /// </summary>
    public float OrbitWidth
    {
        get { return averageSize + sizeDistribution * 4f; }
    }

    public override void RandomizePersistent(System.Random random)
    {
        Planet.GenerateFromSeed(random.Next());

        float size = UniverseGenerator.NormalDistribution(averageSize, sizeDistribution, random);
        if (size < MIN_SIZE) size = MIN_SIZE;
        if (size > MAX_SIZE) size = MAX_SIZE;

        float rotation = UniverseGenerator.NormalDistribution(averageRotation, rotationDistribution, random);
        // The rotation period has a floor of 30 but no upper bound.
        if (rotation < 30f)
        {
            rotation = 30f;
        }
        
        Planet.rotationPeriod = rotation;
        Planet.visual.localScale = new Vector3(size, size, size);
    }

    public override PersistentData GeneratePersistent(System.Random random)
    {
        PlanetData data = Planet.GetSaveData() as PlanetData;

        // Stores a seed in the data instead of generating the planet's appearance now.
        data.seed = random.Next();
        data.scale = UniverseGenerator.NormalDistribution(averageSize, sizeDistribution, random);
        if (data.scale < MIN_SIZE) data.scale = MIN_SIZE;
        if (data.scale > MAX_SIZE) data.scale = MAX_SIZE;

        data.rotationPeriod = UniverseGenerator.NormalDistribution(averageRotation, rotationDistribution, random);
        if (data.rotationPeriod < 30f)
        {
            data.rotationPeriod = 30f;
        }

        return data;
    }
}
