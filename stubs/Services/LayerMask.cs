// Stand-in for Unity's LayerMask: a bit mask of layers that converts to and from int (so ~ | & ^
// and |= &= ^= work through int), and the layer table shipped next to the program (Layers.json,
// a flat JSON object of layer name -> number).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public struct LayerMask
    {
        [SerializeField] private int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        private static Dictionary<string, int> table;

        private static Dictionary<string, int> Table
        {
            get
            {
                if (table == null)
                {
                    // Unity's built-in layers, then the game's table.
                    var t = new Dictionary<string, int>
                    {
                        { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
                    };
                    string file = Path.Combine(AppContext.BaseDirectory, "Layers.json");
                    if (File.Exists(file))
                    {
                        var loaded = JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(file));
                        if (loaded != null)
                            foreach (var kv in loaded) t[kv.Key] = kv.Value;
                    }
                    table = t;
                }
                return table;
            }
        }

        // The layer's number, or -1 when no layer has that name.
        public static int NameToLayer(string layerName)
        {
            int layer;
            return layerName != null && Table.TryGetValue(layerName, out layer) ? layer : -1;
        }

        // The layer's name, or "" when the layer has none.
        public static string LayerToName(int layer)
        {
            foreach (var kv in Table)
                if (kv.Value == layer) return kv.Key;
            return "";
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException("layerNames");
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
