// Stand-in for Unity's UnityEngine.ForceMode: how Rigidbody.AddForce/AddTorque read their vector.
namespace UnityEngine
{
    public enum ForceMode
    {
        /// <summary>A force (mass x acceleration), applied over the next fixed step.</summary>
        Force = 0,
        /// <summary>An instant impulse (mass x velocity change).</summary>
        Impulse = 1,
        /// <summary>An instant velocity change, whatever the mass.</summary>
        VelocityChange = 2,
        /// <summary>An acceleration, applied over the next fixed step, whatever the mass.</summary>
        Acceleration = 5,
    }
}
