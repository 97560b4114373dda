// Stand-in for Unity's UnityEngine.Collider: the base of the colliders. The stand-in physics treats
// every collider as the sphere round its bounds (see Physics).
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        bool m_Enabled = true;
        bool m_IsTrigger;

        /// <summary>A disabled collider touches nothing and is not found by queries.</summary>
        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        /// <summary>A trigger reports OnTriggerEnter/Stay/Exit and pushes nothing.</summary>
        public bool isTrigger
        {
            get => m_IsTrigger;
            set => m_IsTrigger = value;
        }

        /// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>The centre of the collider in the object's local space.</summary>
        internal abstract Vector3 LocalCenter { get; }

        /// <summary>The radius of the sphere round the collider under the given scale.</summary>
        internal abstract float ScaledRadius(Vector3 scale);

        /// <summary>The world-space sphere round this collider.</summary>
        internal void GetWorldSphere(out Vector3 center, out float radius)
        {
            center = transform.TransformPoint(LocalCenter);
            radius = ScaledRadius(transform.lossyScale);
        }
    }
}
