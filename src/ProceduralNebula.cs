/*
 * Produces nebula save data placed at an angle and distance from a core persistent, with maxRange
 * drawn around averageRange using rangeDistribution.
 */
using UnityEngine;

public class ProceduralNebula : ProceduralOrbital
{
    public float averageRange = 1000f;
    public float rangeDistribution = 200f;

    private Nebula _nebula;

    private Nebula Nebula
    {
        get
        {
            if (_nebula == null)
            {
                _nebula = GetComponent<Nebula>();
            }

            return _nebula;
        }
    }

    /// <summary>
    /// Reports zero width, so the nebula reserves no orbit band.
    /// </summary>
    public override float OrbitWidth
    {
        get { return 0f; }
    }

    public override PersistentData GenerateOrbit(PersistentData core, float angle, float distance, int depth, System.Random random)
    {
        NebulaData data = Nebula.GetSaveData() as NebulaData;
        data.x = core.x + Mathf.Cos(angle) * distance;
        data.z = core.z + Mathf.Sin(angle) * distance;
        // maxRange is not clamped, unlike planet size.
        data.maxRange = UniverseGenerator.NormalDistribution(averageRange, rangeDistribution, random);

        return data;
    }
}
