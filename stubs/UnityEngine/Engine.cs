// Stand-in for the engine's player loop (no Unity counterpart): the driver API the host and tests use, scenes, frames, destruction and printing.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static int generation = 1;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static bool building;
        internal static int loadedIndex = -1;
        internal static string loadedName = "";

        private static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        private static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<KeyValuePair<Object, double>> delayedDestroy = new List<KeyValuePair<Object, double>>();
        private static readonly List<Component> frameComponents = new List<Component>();
        private static int pendingLoad = -1;
        private static List<MethodInfo> resetHooks;

        // Every printed line (Debug.Log, errors, host messages).
        public static Action<string> Output = Console.WriteLine;

        public static void Print(string line)
        {
            Action<string> output = Output;
            if (output != null)
            {
                output(line);
            }
        }

        // Empties the world: no messages are sent, every object from before compares equal to null.
        public static void Reset()
        {
            generation++;
            roots.Clear();
            GameObject.constructingOwner = null;
            building = false;
            loadedIndex = -1;
            loadedName = "";
            scenes.Clear();
            resources.Clear();
            pendingDestroy.Clear();
            delayedDestroy.Clear();
            frameComponents.Clear();
            pendingLoad = -1;
            Coroutines.Reset();
            Lifecycle.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            Screen.Reset();
            Camera.Reset();
            Application.Reset();
            Random.seed = 0;
            Gizmos.color = Color.white;
            RunResetHooks();
        }

        // Static methods named EngineReset (any type of this assembly), and StandInState.Reset, are called by Reset.
        private static void RunResetHooks()
        {
            if (resetHooks == null)
            {
                resetHooks = new List<MethodInfo>();
                const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                foreach (Type t in typeof(Engine).Assembly.GetTypes())
                {
                    if (t.IsGenericTypeDefinition)
                    {
                        continue;
                    }
                    MethodInfo m = t.GetMethod("EngineReset", flags, null, Type.EmptyTypes, null);
                    if (m == null && t.FullName == "UnityEngine.StandInState")
                    {
                        m = t.GetMethod("Reset", flags, null, Type.EmptyTypes, null);
                    }
                    if (m != null)
                    {
                        resetHooks.Add(m);
                    }
                }
            }
            foreach (MethodInfo m in resetHooks)
            {
                try
                {
                    m.Invoke(null, null);
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static void RegisterResource(string path, Object asset)
        {
            resources[path] = asset;
        }

        internal static Object FindResource(string path) => path != null && resources.TryGetValue(path, out Object asset) ? asset : null;

        // An asset GameObject: in no scene, never woken, not found by Find, survives loads.
        public static GameObject CreatePrefab(string name) => new GameObject(name, true, false);

        public static string PrefsFile
        {
            get => PlayerPrefs.File;
            set => PlayerPrefs.File = value;
        }

        // The project's script execution order: components of a lower order wake first.
        public static void SetExecutionOrder(Type type, int order) => Lifecycle.executionOrder[type] = order;

        public static object PrefValue(string key) => PlayerPrefs.Value(key);

        public static void SetScreen(int width, int height, float dpi) => Screen.Set(width, height, dpi);

        public static string LoadedSceneName => loadedName;

        public static Vector3 Acceleration
        {
            get => Input.accel;
            set => Input.accel = value;
        }

        public static int FingerDown(Vector2 screenPos) => Input.FingerDown(screenPos);
        public static void FingerMove(int fingerId, Vector2 screenPos) => Input.FingerMove(fingerId, screenPos);
        public static void FingerUp(int fingerId) => Input.FingerUp(fingerId);
        public static void PressKey(KeyCode key) => Input.PressKey(key);

        public static IEnumerable<GameObject> RootObjects
        {
            get
            {
                List<GameObject> list = new List<GameObject>();
                foreach (GameObject go in roots)
                {
                    if (go.IsAlive)
                    {
                        list.Add(go);
                    }
                }
                return list;
            }
        }

        // Every scene object, roots in order, parents before children.
        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
            {
                root.AddSubtree(list);
            }
            return list;
        }

        // The scene objects active in the hierarchy, in the same order (inactive branches skipped).
        internal static List<GameObject> ActiveSceneObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
            {
                AddActive(root, list);
            }
            return list;
        }

        private static void AddActive(GameObject go, List<GameObject> list)
        {
            if (!go.activeSelf)
            {
                return;
            }
            list.Add(go);
            foreach (Transform child in go.transform.children)
            {
                AddActive(child.owner, list);
            }
        }

        internal static bool IsInScene(GameObject go)
        {
            Transform t = go.transform;
            while ((object)t.parentTransform != null)
            {
                t = t.parentTransform;
            }
            return !t.owner.isAsset && !t.owner.detached;
        }

        // Loads a scene now (no OnLevelWasLoaded for this first scene, as Unity).
        public static void Boot(int buildIndex = 0)
        {
            if (buildIndex < 0 || buildIndex >= scenes.Count)
            {
                Print("no scene with build index " + buildIndex);
                return;
            }
            LoadScene(buildIndex, false);
        }

        internal static void RequestLoad(int index)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Print("no scene with build index " + index);
                return;
            }
            pendingLoad = index;
        }

        internal static void RequestLoad(string name)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0)
            {
                Print("no scene named " + name);
                return;
            }
            pendingLoad = index;
        }

        private static void LoadScene(int index, bool levelWasLoaded)
        {
            foreach (GameObject root in roots.ToArray())
            {
                if (!root.dontDestroy)
                {
                    Lifecycle.DestroyNow(root, true);
                }
            }
            loadedIndex = index;
            loadedName = scenes[index].Key;
            Time.levelLoadedAt = Time.scaledNow;
            building = true;
            try
            {
                scenes[index].Value();
            }
            catch (Exception e)
            {
                LogException(e);
            }
            finally
            {
                building = false;
            }
            // Unity prints nothing when a scene loads. This stub sends a line to Output after
            // every load, Boot included.
            Print("scene loaded: " + loadedName + " (index " + index + ")");
            WakeAll();
            if (levelWasLoaded)
            {
                foreach (GameObject go in SceneObjects())
                {
                    Messaging.Deliver(go, "OnLevelWasLoaded", index);
                }
            }
        }

        // Awake (and OnEnable) for every active scene object not woken yet.
        private static void WakeAll()
        {
            List<Component> woken = new List<Component>();
            foreach (GameObject go in SceneObjects())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.awoken && go.IsAlive && go.activeInHierarchy && IsInScene(go))
                    {
                        woken.Add(c);
                    }
                }
            }
            Lifecycle.WakeInOrder(woken);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60.0);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        // One frame: input, Start, stand-in components, Update, coroutines, LateUpdate, end of frame, load, destroys.
        public static void Step()
        {
            if (building)
            {
                return;
            }
            Time.BeginFrame();
            Input.BeginFrame();
            Lifecycle.RunStarts();

            frameComponents.Clear();
            foreach (GameObject go in ActiveSceneObjects())
            {
                frameComponents.AddRange(go.components);
            }
            Component[] comps = frameComponents.ToArray();
            frameComponents.Clear();

            foreach (Component c in comps)
            {
                if (c.live)
                {
                    try
                    {
                        c.EngineFrame();
                    }
                    catch (Exception e)
                    {
                        LogException(e);
                    }
                }
            }
            foreach (Component c in comps)
            {
                if (c.live && c.started && c is MonoBehaviour mb && mb.updateCall != null)
                {
                    Lifecycle.Safe(mb.updateCall);
                }
            }
            Coroutines.RunPhase(false);
            foreach (Component c in comps)
            {
                if (c.live && c.started && c is MonoBehaviour mb && mb.lateUpdateCall != null)
                {
                    Lifecycle.Safe(mb.lateUpdateCall);
                }
            }
            Coroutines.RunPhase(true);

            if (pendingLoad >= 0)
            {
                int index = pendingLoad;
                pendingLoad = -1;
                LoadScene(index, true);
            }
            ProcessDestroys();
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if ((object)obj == null)
            {
                return;
            }
            if (delay > 0f)
            {
                delayedDestroy.Add(new KeyValuePair<Object, double>(obj, Time.scaledNow + delay));
            }
            else if (!pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        private static void ProcessDestroys()
        {
            for (int i = delayedDestroy.Count - 1; i >= 0; i--)
            {
                if (Time.scaledNow + 1e-9 >= delayedDestroy[i].Value)
                {
                    QueueDestroy(delayedDestroy[i].Key, 0f);
                    delayedDestroy.RemoveAt(i);
                }
            }
            for (int pass = 0; pass < 16 && pendingDestroy.Count > 0; pass++)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object obj in batch)
                {
                    Lifecycle.DestroyNow(obj, false);
                }
            }
        }

        // Prints an exception as Unity's console does: type, message and where it was thrown.
        public static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            string where = "";
            // Unity's console shows the whole stack trace. This prints one line that names only
            // the first frame outside System namespaces, or the top frame when every frame is
            // inside them.
            StackFrame[] frames = new StackTrace(e, false).GetFrames();
            StackFrame top = null;
            foreach (StackFrame f in frames)
            {
                MethodBase m = f.GetMethod();
                if (m != null && m.DeclaringType != null && !(m.DeclaringType.Namespace ?? "").StartsWith("System", StringComparison.Ordinal))
                {
                    top = f;
                    break;
                }
            }
            if (top == null && frames.Length > 0)
            {
                top = frames[0];
            }
            MethodBase method = top?.GetMethod();
            if (method != null)
            {
                where = " (at " + FrameName(method) + ")";
            }
            Print(e.GetType().Name + ": " + e.Message + where);
        }

        // "Class.Method", also for the compiler's iterator and lambda classes ("<Seq>d__3.MoveNext" -> "Class.Seq").
        private static string FrameName(MethodBase method)
        {
            Type t = method.DeclaringType;
            string name = method.Name;
            while (t != null && t.Name.StartsWith("<", StringComparison.Ordinal) && t.DeclaringType != null)
            {
                int close = t.Name.IndexOf('>');
                if (close > 1)
                {
                    name = t.Name.Substring(1, close - 1);
                }
                t = t.DeclaringType;
            }
            if (name.StartsWith("<", StringComparison.Ordinal) && name.IndexOf('>') > 1)
            {
                name = name.Substring(1, name.IndexOf('>') - 1);
            }
            return t != null ? t.Name + "." + name : name;
        }
    }
}
