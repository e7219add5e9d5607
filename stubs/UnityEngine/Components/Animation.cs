// Stand-in for Unity's Animator, Animation and RuntimeAnimatorController: they keep parameters and state, and send the host's clip events at their times.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController(string name = "RuntimeAnimatorController")
        {
            this.name = name;
        }
    }

    // One host-given clip event: at Time seconds the owner's GameObject gets SendMessage(Function[, Arg]);
    // or a key: the child at Path is set active and, when Scale is given, scaled.
    internal sealed class ClipEvent
    {
        public string Key;
        public float Time;
        public string Function;
        public object Arg;
        public string Path;
        public Vector3? Scale;

        public void Send(GameObject target)
        {
            if (Path != null)
            {
                Transform child = target.transform.Find(Path);
                child.gameObject.SetActive(true);
                if (Scale.HasValue)
                {
                    child.localScale = Scale.Value;
                }
            }
            else if (Arg == null)
            {
                target.SendMessage(Function);
            }
            else
            {
                target.SendMessage(Function, Arg);
            }
        }
    }

    // Plays a list of events on scaled time; Advance returns false once the list is done or replaced.
    internal sealed class EventPlayer
    {
        private List<ClipEvent> events;
        private float elapsed;
        private float length;
        private int next;
        private int generation;

        public string Key { get; private set; }
        public bool Playing { get; private set; }

        public void Start(string key, List<ClipEvent> list, float clipLength)
        {
            Key = key;
            events = list.OrderBy(e => e.Time).ToList();
            length = clipLength;
            elapsed = 0f;
            next = 0;
            Playing = true;
            generation++;
        }

        public void Rewind()
        {
            elapsed = 0f;
            next = 0;
        }

        public void Stop()
        {
            Playing = false;
            Key = null;
            events = null;
            generation++;
        }

        public void Advance(float dt, GameObject target)
        {
            if (!Playing)
            {
                return;
            }
            int started = generation;
            elapsed += dt;
            while (next < events.Count && events[next].Time <= elapsed)
            {
                ClipEvent e = events[next++];
                e.Send(target);
                if (generation != started || target == null)
                {
                    return;
                }
            }
            if (elapsed >= length)
            {
                Stop();
            }
        }
    }

    public class Animator : Behaviour
    {
        private List<ClipEvent> clipEvents = new List<ClipEvent>();
        [NonSerialized] private Dictionary<string, object> parameters;
        [NonSerialized] private EventPlayer player;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // Stand-in extra for the host: setting `parameter` (null = the entry clip, played on enable) plays its events.
        public void AddEvent(string parameter, float time, string function, object arg = null)
        {
            clipEvents.Add(new ClipEvent { Key = parameter, Time = time, Function = function, Arg = arg });
        }

        private Dictionary<string, object> Parameters
        {
            get { return parameters ?? (parameters = new Dictionary<string, object>()); }
        }

        private EventPlayer Player
        {
            get { return player ?? (player = new EventPlayer()); }
        }

        public void SetTrigger(string name)
        {
            // The parameter stays true after this, so GetBool on the same name keeps returning
            // true; Unity resets a trigger once a transition consumes it.
            Parameters[name] = true;
            PlayParameter(name);
        }

        public void SetBool(string name, bool value)
        {
            bool old = GetBool(name);
            // Any name is stored here, so parameters need no declaring; Unity only sets parameters
            // its controller defines and warns about other names.
            Parameters[name] = value;
            if (value && !old)
            {
                PlayParameter(name);
            }
        }

        public bool GetBool(string name)
        {
            object value;
            return Parameters.TryGetValue(name, out value) && value is bool && (bool)value;
        }

        public void SetInteger(string name, int value)
        {
            object old;
            bool changed = !Parameters.TryGetValue(name, out old) || !(old is int) || (int)old != value;
            Parameters[name] = value;
            if (changed)
            {
                PlayParameter(name);
            }
        }

        private void PlayParameter(string key)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return;
            }
            List<ClipEvent> list = clipEvents.FindAll(e => e.Key == key);
            if (list.Count == 0)
            {
                return;
            }
            // The played length is the latest event time, so playback ends in the same frame as
            // the last event instead of at the end of a real clip: events at 0.2 and 0.5 give a
            // length of 0.5.
            float length = 0f;
            foreach (ClipEvent e in list)
            {
                length = Mathf.Max(length, e.Time);
            }
            Player.Start(key, list, length);
        }

        protected internal override void EngineEnable()
        {
            PlayParameter(null);
        }

        protected internal override void EngineDisable()
        {
            Player.Stop();
        }

        protected internal override void EngineFrame()
        {
            Player.Advance(Time.deltaTime, gameObject);
        }
    }

    public class Animation : Behaviour
    {
        private sealed class ClipData
        {
            public string Name;
            public float Length;
        }

        private List<ClipData> clips = new List<ClipData>();
        private List<ClipEvent> clipEvents = new List<ClipEvent>();
        [NonSerialized] private EventPlayer player;

        public bool playAutomatically { get; set; } = true;

        private EventPlayer Player
        {
            get { return player ?? (player = new EventPlayer()); }
        }

        // Stand-in extras for the host: the clips this component holds (the first is the default) and their events.
        public void AddClip(string clip, float length)
        {
            ClipData data = clips.Find(c => c.Name == clip);
            if (data == null)
            {
                clips.Add(new ClipData { Name = clip, Length = length });
            }
            else
            {
                data.Length = length;
            }
        }

        public void AddEvent(string clip, float time, string function, object arg = null)
        {
            AddClipEvent(new ClipEvent { Key = clip, Time = time, Function = function, Arg = arg });
        }

        // A key of the clip: at time the child at path is set active and, when scale is given, scaled.
        public void AddKey(string clip, float time, string path, Vector3? scale = null)
        {
            AddClipEvent(new ClipEvent { Key = clip, Time = time, Path = path, Scale = scale });
        }

        private void AddClipEvent(ClipEvent e)
        {
            string clip = e.Key;
            float time = e.Time;
            ClipData data = clips.Find(c => c.Name == clip);
            if (data == null)
            {
                AddClip(clip, time);
            }
            else if (data.Length < time)
            {
                data.Length = time;
            }
            clipEvents.Add(e);
        }

        public bool Play()
        {
            return clips.Count > 0 && Play(clips[0].Name);
        }

        public bool Play(string animation)
        {
            ClipData data = clips.Find(c => c.Name == animation);
            if (data == null || !enabled || !gameObject.activeInHierarchy)
            {
                return false;
            }
            if (Player.Playing && Player.Key == animation)
            {
                return true;
            }
            Player.Start(animation, clipEvents.FindAll(e => e.Key == animation), data.Length);
            return true;
        }

        public void Stop(string animation)
        {
            if (Player.Playing && Player.Key == animation)
            {
                Player.Stop();
            }
        }

        public void Rewind()
        {
            Player.Rewind();
        }

        protected internal override void EngineEnable()
        {
            if (playAutomatically)
            {
                Play();
            }
        }

        protected internal override void EngineDisable()
        {
            Player.Stop();
        }

        protected internal override void EngineFrame()
        {
            Player.Advance(Time.deltaTime, gameObject);
        }
    }
}
