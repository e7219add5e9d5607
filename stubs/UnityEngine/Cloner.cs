// Stand-in for Unity's Instantiate: clones a GameObject hierarchy with its components and their serialized fields, remapping inner references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Assembly stubs = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if ((object)srcRoot == null)
            {
                return CloneAsset(original);
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject root = CopyTree(srcRoot, null, map, pairs);
            foreach ((Component src, Component dst) in pairs)
            {
                CopyComponent(src, dst, map);
            }
            root.name = srcRoot.name + "(Clone)";
            Transform rt = root.transform, st = srcRoot.transform;
            rt.localPosition = position ?? st.position;
            if (rotation.HasValue)
            {
                rt.localRotation = rotation.Value;
            }
            else if ((object)st.parent != null)
            {
                rt.localRotation = st.rotation;
            }
            if ((object)st.parent != null)
            {
                rt.localScale = st.localScale;
            }
            foreach (GameObject g in root.Subtree())
            {
                g.detached = false;
            }
            Engine.roots.Add(root);
            Lifecycle.Refresh(root);
            return map[original];
        }

        private static Object CloneAsset(Object original)
        {
            // A shallow copy: arrays, lists and other references are shared with the original,
            // whereas Unity's Instantiate copies an asset's serialized data.
            Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            copy.NewIdentity();
            copy.destroyed = false;
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject dst = new GameObject(src.name, false, false);
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.SetActiveRaw(src.activeSelf);
            dst.transform.CopyLocalsFrom(src.transform);
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (Component c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component d = dst.CreateComponent(c.GetType());
                if ((object)d != null)
                {
                    map[c] = d;
                    pairs.Add((c, d));
                }
            }
            if ((object)parent != null)
            {
                parent.AttachRaw(dst.transform);
            }
            foreach (Transform child in src.transform.children.ToArray())
            {
                CopyTree(child.owner, dst.transform, map, pairs);
            }
            return dst;
        }

        // Stand-in components: every field; game scripts: what Unity serializes (public or [SerializeField]).
        private static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool stub = t.Assembly == stubs;
                foreach (FieldInfo f in Fields(t))
                {
                    if (NotSerialized(f) || (!stub && !Serialized(f)))
                    {
                        continue;
                    }
                    f.SetValue(dst, Copy(f.GetValue(src), map, stub, 0));
                }
            }
            if (src is Behaviour b)
            {
                ((Behaviour)dst).enabledFlag = b.enabledFlag;
            }
        }

        private static FieldInfo[] Fields(Type t)
        {
            if (!fieldCache.TryGetValue(t, out FieldInfo[] fields))
            {
                fields = t.GetFields(Declared);
                fieldCache[t] = fields;
            }
            return fields;
        }

        private static bool NotSerialized(FieldInfo f) => f.IsDefined(typeof(NonSerializedAttribute), false);

        private static bool Serialized(FieldInfo f)
        {
            return !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && SerializableType(f.FieldType, true);
        }

        private static bool SerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return allowCollection && t.GetArrayRank() == 1 && SerializableType(t.GetElementType(), false);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return allowCollection && SerializableType(t.GetGenericArguments()[0], false);
            }
            if (t.IsValueType && t.Assembly == stubs)
            {
                return true;
            }
            return IsUserSerializable(t);
        }

        private static bool IsUserSerializable(Type t)
        {
            if (t.IsAbstract || t.IsInterface || t.IsGenericType || t.IsPointer || typeof(Delegate).IsAssignableFrom(t) || t.Assembly == stubs)
            {
                return false;
            }
            if (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal))
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object Copy(object v, Dictionary<Object, Object> map, bool stub, int depth)
        {
            // A null value stays null, even in a field of a game's [Serializable] class type,
            // where Unity's serializer gives the clone a new default instance.
            if (v == null)
            {
                return null;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            // The runtime type is copied, so a subclass instance in a base-class field keeps its
            // subclass; Unity's serializer keeps only the declared type.
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 8)
            {
                return v;
            }
            if (v is Array a)
            {
                if (a.Rank != 1)
                {
                    return a.Clone();
                }
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    r.SetValue(Copy(a.GetValue(i), map, stub, depth + 1), i);
                }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v)
                {
                    list.Add(Copy(e, map, stub, depth + 1));
                }
                return list;
            }
            if (stub && v is IDictionary d && t.GetConstructor(Type.EmptyTypes) != null)
            {
                IDictionary nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in d)
                {
                    nd[e.Key] = Copy(e.Value, map, stub, depth + 1);
                }
                return nd;
            }
            if (!IsUserSerializable(t))
            {
                return v;
            }
            // A [Serializable] class or struct of the game: a deep copy of its serialized fields.
            object n = t.IsValueType ? v : (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t));
            for (Type k = t; k != null && k != typeof(object) && k != typeof(ValueType); k = k.BaseType)
            {
                foreach (FieldInfo f in Fields(k))
                {
                    if (!NotSerialized(f) && Serialized(f))
                    {
                        f.SetValue(n, Copy(f.GetValue(v), map, stub, depth + 1));
                    }
                }
            }
            return n;
        }
    }
}
