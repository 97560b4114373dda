// Stand-in for Unity's UnityEngine.Collision: what OnCollisionEnter/Stay/Exit receive about the other object.
namespace UnityEngine
{
    public class Collision
    {
        readonly Collider m_Collider;
        readonly Vector3 m_Impulse;
        readonly ContactPoint[] m_Contacts;

        internal Collision(Collider other, Vector3 impulse, ContactPoint[] contacts)
        {
            m_Collider = other;
            m_Impulse = impulse;
            m_Contacts = contacts;
        }

        /// <summary>The other object: its Rigidbody's object if it has one, else its collider's.</summary>
        public GameObject gameObject
        {
            get
            {
                Rigidbody body = m_Collider.attachedRigidbody;
                return body != null ? body.gameObject : m_Collider.gameObject;
            }
        }

        /// <summary>The impulse (N s) applied to the receiving body in this step to resolve the contact.</summary>
        public Vector3 impulse => m_Impulse;

        public ContactPoint[] contacts => m_Contacts;
    }
}
