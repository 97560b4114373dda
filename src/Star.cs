using UnityEngine;

/// <summary>
/// A sector's star. It lights the planets around it (IPlanetLight: planets fade with their distance
/// within lightRange) and is seen from far (a high baseVisibility).
/// </summary>
public class Star : PersistentObject, IPlanetLight
{
    public Color mapTint = Color.white;
    /// <summary>
    /// The light that shines on the planets; its height is saved.
    /// </summary>
    public Light planetLight;
    public float lightRange = 2000f;
    public string displayName;

    public float LightRange => lightRange;

    /// <summary>
    /// Text of the star's map tip: its display name, else its object name.
    /// </summary>
    public string MapTip => string.IsNullOrEmpty(displayName) ? name : displayName;

    public override PersistentData GetSaveData()
    {
        StarData data = new StarData();
        PopulateDefaultSave(data);
        data.baseVisibility = baseVisibility;
        if (planetLight != null)
        {
            data.planetLightElevation = planetLight.transform.localPosition.y;
        }
        return data;
    }

    public override void LoadFromData(PersistentData data)
    {
        base.LoadFromData(data);

        StarData starData = (StarData)data;
        baseVisibility = starData.baseVisibility;
        if (planetLight != null)
        {
            planetLight.transform.localPosition = new Vector3(0f, starData.planetLightElevation, 0f);
        }
    }
}
