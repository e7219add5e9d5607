using UnityEngine;

public abstract class VoSingleton<T> : MonoBehaviour where T:MonoBehaviour
{
    protected VoSingleton()
    {
    }

    protected class SingletonFactory
    {
        private static T m_inst = null;

        private SingletonFactory() { }
        public static T GetInstance()
        {
            if (m_inst == null)
            {
                // FindObjectOfType returns null when no such object exists, so the cache stays
                // null and each access repeats the search.
                m_inst = (T)FindObjectOfType(typeof(T));
            }
            return m_inst;

        }
        public static void Reset()
        {
            m_inst = null;
        }
    }


    public static T I
    {
        get
        {
            return SingletonFactory.GetInstance();
        }
    }

    public bool dontDestroy;

    public virtual void Awake()
    {
        if (VoSingleton<T>.I != this)
        {
            Destroy(gameObject);
            return;
        }

        if(dontDestroy)
        {
            DontDestroyOnLoad(this);
        }
    }

    public void OnDestroy()
    {
        if(!dontDestroy)
        {
            SingletonFactory.Reset();
        }
    }

    protected void ResetSingleton()
    {
        SingletonFactory.Reset();
    }
}
