// Stand-in for Unity's UnityEngine.BoxCollider: a box collider, seen by the stand-in physics as the
// sphere through its corners (host API: the host gives objects their colliders).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        Vector3 m_Center;
        Vector3 m_Size = Vector3.one;

        /// <summary>The centre in the object's local space.</summary>
        public Vector3 center
        {
            get => m_Center;
            set => m_Center = value;
        }

        /// <summary>The edge lengths in the object's local space.</summary>
        public Vector3 size
        {
            get => m_Size;
            set => m_Size = value;
        }

        internal override Vector3 LocalCenter => m_Center;

        internal override float ScaledRadius(Vector3 scale) => Vector3.Scale(m_Size * 0.5f, scale).magnitude;
    }
}
