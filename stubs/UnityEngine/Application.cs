// Stand-in for Unity's Application and Resources: scene loads through the Engine's registered scenes, assets registered by the host.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static void LoadLevel(int index) => Engine.RequestLoad(index);
        public static void LoadLevel(string name) => Engine.RequestLoad(name);
        public static int loadedLevel => Engine.loadedIndex;
        public static string loadedLevelName => Engine.loadedName;
        public static int targetFrameRate { get; set; } = -1;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool runInBackground { get; set; }

        public static string persistentDataPath
        {
            get
            {
                // A fixed folder under the system temp path, created on every read, unlike Unity's
                // per-application location.
                string path = Path.Combine(Path.GetTempPath(), "blockgame-persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        internal static void Reset()
        {
            targetFrameRate = -1;
            runInBackground = false;
        }
    }

    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = Engine.FindResource(path);
            if (asset == null || !systemTypeInstance.IsInstanceOfType(asset))
            {
                Engine.Print("no resource at " + path);
                return null;
            }
            return asset;
        }
    }
}
