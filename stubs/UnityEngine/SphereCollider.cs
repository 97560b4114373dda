// Stand-in for Unity's UnityEngine.SphereCollider: a sphere collider (host API: the host gives objects their colliders).
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        Vector3 m_Center;
        float m_Radius = 0.5f;

        /// <summary>The centre in the object's local space.</summary>
        public Vector3 center
        {
            get => m_Center;
            set => m_Center = value;
        }

        /// <summary>The radius in the object's local space (scaled by the largest axis of its scale).</summary>
        public float radius
        {
            get => m_Radius;
            set => m_Radius = value;
        }

        internal override Vector3 LocalCenter => m_Center;

        internal override float ScaledRadius(Vector3 scale) =>
            m_Radius * System.Math.Max(System.Math.Abs(scale.x), System.Math.Max(System.Math.Abs(scale.y), System.Math.Abs(scale.z)));
    }
}
