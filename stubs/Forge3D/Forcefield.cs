// Stand-in for Forge3D's force-field shield component: keeps the last hit, draws nothing.
using UnityEngine;

namespace Forge3D
{
    public class Forcefield : MonoBehaviour
    {
        /// <summary>host API: the last hit point and the number of hits.</summary>
        public Vector3 lastHitPoint;
        public int hitCount;

        public void OnHit(Vector3 hitPoint, float hitAlpha, float hitScale)
        {
            lastHitPoint = hitPoint;
            hitCount++;
        }
    }
}
