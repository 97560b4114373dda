/// <summary>
/// Surroundings a planet offers and an anomaly needs. SPACE marks anomalies found in open space,
/// which are not placed on planets.
/// </summary>
public enum PlanetEnvironment
{
    SPACE = 0,
}
