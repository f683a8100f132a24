// Stand-in for UnityEngine.LayerMask (engine not available here): layer names come from ProjectSettings/Layers.txt.
using System;
using System.IO;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private int mask;

        public static implicit operator int(LayerMask m)
        {
            return m.mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask m;
            m.mask = intVal;
            return m;
        }

        public static int NameToLayer(string layerName)
        {
            string[] names = Names;
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i].Length > 0 && names[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int result = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1)
                {
                    result |= 1 << layer;
                }
            }
            return result;
        }

        private static string[] layerNames;

        // The 32 layer names of the project (line number = layer number, blank = unused).
        private static string[] Names
        {
            get
            {
                if (layerNames == null)
                {
                    string[] names = new string[32];
                    string path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "Layers.txt");
                    string[] lines = File.Exists(path) ? File.ReadAllLines(path) : new string[0];
                    for (int i = 0; i < 32; i++)
                    {
                        names[i] = i < lines.Length ? lines[i].Trim() : "";
                    }
                    layerNames = names;
                }
                return layerNames;
            }
        }
    }
}
