// Stand-in for Unity's UnityEngine.ContactPoint: where two colliders touch, seen from one of them.
namespace UnityEngine
{
    public struct ContactPoint
    {
        internal Vector3 m_Point;
        internal Collider m_ThisCollider;

        /// <summary>The contact point in world space.</summary>
        public Vector3 point => m_Point;

        /// <summary>The collider of the object that receives this contact.</summary>
        public Collider thisCollider => m_ThisCollider;
    }
}
