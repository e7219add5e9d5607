// Stand-in for Unity's Object: identity and name, Unity's == that treats destroyed objects as null, Instantiate/Destroy/Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each object gets its id from one static counter, and that id is also its hash code. A
    /// destroyed object counts as null under ==, !=, Equals and the bool conversion, while an
    /// (object) cast tests the reference itself. Instantiate, Destroy and the Find methods pass
    /// their work on to the clone, engine and scene helpers.
    /// </summary>
    public class Object
    {
        private static int lastId;
        private int id;
        private string objectName = "";
        internal bool destroyed;

        public Object()
        {
            id = ++lastId;
        }

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public int GetInstanceID() => id;

        internal virtual bool IsAlive => !destroyed;

        internal void NewIdentity()
        {
            id = ++lastId;
        }

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, position, rotation);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);

        public static void Destroy(Object obj) => Engine.QueueDestroy(obj, 0f);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if ((object)go == null || !go.IsAlive || go.isAsset)
            {
                return;
            }
            if ((object)go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.dontDestroy = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> list = new List<Object>();
            foreach (GameObject go in Engine.ActiveSceneObjects())
            {
                if (type.IsInstanceOfType(go))
                {
                    list.Add(go);
                }
                foreach (Component c in go.components)
                {
                    if (c.IsAlive && type.IsInstanceOfType(c))
                    {
                        list.Add(c);
                    }
                }
            }
            Array result = Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                result.SetValue(list[i], i);
            }
            return (Object[])result;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));

        private static bool Same(Object a, Object b)
        {
            bool aNull = (object)a == null || !a.IsAlive;
            bool bNull = (object)b == null || !b.IsAlive;
            if ((object)a == null || (object)b == null)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object x, Object y) => Same(x, y);
        public static bool operator !=(Object x, Object y) => !Same(x, y);
        public static implicit operator bool(Object exists) => (object)exists != null && exists.IsAlive;

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return !IsAlive;
            }
            return other is Object o && Same(this, o);
        }

        public override int GetHashCode() => id;

        public override string ToString() => name + " (" + GetType().FullName + ")";
    }
}
