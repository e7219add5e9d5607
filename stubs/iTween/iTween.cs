// Stand-in for iTween: a runner component on the tweened object that moves, scales, rotates or tweens values over frames, with easing, loops and SendMessage callbacks.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc, linear, spring,
        easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack,
        easeInElastic, easeOutElastic, easeInOutElastic, punch
    }

    public enum LoopType { none, loop, pingPong }

    private enum Kind { Move, MoveBy, Scale, Rotate, RotateBy, Value }

    [NonSerialized] private List<Tween> tweens;

    /// <summary>
    /// iTween logs an error and returns null when given an odd number of arguments. This stub
    /// instead drops the unpaired last argument and returns a table of the pairs before it.
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) => MoveTo(target, Hash("position", position, "time", time));
    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, Kind.Move, args);
    public static void MoveBy(GameObject target, Vector3 amount, float time) => MoveBy(target, Hash("amount", amount, "time", time));
    public static void MoveBy(GameObject target, Hashtable args) => Launch(target, Kind.MoveBy, args);
    public static void ScaleTo(GameObject target, Vector3 scale, float time) => ScaleTo(target, Hash("scale", scale, "time", time));
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, Kind.Scale, args);
    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, Kind.Rotate, args);
    public static void RotateBy(GameObject target, Hashtable args) => Launch(target, Kind.RotateBy, args);
    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, Kind.Value, args);

    public static void Stop(GameObject target) => Stop(target, false);

    public static void Stop(GameObject target, bool includeChildren)
    {
        if (target == null)
        {
            return;
        }
        foreach (iTween runner in target.GetComponents<iTween>())
        {
            if (runner.tweens != null)
            {
                foreach (Tween t in runner.tweens)
                {
                    t.stopped = true;
                }
                runner.tweens.Clear();
            }
        }
        if (includeChildren)
        {
            foreach (Transform child in target.transform)
            {
                Stop(child.gameObject, true);
            }
        }
    }

    public static int Count(GameObject target)
    {
        int n = 0;
        if (target != null)
        {
            foreach (iTween runner in target.GetComponents<iTween>())
            {
                n += runner.tweens == null ? 0 : runner.tweens.FindAll(t => !t.stopped).Count;
            }
        }
        return n;
    }

    public static void Pause(GameObject target) => SetPaused(target, true);
    public static void Resume(GameObject target) => SetPaused(target, false);

    private static void SetPaused(GameObject target, bool paused)
    {
        if (target == null)
        {
            return;
        }
        foreach (iTween runner in target.GetComponents<iTween>())
        {
            runner.tweens?.ForEach(t => t.paused = paused);
        }
    }

    private static void Launch(GameObject target, Kind kind, Hashtable table)
    {
        if (target == null)
        {
            return;
        }
        // iTween adds a separate iTween component for each tween, so it counts and stops tweens
        // per component and can also stop a tween by its name argument. This stub keeps every
        // tween of an object in one component's list, never reads name, and Count sums the tweens
        // not yet stopped.
        iTween runner = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
        runner.tweens ??= new List<Tween>();
        runner.tweens.Add(new Tween(runner, kind, table));
    }

    protected internal override void EngineFrame()
    {
        if (tweens == null || tweens.Count == 0)
        {
            return;
        }
        foreach (Tween t in tweens.ToArray())
        {
            if (this == null || !gameObject.activeInHierarchy)
            {
                break;
            }
            if (!t.stopped && !t.paused)
            {
                t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }
        tweens?.RemoveAll(t => t.stopped);
    }

    private sealed class Tween
    {
        private readonly iTween runner;
        private readonly Kind kind;
        private readonly Dictionary<string, object> args = new Dictionary<string, object>();
        private readonly float time, delay;
        private readonly EaseType ease = EaseType.easeOutExpo;
        private readonly LoopType loop = LoopType.none;
        private readonly bool isLocal;
        internal readonly bool unscaled;
        internal bool stopped, paused;
        private bool started, reverse;
        private float clock, lastEased;
        private Vector3 from, to;
        private Color fromColor, toColor;
        private int valueType; // 0 float, 1 Vector3, 2 Color
        private Vector3[] path;

        internal Tween(iTween runner, Kind kind, Hashtable table)
        {
            this.runner = runner;
            this.kind = kind;
            foreach (DictionaryEntry e in table)
            {
                args[e.Key.ToString().ToLowerInvariant()] = e.Value;
            }
            // iTween also accepts speed in place of time. Speed is never read here, so a tween
            // given only speed lasts the default one second.
            time = Number("time", 1f);
            delay = Number("delay", 0f);
            isLocal = Get("islocal") is bool b && b;
            unscaled = Get("ignoretimescale") is bool u && u;
            object easeArg = Get("easetype");
            if (easeArg is EaseType et)
            {
                ease = et;
            }
            else if (easeArg is string es && Enum.TryParse(es, true, out EaseType parsed))
            {
                ease = parsed;
            }
            object loopArg = Get("looptype");
            if (loopArg is LoopType lt)
            {
                loop = lt;
            }
            else if (loopArg is string ls && Enum.TryParse(ls, true, out LoopType parsedLoop))
            {
                loop = parsedLoop;
            }
            if (kind == Kind.Value)
            {
                ReadValues();
            }
        }

        private object Get(string key) => args.TryGetValue(key, out object v) ? v : null;

        private float Number(string key, float fallback)
        {
            object v = Get(key);
            return v is IConvertible c && !(v is string) ? Convert.ToSingle(c) : fallback;
        }

        private void ReadValues()
        {
            object f = Get("from"), t = Get("to");
            if (f is Color || t is Color)
            {
                valueType = 2;
                fromColor = f is Color fc ? fc : Color.white;
                toColor = t is Color tc ? tc : fromColor;
            }
            else if (f is Vector3 || t is Vector3 || f is Vector2 || t is Vector2)
            {
                // iTween's ValueTo keeps Vector2 values as Vector2 and also accepts Rect. This
                // stub widens Vector2 to Vector3, so onupdate receives a Vector3. A Rect is not
                // IConvertible, so it falls to the float case and yields 0.
                valueType = 1;
                from = AsVector(f);
                to = AsVector(t);
            }
            else
            {
                valueType = 0;
                from = new Vector3(Number("from", 0f), 0f, 0f);
                to = new Vector3(Number("to", 0f), 0f, 0f);
            }
        }

        private static Vector3 AsVector(object v) => v is Vector3 v3 ? v3 : v is Vector2 v2 ? (Vector3)v2 : Vector3.zero;

        private Vector3 Override(Vector3 v, float scale)
        {
            if (Get("x") != null) v.x = Number("x", 0f) * scale;
            if (Get("y") != null) v.y = Number("y", 0f) * scale;
            if (Get("z") != null) v.z = Number("z", 0f) * scale;
            return v;
        }

        private void Begin()
        {
            Transform tr = runner.transform;
            switch (kind)
            {
                case Kind.Move:
                    from = isLocal ? tr.localPosition : tr.position;
                    object pos = Get("position");
                    to = pos is Transform pt ? (isLocal ? pt.localPosition : pt.position) : pos is Vector3 || pos is Vector2 ? AsVector(pos) : from;
                    to = Override(to, 1f);
                    if (Get("path") is Vector3[] points && points.Length > 0)
                    {
                        path = new Vector3[points.Length + 1];
                        path[0] = from;
                        Array.Copy(points, 0, path, 1, points.Length);
                        to = points[points.Length - 1];
                    }
                    break;
                case Kind.MoveBy:
                    to = Override(AsVector(Get("amount")), 1f);
                    break;
                case Kind.Scale:
                    from = tr.localScale;
                    object sc = Get("scale");
                    to = Override(sc is Transform st ? st.localScale : sc is Vector3 || sc is Vector2 ? AsVector(sc) : from, 1f);
                    break;
                case Kind.Rotate:
                    from = isLocal ? tr.localEulerAngles : tr.eulerAngles;
                    object rot = Get("rotation");
                    to = Override(rot is Transform rt ? rt.eulerAngles : rot is Vector3 ? (Vector3)rot : from, 1f);
                    to = new Vector3(from.x + Turn(from.x, to.x), from.y + Turn(from.y, to.y), from.z + Turn(from.z, to.z));
                    break;
                case Kind.RotateBy:
                    to = Override(AsVector(Get("amount")) * 360f, 360f);
                    break;
            }
        }

        private static float Turn(float a, float b)
        {
            float d = (b - a) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        internal void Step(float dt)
        {
            clock += dt;
            if (clock < delay)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Begin();
                Callback("onstart", null, false);
                if (stopped || runner == null)
                {
                    return;
                }
            }
            float p = time <= 0f ? 1f : (clock - delay) / time;
            bool done = p >= 1f;
            if (done)
            {
                p = 1f;
            }
            object value = Apply(Ease(ease, reverse ? 1f - p : p));
            Callback("onupdate", value, kind == Kind.Value);
            if (!done || stopped)
            {
                return;
            }
            if (loop == LoopType.none)
            {
                stopped = true;
                Callback("oncomplete", null, false);
                return;
            }
            clock = time <= 0f ? delay : clock - time;
            if (loop == LoopType.pingPong)
            {
                reverse = !reverse;
            }
            else
            {
                lastEased = 0f;
            }
        }

        private object Apply(float e)
        {
            Transform tr = runner.transform;
            switch (kind)
            {
                case Kind.Move:
                    Vector3 p = path != null ? AlongPath(e) : Vector3.LerpUnclamped(from, to, e);
                    if (isLocal) tr.localPosition = p; else tr.position = p;
                    break;
                case Kind.Scale:
                    tr.localScale = Vector3.LerpUnclamped(from, to, e);
                    break;
                case Kind.Rotate:
                    if (isLocal) tr.localEulerAngles = Vector3.LerpUnclamped(from, to, e); else tr.eulerAngles = Vector3.LerpUnclamped(from, to, e);
                    break;
                // iTween applies MoveBy and RotateBy in the space given by its space argument,
                // local by default. This stub never reads space: MoveBy adds along world axes, or
                // to localPosition when islocal is set, and RotateBy passes only the delta to
                // Rotate.
                case Kind.MoveBy:
                case Kind.RotateBy:
                    Vector3 delta = to * (e - lastEased);
                    lastEased = e;
                    if (kind == Kind.RotateBy) tr.Rotate(delta);
                    else if (isLocal) tr.localPosition += delta;
                    else tr.position += delta;
                    break;
                case Kind.Value:
                    if (valueType == 2) return Color.LerpUnclamped(fromColor, toColor, e);
                    Vector3 v = Vector3.LerpUnclamped(from, to, e);
                    return valueType == 1 ? v : (object)v.x;
            }
            return null;
        }

        /// <summary>
        /// iTween moves along a path on a smooth Catmull-Rom curve through the points and can
        /// orient the object along it. This stub follows straight segments from the start position
        /// through each point, at constant speed by length, and reads no orienttopath or
        /// looktarget.
        /// </summary>
        private Vector3 AlongPath(float e)
        {
            float total = 0f;
            for (int i = 1; i < path.Length; i++)
            {
                total += Vector3.Distance(path[i - 1], path[i]);
            }
            if (total <= 0f || e >= 1f)
            {
                return e >= 1f ? path[path.Length - 1] : path[0];
            }
            float want = Mathf.Max(0f, e) * total;
            for (int i = 1; i < path.Length; i++)
            {
                float len = Vector3.Distance(path[i - 1], path[i]);
                if (want <= len && len > 0f)
                {
                    return Vector3.LerpUnclamped(path[i - 1], path[i], want / len);
                }
                want -= len;
            }
            return path[path.Length - 1];
        }

        private void Callback(string key, object value, bool passValue)
        {
            if (!(Get(key) is string method) || method.Length == 0)
            {
                return;
            }
            object targetArg = Get(key + "target");
            GameObject target = targetArg is GameObject g ? g : targetArg is Component c && c != null ? c.gameObject : targetArg == null ? runner.gameObject : null;
            if (target == null)
            {
                return;
            }
            if (!passValue && args.ContainsKey(key + "params"))
            {
                value = Get(key + "params");
                passValue = true;
            }
            if (passValue)
            {
                target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private static float Ease(EaseType type, float t)
    {
        const float back = 1.70158f;
        switch (type)
        {
            case EaseType.linear: return t;
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - Pow(-2f * t + 2f, 2) / 2f;
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: return 1f - Pow(1f - t, 3);
            case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Pow(-2f * t + 2f, 3) / 2f;
            case EaseType.easeInQuart: return Pow(t, 4);
            case EaseType.easeOutQuart: return 1f - Pow(1f - t, 4);
            case EaseType.easeInOutQuart: return t < 0.5f ? 8f * Pow(t, 4) : 1f - Pow(-2f * t + 2f, 4) / 2f;
            case EaseType.easeInQuint: return Pow(t, 5);
            case EaseType.easeOutQuint: return 1f - Pow(1f - t, 5);
            case EaseType.easeInOutQuint: return t < 0.5f ? 16f * Pow(t, 5) : 1f - Pow(-2f * t + 2f, 5) / 2f;
            case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            case EaseType.easeInOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
            case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeInOutExpo:
                if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
            case EaseType.easeInCirc: return 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
            case EaseType.easeOutCirc: return Mathf.Sqrt(Mathf.Max(0f, 1f - (t - 1f) * (t - 1f)));
            case EaseType.easeInOutCirc:
                return t < 0.5f ? (1f - Mathf.Sqrt(Mathf.Max(0f, 1f - 4f * t * t))) / 2f : (Mathf.Sqrt(Mathf.Max(0f, 1f - Pow(-2f * t + 2f, 2))) + 1f) / 2f;
            case EaseType.easeInBack: return (back + 1f) * t * t * t - back * t * t;
            case EaseType.easeOutBack: return 1f + (back + 1f) * Pow(t - 1f, 3) + back * Pow(t - 1f, 2);
            case EaseType.easeInOutBack:
                const float b2 = back * 1.525f;
                return t < 0.5f ? Pow(2f * t, 2) * ((b2 + 1f) * 2f * t - b2) / 2f : (Pow(2f * t - 2f, 2) * ((b2 + 1f) * (2f * t - 2f) + b2) + 2f) / 2f;
            case EaseType.easeInElastic: return 1f - Ease(EaseType.easeOutElastic, 1f - t);
            case EaseType.easeOutElastic:
                if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
            case EaseType.easeInOutElastic:
                return t < 0.5f ? Ease(EaseType.easeInElastic, 2f * t) / 2f : 0.5f + Ease(EaseType.easeOutElastic, 2f * t - 1f) / 2f;
            case EaseType.easeInBounce: return 1f - Ease(EaseType.easeOutBounce, 1f - t);
            case EaseType.easeOutBounce:
                if (t < 1f / 2.75f) return 7.5625f * t * t;
                if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                t -= 2.625f / 2.75f;
                return 7.5625f * t * t + 0.984375f;
            case EaseType.easeInOutBounce:
                return t < 0.5f ? Ease(EaseType.easeInBounce, 2f * t) / 2f : 0.5f + Ease(EaseType.easeOutBounce, 2f * t - 1f) / 2f;
            case EaseType.spring:
                return t >= 1f ? 1f : 1f - Mathf.Cos(t * Mathf.PI * 2.5f) * Mathf.Pow(1f - t, 2.2f);
            case EaseType.punch:
                return t <= 0f || t >= 1f ? 0f : Mathf.Sin(t * Mathf.PI * 6f) * (1f - t);
        }
        return t;
    }

    private static float Pow(float v, int n)
    {
        float r = 1f;
        for (int i = 0; i < n; i++)
        {
            r *= v;
        }
        return r;
    }
}
