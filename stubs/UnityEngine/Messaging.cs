// Stand-in for Unity's message dispatch: SendMessage/BroadcastMessage/SendMessageUpwards and the lifecycle calls (Awake, Update...) by method name through reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Messages are resolved by reflection. Candidates gathers the 0- and 1-parameter methods of a
    /// name, from the component's class up to but not including MonoBehaviour, and caches them per
    /// type and name. Pick prefers a one-parameter method that accepts the argument, then a
    /// parameterless one, then, for a null argument, one taking a reference or nullable type.
    /// Deliver loops over a copy of the component list, so components a receiver adds or removes do
    /// not disturb the loop. Send, Broadcast and Upwards add up the receiver counts and log an
    /// error only when none answered under RequireReceiver. Exceptions are logged, not rethrown.
    /// </summary>
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    internal static class Messaging
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        // Methods of that name with 0 or 1 parameters, most derived class first (any access level).
        internal static MethodInfo[] Candidates(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo[] found))
            {
                return found;
            }
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                    {
                        list.Add(m);
                    }
                }
            }
            found = list.ToArray();
            cache[(type, name)] = found;
            return found;
        }

        // The method a message with this argument reaches: a 1-parameter method whose type accepts the
        // argument (null reaches reference types), else a parameterless one.
        private static MethodInfo Pick(MethodInfo[] candidates, object arg)
        {
            if (arg != null)
            {
                foreach (MethodInfo m in candidates)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(arg))
                    {
                        return m;
                    }
                }
            }
            foreach (MethodInfo m in candidates)
            {
                if (m.GetParameters().Length == 0)
                {
                    return m;
                }
            }
            if (arg == null)
            {
                foreach (MethodInfo m in candidates)
                {
                    Type pt = m.GetParameters()[0].ParameterType;
                    if (!pt.IsValueType || Nullable.GetUnderlyingType(pt) != null)
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        internal static MethodInfo FindParameterless(Type type, string name)
        {
            foreach (MethodInfo m in Candidates(type, name))
            {
                if (m.GetParameters().Length == 0)
                {
                    return m;
                }
            }
            return null;
        }

        // Invokes, printing any exception; a returned IEnumerator runs as a coroutine of that component.
        private static void Invoke(MonoBehaviour mb, MethodInfo m, object arg)
        {
            object result;
            try
            {
                result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (Exception e)
            {
                Engine.LogException(e);
                return;
            }
            if (result is IEnumerator routine)
            {
                Coroutines.Start(mb, routine, null);
            }
        }

        // Calls a lifecycle method (Awake, Start, OnEnable...) if the MonoBehaviour has one.
        internal static void CallLifecycle(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindParameterless(mb.GetType(), name);
            if (m != null)
            {
                Invoke(mb, m, null);
            }
        }

        internal static Action MakeCall(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindParameterless(mb.GetType(), name);
            if (m == null)
            {
                return null;
            }
            if (m.ReturnType == typeof(void))
            {
                return (Action)m.CreateDelegate(typeof(Action), mb);
            }
            return () => Invoke(mb, m, null);
        }

        internal static IEnumerator CallForRoutine(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = Pick(Candidates(mb.GetType(), name), arg);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + name + "' couldn't be started!");
                return null;
            }
            try
            {
                return (IEnumerator)m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (Exception e)
            {
                Engine.LogException(e);
                return null;
            }
        }

        // Delivers to every MonoBehaviour (enabled or not) of an active object; returns the receiver count.
        internal static int Deliver(GameObject go, string name, object arg)
        {
            if (!go.IsAlive || !go.activeInHierarchy)
            {
                return 0;
            }
            int count = 0;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.IsAlive)
                {
                    MethodInfo m = Pick(Candidates(mb.GetType(), name), arg);
                    if (m != null)
                    {
                        count++;
                        Invoke(mb, m, arg);
                    }
                }
            }
            return count;
        }

        private static void Report(string kind, string name, int count, SendMessageOptions options)
        {
            if (count == 0 && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError(kind + " " + name + " has no receiver!");
            }
        }

        internal static void Send(GameObject go, string name, object arg, SendMessageOptions options)
        {
            Report("SendMessage", name, Deliver(go, name, arg), options);
        }

        internal static void Broadcast(GameObject go, string name, object arg, SendMessageOptions options)
        {
            int count = 0;
            if (go.IsAlive && go.activeInHierarchy)
            {
                foreach (GameObject g in go.Subtree())
                {
                    count += Deliver(g, name, arg);
                }
            }
            Report("BroadcastMessage", name, count, options);
        }

        internal static void Upwards(GameObject go, string name, object arg, SendMessageOptions options)
        {
            int count = 0;
            List<GameObject> chain = new List<GameObject>();
            for (Transform t = go.transform; (object)t != null; t = t.parentTransform)
            {
                chain.Add(t.owner);
            }
            foreach (GameObject g in chain)
            {
                count += Deliver(g, name, arg);
            }
            Report("SendMessageUpwards", name, count, options);
        }
    }
}
