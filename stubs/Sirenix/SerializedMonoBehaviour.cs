// Stand-in for Odin Serializer's Sirenix.OdinInspector.SerializedMonoBehaviour: a plain MonoBehaviour base (fields are set by the scene builders).
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public abstract class SerializedMonoBehaviour : MonoBehaviour
    {
    }
}
