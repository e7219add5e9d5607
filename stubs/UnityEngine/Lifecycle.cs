// Stand-in for Unity's object lifecycle: Awake, OnEnable/OnDisable, Start scheduling and destruction with OnDestroy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        // MonoBehaviours that became live and wait for Start.
        internal static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();

        // The project's script execution order (Engine.SetExecutionOrder): lower wakes first.
        internal static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();

        // Wakes components that became live together, in the script execution order, keeping the
        // hierarchy order among equals; one that an earlier Awake deactivated waits.
        internal static void WakeInOrder(List<Component> woken)
        {
            foreach (Component c in woken.OrderBy(x => executionOrder.TryGetValue(x.GetType(), out int o) ? o : 0))
            {
                if (c.IsAlive && (object)c.owner != null && c.owner.activeInHierarchy)
                {
                    Wake(c);
                }
            }
        }

        internal static void Safe(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Engine.LogException(e);
            }
        }

        // A component just added to an existing object.
        internal static void Added(Component c)
        {
            if (!c.owner.isAsset && !Engine.building && c.owner.activeInHierarchy && Engine.IsInScene(c.owner))
            {
                Wake(c);
            }
        }

        internal static void Wake(Component c)
        {
            if (c.awoken || !c.IsAlive)
            {
                return;
            }
            c.awoken = true;
            Safe(c.EngineAwake);
            if (c is MonoBehaviour mb)
            {
                mb.updateCall = Messaging.MakeCall(mb, "Update");
                mb.lateUpdateCall = Messaging.MakeCall(mb, "LateUpdate");
                Messaging.CallLifecycle(mb, "Awake");
            }
            else
            {
                c.started = true;
            }
            UpdateLive(c);
        }

        // Brings OnEnable/OnDisable in line with the component's state.
        internal static void UpdateLive(Component c)
        {
            bool want = c.awoken && !c.destroying && c.IsAlive && (object)c.owner != null && c.owner.activeInHierarchy && (!(c is Behaviour b) || b.enabledFlag);
            if (want == c.live)
            {
                return;
            }
            c.live = want;
            MonoBehaviour mb = c as MonoBehaviour;
            if (want)
            {
                Safe(c.EngineEnable);
                if (mb != null)
                {
                    Messaging.CallLifecycle(mb, "OnEnable");
                    if (!mb.started)
                    {
                        startQueue.Add(mb);
                    }
                }
            }
            else
            {
                Safe(c.EngineDisable);
                if (mb != null)
                {
                    Messaging.CallLifecycle(mb, "OnDisable");
                }
            }
        }

        // After an activation or parent change: wake and enable what became active, disable what did not.
        internal static void Refresh(GameObject root)
        {
            if (!root.IsAlive || root.isAsset || !Engine.IsInScene(root))
            {
                return;
            }
            bool anyInactive = false;
            List<Component> woken = new List<Component>();
            foreach (GameObject go in root.Subtree())
            {
                if (!go.IsAlive)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.IsAlive)
                    {
                        continue;
                    }
                    if (go.activeInHierarchy)
                    {
                        if (!c.awoken)
                        {
                            if (!Engine.building)
                            {
                                woken.Add(c);
                            }
                        }
                        else
                        {
                            UpdateLive(c);
                        }
                    }
                    else
                    {
                        UpdateLive(c);
                    }
                }
                anyInactive |= !go.activeInHierarchy;
            }
            WakeInOrder(woken);
            if (anyInactive)
            {
                Coroutines.StopInactive();
            }
        }

        // Runs Start for the MonoBehaviours that became live since the last time.
        internal static void RunStarts()
        {
            for (int pass = 0; pass < 16 && startQueue.Count > 0; pass++)
            {
                MonoBehaviour[] batch = startQueue.ToArray();
                startQueue.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    if (mb.started || !mb.live || !mb.IsAlive)
                    {
                        continue;
                    }
                    mb.started = true;
                    Messaging.CallLifecycle(mb, "Start");
                }
            }
        }

        /// <summary>
        /// The immediate flag is ignored: every destroy runs at once, calling OnDisable and
        /// OnDestroy and removing the component before returning, whereas Unity's Destroy waits
        /// until the end of the current frame and only DestroyImmediate acts at once.
        /// </summary>
        internal static void DestroyNow(Object obj, bool immediate)
        {
            if ((object)obj == null || obj.destroyed)
            {
                return;
            }
            if (obj is Transform t)
            {
                Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead. Destroying the transform component is not allowed.");
                return;
            }
            if (obj is Component c)
            {
                if (!c.IsAlive)
                {
                    return;
                }
                c.destroying = true;
                UpdateLive(c);
                Finish(c);
                c.owner.components.Remove(c);
                return;
            }
            if (obj is GameObject go)
            {
                if (!go.IsAlive)
                {
                    return;
                }
                List<GameObject> all = go.Subtree();
                List<Component> comps = new List<Component>();
                foreach (GameObject g in all)
                {
                    comps.AddRange(g.components);
                }
                foreach (Component k in comps)
                {
                    k.destroying = true;
                    UpdateLive(k);
                }
                foreach (Component k in comps)
                {
                    Finish(k);
                }
                Transform p = go.transform.parentTransform;
                if ((object)p != null)
                {
                    p.children.Remove(go.transform);
                }
                else
                {
                    Engine.roots.Remove(go);
                }
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                }
                Coroutines.StopInactive();
                return;
            }
            obj.destroyed = true;
        }

        private static void Finish(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c.awoken && c is MonoBehaviour mb)
            {
                Messaging.CallLifecycle(mb, "OnDestroy");
            }
            Safe(c.EngineDestroy);
            if (c is MonoBehaviour m)
            {
                Coroutines.StopAll(m);
            }
            c.destroyed = true;
        }

        internal static void Reset()
        {
            startQueue.Clear();
            executionOrder.Clear();
        }
    }
}
