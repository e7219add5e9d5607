// Stand-in for Unity's LayerMask: the project's layer names and numbers, and masks built from them.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] names = BuildNames();
        private int mask;

        private static string[] BuildNames()
        {
            string[] n = new string[32];
            n[0] = "Default";
            n[1] = "TransparentFX";
            n[2] = "Ignore Raycast";
            n[4] = "Water";
            n[5] = "UI";
            n[13] = "BlockP0";
            n[14] = "BlockP0Transition";
            n[15] = "BlockP1";
            n[16] = "BlockP1Transition";
            return n;
        }

        public int value { get => mask; set => mask = value; }

        public static implicit operator int(LayerMask m) => m.mask;

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask m;
            m.mask = intVal;
            return m;
        }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i] != null && names[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] ?? "" : "";

        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                {
                    m |= 1 << layer;
                }
            }
            return m;
        }
    }
}
