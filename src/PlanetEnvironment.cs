/// <summary>
/// Surroundings a planet offers and an anomaly needs. SPACE marks anomalies found in open space,
/// which are not placed on planets.
/// </summary>
public enum PlanetEnvironment
{
    SPACE = 0,
    /// <summary>
    /// Rocky worlds with a solid surface a lander can set down on.
    /// </summary>
    TERRESTRIAL = 1,
}
