// Stand-in for Unity's UnityEngine.RaycastHit: a collider that a ray met, and where.
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal float m_Distance;

        public Collider collider => m_Collider;

        /// <summary>Where the ray entered the collider, in world space.</summary>
        public Vector3 point => m_Point;
    }
}
