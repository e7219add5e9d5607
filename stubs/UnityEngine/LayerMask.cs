// Stand-in for Unity's LayerMask: the project's layer names and numbers.

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] names = BuildNames();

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

        /// <summary>
        /// Uses this fixed table, not project settings; unknown names give -1 as in Unity.
        /// </summary>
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
    }
}
