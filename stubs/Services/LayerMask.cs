// Stand-in for Unity's LayerMask: a bit mask of layers that converts to and from int (so ~ | & ^
// and |= &= ^= work through int), and the layer table shipped next to the program (Layers.json,
// a flat JSON object of layer name -> number, Unity's built-in layers included).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public struct LayerMask
    {
        private int mask;

        public int value { get { return mask; } }

        public static implicit operator int(LayerMask mask) { return mask.mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.mask = intVal; return m; }

        private static Dictionary<string, int> table;

        // The layer's number, or -1 when no layer has that name.
        public static int NameToLayer(string layerName)
        {
            if (table == null)
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Layers.json");
                table = File.Exists(file)
                    ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(file))
                    : new Dictionary<string, int>();
            }
            int layer;
            return layerName != null && table.TryGetValue(layerName, out layer) ? layer : -1;
        }
    }
}
