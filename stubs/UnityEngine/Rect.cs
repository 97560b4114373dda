// Stand-in for Unity's UnityEngine.Rect: a 2D rectangle (position and size).
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>Serialized as its fields only.</summary>
    [Serializable, JsonObject(MemberSerialization.Fields)]
    public struct Rect
    {
        float m_XMin;
        float m_YMin;
        float m_Width;
        float m_Height;

        public Rect(float x, float y, float width, float height)
        {
            m_XMin = x;
            m_YMin = y;
            m_Width = width;
            m_Height = height;
        }

        public float x { get => m_XMin; set => m_XMin = value; }
        public float y { get => m_YMin; set => m_YMin = value; }
        public float width { get => m_Width; set => m_Width = value; }
        public float height { get => m_Height; set => m_Height = value; }
    }
}
