using UnityEngine;

/// <summary>
/// A comet on an elliptical orbit with the sector's star at one focus (the sector centre when there is
/// no star). majorAxis is the orbit's full length, minorAxisRatio the minor axis over the major one,
/// theta the direction of the major axis in radians. Its place on the orbit follows game time, and
/// it faces away from the star so its tail points outward.
/// </summary>
public class Comet : PersistentObject
{
    public Color mapTint = Color.white;
    public float majorAxis = 1500f;
    public float minorAxisRatio = 0.25f;
    public float theta;
    /// <summary>
    /// Game seconds for one orbit.
    /// </summary>
    public float orbitPeriod = 3000f;

    [System.NonSerialized]
    private Star _star;

    protected override void Update()
    {
        base.Update();

        Vector3 focus = Vector3.zero;
        if (_star == null)
        {
            _star = FindStar();
        }
        if (_star != null)
        {
            focus = _star.Position;
            focus.y = 0f;
        }

        Vector3 position = OrbitPosition(GameManager.GameTime) + focus;
        position.y = transform.position.y;
        transform.position = position;

        Vector3 away = position - focus;
        away.y = 0f;
        if (away.sqrMagnitude > 0f)
        {
            transform.rotation = Quaternion.LookRotation(away);
        }
    }

    /// <summary>
    /// Position relative to the focus at a game time. The eccentric anomaly is taken one step from the
    /// mean anomaly (E = M + e sin M), so the comet moves faster near the star.
    /// </summary>
    private Vector3 OrbitPosition(float gameTime)
    {
        float a = majorAxis / 2f;
        float b = a * minorAxisRatio;
        float e = a > 0f ? Mathf.Sqrt(Mathf.Abs(a * a - b * b)) / a : 0f;

        float meanAnomaly = orbitPeriod > 0f ? 2f * Mathf.PI * gameTime / orbitPeriod : 0f;
        float eccentricAnomaly = meanAnomaly + e * Mathf.Sin(meanAnomaly);

        float x = a * (Mathf.Cos(eccentricAnomaly) - e);
        float z = b * Mathf.Sin(eccentricAnomaly);

        float cos = Mathf.Cos(theta);
        float sin = Mathf.Sin(theta);
        return new Vector3(x * cos - z * sin, 0f, x * sin + z * cos);
    }

    private Star FindStar()
    {
        if (transform.parent == null)
        {
            return null;
        }

        foreach (Transform sibling in transform.parent)
        {
            Star star = sibling.GetComponent<Star>();
            if (star != null)
            {
                return star;
            }
        }
        return null;
    }

    public override PersistentData GetSaveData()
    {
        CometData data = new CometData();
        PopulateDefaultSave(data);
        data.majorAxis = majorAxis;
        data.minorAxisRatio = minorAxisRatio;
        data.theta = theta;
        return data;
    }

    public override void LoadFromData(PersistentData data)
    {
        base.LoadFromData(data);

        CometData cometData = (CometData)data;
        majorAxis = cometData.majorAxis;
        minorAxisRatio = cometData.minorAxisRatio;
        theta = cometData.theta;
    }
}
