/*
 * Spins a transform one full turn per period seconds around a fixed or random axis. Start floors
 * the period, normalizes the axis, optionally randomizes the starting orientation and disables any
 * EngineSystem on the object. Update rotates the rotated transform if set, else the Rigidbody,
 * else this transform, using scaled or unscaled time. Data converts the settings to and from
 * RotateData.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    public bool unscaledTime;
    public Transform rotated;
    public Vector3 axis = Vector3.up;
    public float period = 120.0f;
    public bool randomAxis;
    public bool startRandom;

    private Rigidbody _rigid;

    /// <summary>
    /// The setter expects a RotateData and stores the axis from its separate x, y and z fields.
    /// </summary>
    public object Data
    {
        get
        {
            return new RotateData
            {
                period = this.period,
                x = this.axis.x,
                y = this.axis.y,
                z = this.axis.z,
                randomAxis = this.randomAxis,
                startRandom = this.startRandom
            };
        }

        set
        {
            RotateData data = (RotateData)value;

            this.period = data.period;
            this.axis = new Vector3(data.x, data.y, data.z);
            this.randomAxis = data.randomAxis;
            this.startRandom = data.startRandom;
        }
    }

    void Start()
    {
        // The floor keeps 360 / period finite and positive.
        if (period < 0.01f)
        {
            period = 0.01f;
        }

        if (randomAxis)
        {
            axis = UnityEngine.Random.onUnitSphere;
        }

        // A zero axis falls back to up so normalization has a direction.
        if (axis.magnitude == 0.0f)
        {
            axis = Vector3.up;
        }

        if (axis.magnitude != 1.0f)
        {
            axis = axis.normalized;
        }

        if (startRandom)
        {
            if (rotated != null)
            {
                rotated.localRotation = UnityEngine.Random.rotation;
            }
            else
            {
                this.transform.localRotation = UnityEngine.Random.rotation;
            }
        }

        _rigid = GetComponent<Rigidbody>();

        var engine = GetComponent<EngineSystem>();
        if (engine != null) engine.enabled = false;
    }
    
    void Update ()
    {
        float degrees;

        if (unscaledTime)
        {
            // Example: period 120 gives 3 degrees per second, about 0.05 per frame at 60 fps.
            degrees = Time.unscaledDeltaTime * (360.0f / period);
        }
        else
        {
            degrees = Time.deltaTime * (360.0f / period);
        }

        if (rotated != null)
        {
            rotated.Rotate(axis.x * degrees, axis.y * degrees, axis.z * degrees);
        }
        else if (_rigid != null)
        {
            // Adds the axis-scaled degrees to the body's current Euler angles and writes the
            // rotation back through the Rigidbody.
            var euler = _rigid.rotation.eulerAngles;
            euler.x += axis.x * degrees;
            euler.y += axis.y * degrees;
            euler.z += axis.z * degrees;
            _rigid.rotation = Quaternion.Euler(euler);
        }
        else
        {
            this.transform.Rotate(axis.x * degrees, axis.y * degrees, axis.z * degrees);
        }
    }
}

[System.Serializable]
public class RotateData
{
    public float period;
    public float x;
    public float y;
    public float z;
    public bool startRandom;
    public bool randomAxis;
}
