// Stand-in for Unity's UnityEngine.Vector4: four floats (shader parameters).
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>Serialized as its fields x, y, z, w only.</summary>
    [Serializable, JsonObject(MemberSerialization.Fields)]
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static implicit operator Vector4(Vector3 v) => new Vector4(v.x, v.y, v.z, 0f);
    }
}
