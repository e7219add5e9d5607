// Stand-in for Unity's Component, Behaviour and MonoBehaviour: what a component reaches through its GameObject, enabled state, coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken;   // Awake moment passed
        internal bool live;     // OnEnable called and not yet OnDisable
        internal bool started;  // Start called (non-MonoBehaviours: set when woken)
        internal bool destroying;

        public Component()
        {
            owner = GameObject.constructingOwner;
            GameObject.constructingOwner = null;
        }

        internal override bool IsAlive => !destroyed && ((object)owner == null || owner.IsAlive);

        public GameObject gameObject => owner;
        public Transform transform => (object)owner == null ? null : owner.transform;

        public override string name
        {
            get => (object)owner == null ? base.name : owner.name;
            set
            {
                if ((object)owner == null)
                {
                    base.name = value;
                }
                else
                {
                    owner.name = value;
                }
            }
        }

        // Unity-4 shortcut properties that the code still uses.
        public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
        public Collider2D collider2D => GetComponent<Collider2D>();

        /// <summary>
        /// Unity's Component also has GetComponentInParent, TryGetComponent, the Type and string
        /// forms of GetComponent, tag and CompareTag; none of them exist here.
        /// </summary>
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);

        public void SendMessage(string methodName) => owner.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => owner.SendMessage(methodName, options);
        // This compiler turns a constant zero of any numeric type into an enum, which Unity's did
        // not: these keep SendMessage(name, 0f) a value instead of SendMessageOptions.
        public void SendMessage(string methodName, float value) => owner.SendMessage(methodName, (object)value);
        public void SendMessage(string methodName, int value) => owner.SendMessage(methodName, (object)value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => owner.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, object parameter) => owner.BroadcastMessage(methodName, parameter);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => owner.BroadcastMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => owner.BroadcastMessage(methodName, parameter, options);
        public void SendMessageUpwards(string methodName) => owner.SendMessageUpwards(methodName);
        public void SendMessageUpwards(string methodName, object value) => owner.SendMessageUpwards(methodName, value);

        // Hooks for the stand-in's own components (see the session contract).
        protected internal virtual void EngineAwake()
        {
        }

        protected internal virtual void EngineEnable()
        {
        }

        protected internal virtual void EngineDisable()
        {
        }

        protected internal virtual void EngineFrame()
        {
        }

        protected internal virtual void EngineDestroy()
        {
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        /// <summary>
        /// Unity's Behaviour also has isActiveAndEnabled; here only enabled exists.
        /// </summary>
        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag != value)
                {
                    enabledFlag = value;
                    Lifecycle.UpdateLive(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal Action updateCall;
        internal Action lateUpdateCall;

        public static void print(object message) => Debug.Log(message);

        /// <summary>
        /// Unity's MonoBehaviour also has StopCoroutine, StopAllCoroutines, Invoke,
        /// InvokeRepeating, CancelInvoke and IsInvoking; none of them exist in this stub.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = Messaging.CallForRoutine(this, methodName, value);
            return routine == null ? null : Coroutines.Start(this, routine, methodName);
        }
    }
}
