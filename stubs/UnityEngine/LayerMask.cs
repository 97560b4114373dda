// Stand-in for Unity's UnityEngine.LayerMask: a bit mask of the 32 layers, with the layer names
// (which Unity keeps in the project settings) in a table that the host fills.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>Serialized as its field only.</summary>
    [Serializable, JsonObject(MemberSerialization.Fields)]
    public struct LayerMask
    {
        static readonly string[] s_Names = new string[32];

        static LayerMask()
        {
            s_Names[0] = "Default";
            s_Names[1] = "TransparentFX";
            s_Names[2] = "Ignore Raycast";
            s_Names[4] = "Water";
            s_Names[5] = "UI";
        }

        int m_Mask;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        /// <summary>host API: names a layer (0..31), as the project's tag and layer settings do.</summary>
        public static void SetLayerName(int layer, string name) => s_Names[layer] = name;

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? s_Names[layer] ?? "" : "";

        /// <summary>The layer with that name, or -1.</summary>
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_Names, layerName);

        /// <summary>The mask of the named layers; unknown names are skipped.</summary>
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
