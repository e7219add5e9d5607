// Stand-in for Unity's GameObject: components, name/tag/layer, activation, messages and the static Find functions.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static GameObject constructingOwner;

        internal readonly List<Component> components = new List<Component>();
        internal readonly int generation;
        internal bool isAsset;
        internal bool dontDestroy;
        internal bool detached;   // a clone still being built: not in the scene yet
        private readonly Transform tr;
        private bool activeSelfFlag = true;
        private string tagName = "Untagged";
        private int layerValue;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, true)
        {
        }

        // register: a root of the loaded scene; otherwise detached (a prefab asset or a clone being built).
        internal GameObject(string name, bool asset, bool register)
        {
            base.name = name;
            generation = Engine.generation;
            isAsset = asset;
            constructingOwner = this;
            try
            {
                tr = new Transform();
            }
            finally
            {
                constructingOwner = null;
            }
            components.Add(tr);
            if (register && !asset)
            {
                Engine.roots.Add(this);
            }
            detached = !register && !asset;
        }

        internal override bool IsAlive => !destroyed && generation == Engine.generation;

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;

        // Active through the parent chain; a prefab asset is never active in a scene.
        public bool activeInHierarchy => !isAsset && ActiveChain;

        internal bool ActiveChain
        {
            get
            {
                for (Transform t = tr; (object)t != null; t = t.parentTransform)
                {
                    if (!t.owner.activeSelfFlag)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public string tag
        {
            get => tagName;
            // Unity throws for a tag the project does not define. This stub accepts any string and
            // turns null into Untagged.
            set => tagName = value ?? "Untagged";
        }

        public int layer
        {
            get => layerValue;
            // Unity rejects a layer outside 0 to 31 with an error. Here any int is kept as it is.
            set => layerValue = value;
        }

        public bool CompareTag(string tag) => tagName == tag;

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
            {
                return;
            }
            activeSelfFlag = value;
            Lifecycle.Refresh(this);
        }

        internal void SetActiveRaw(bool value) => activeSelfFlag = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            if (componentType == typeof(Transform))
            {
                return tr;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!req.m_Type0.IsAbstract && (object)GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            Component c = CreateComponent(componentType);
            if ((object)c != null && IsAlive)
            {
                Lifecycle.Added(c);
            }
            return c;
        }

        // Makes a component without waking it.
        internal Component CreateComponent(Type componentType)
        {
            Component c;
            constructingOwner = this;
            try
            {
                c = (Component)Activator.CreateInstance(componentType, true);
            }
            catch (Exception e)
            {
                Engine.LogException(e is TargetInvocationException tie && tie.InnerException != null ? tie.InnerException : e);
                return null;
            }
            finally
            {
                constructingOwner = null;
            }
            c.owner = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (GameObject go in Subtree())
            {
                if (includeInactive || go.ActiveChain)
                {
                    T found = go.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            foreach (GameObject go in Subtree())
            {
                if (includeInactive || go.ActiveChain)
                {
                    list.AddRange(go.GetComponents<T>());
                }
            }
            return list.ToArray();
        }

        // This object and all its descendants, parents before children.
        internal List<GameObject> Subtree()
        {
            List<GameObject> list = new List<GameObject>();
            AddSubtree(list);
            return list;
        }

        internal void AddSubtree(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform child in tr.children)
            {
                child.owner.AddSubtree(list);
            }
        }

        public void SendMessage(string methodName) => Messaging.Send(this, methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => Messaging.Send(this, methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => Messaging.Send(this, methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Messaging.Send(this, methodName, value, options);
        public void BroadcastMessage(string methodName) => Messaging.Broadcast(this, methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => Messaging.Broadcast(this, methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => Messaging.Broadcast(this, methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => Messaging.Broadcast(this, methodName, parameter, options);
        public void SendMessageUpwards(string methodName) => Messaging.Upwards(this, methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, object value) => Messaging.Upwards(this, methodName, value, SendMessageOptions.RequireReceiver);

        // Finds an active object by name, or by a path "a/b/c" (a leading '/' means a root object).
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool rootOnly = name[0] == '/';
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject root in Engine.roots.ToArray())
            {
                GameObject found = rootOnly ? (root.activeSelfFlag && root.name == parts[0] ? FindActivePath(root, parts, 1) : null) : FindAnywhere(root, parts);
                if ((object)found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static GameObject FindAnywhere(GameObject go, string[] parts)
        {
            if (!go.activeSelfFlag)
            {
                return null;
            }
            if (go.name == parts[0])
            {
                GameObject found = FindActivePath(go, parts, 1);
                if ((object)found != null)
                {
                    return found;
                }
            }
            foreach (Transform child in go.tr.children)
            {
                GameObject found = FindAnywhere(child.owner, parts);
                if ((object)found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static GameObject FindActivePath(GameObject from, string[] parts, int index)
        {
            if (index == parts.Length)
            {
                return from;
            }
            foreach (Transform child in from.tr.children)
            {
                if (child.owner.name == parts[index] && child.owner.activeSelfFlag)
                {
                    GameObject found = FindActivePath(child.owner, parts, index + 1);
                    if ((object)found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Unity throws for a tag the project does not define. Here such a tag just gives an empty
        /// array.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.ActiveSceneObjects())
            {
                if (go.tagName == tag)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }
    }
}
