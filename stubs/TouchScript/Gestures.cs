// Stand-in for TouchScript: tap and flick gestures recognised from the engine's touches that begin on the gesture object's own box collider.
using System;
using System.Collections.Generic;
using TouchScript.Hit;
using UnityEngine;

namespace TouchScript.Hit
{
    public interface ITouchHit
    {
    }

    public interface ITouchHit2D : ITouchHit
    {
        Vector2 Point { get; }
    }

    internal sealed class TouchHit2D : ITouchHit2D
    {
        public TouchHit2D(Vector2 point)
        {
            Point = point;
        }

        public Vector2 Point { get; }
    }
}

namespace TouchScript.Gestures
{
    public class Gesture : MonoBehaviour
    {
        internal sealed class Track
        {
            public float startTime;
            public Vector2 startWorld;
            public float maxDistance;
            public readonly List<KeyValuePair<float, Vector2>> history = new List<KeyValuePair<float, Vector2>>();
        }

        [NonSerialized] private Dictionary<int, Track> tracks;
        [NonSerialized] private ITouchHit lastHit;

        public Vector2 ScreenPosition { get; private set; }

        /// <summary>
        /// Returns the start point of the last ended touch, kept after release, rather than a fresh
        /// hit test.
        /// </summary>
        public bool GetTargetHitResult(out ITouchHit hit)
        {
            hit = lastHit;
            return hit != null;
        }

        protected internal override void EngineDisable()
        {
            tracks?.Clear();
        }

        protected internal override void EngineFrame()
        {
            tracks ??= new Dictionary<int, Track>();
            Camera cam = Camera.main;
            if (cam == null)
            {
                return;
            }
            float now = Time.realtimeSinceStartup;
            Touch[] touches = Input.touches;
            HashSet<int> present = new HashSet<int>();
            List<KeyValuePair<Track, Touch>> ended = new List<KeyValuePair<Track, Touch>>();
            foreach (Touch touch in touches)
            {
                present.Add(touch.fingerId);
                Vector3 w = cam.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, 0f));
                Vector2 world = new Vector2(w.x, w.y);
                if (touch.phase == TouchPhase.Began)
                {
                    if (HitsCollider(world))
                    {
                        Track t = new Track { startTime = now, startWorld = world };
                        t.history.Add(new KeyValuePair<float, Vector2>(now, world));
                        tracks[touch.fingerId] = t;
                    }
                    continue;
                }
                if (!tracks.TryGetValue(touch.fingerId, out Track track))
                {
                    continue;
                }
                track.history.Add(new KeyValuePair<float, Vector2>(now, world));
                track.maxDistance = Mathf.Max(track.maxDistance, Vector2.Distance(track.startWorld, world));
                ScreenPosition = touch.position;
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    tracks.Remove(touch.fingerId);
                    if (touch.phase == TouchPhase.Ended)
                    {
                        ended.Add(new KeyValuePair<Track, Touch>(track, touch));
                    }
                }
            }
            foreach (int id in new List<int>(tracks.Keys))
            {
                if (!present.Contains(id))
                {
                    tracks.Remove(id);
                }
            }
            foreach (KeyValuePair<Track, Touch> e in ended)
            {
                ScreenPosition = e.Value.position;
                lastHit = new TouchHit2D(e.Key.startWorld);
                Released(e.Key, now);
            }
        }

        internal virtual void Released(Track track, float now)
        {
        }

        /// <summary>
        /// Only this object's own enabled BoxCollider2D shapes are tested here; TouchScript finds
        /// targets by raycasting through its layers.
        /// </summary>
        private bool HitsCollider(Vector2 world)
        {
            foreach (BoxCollider2D box in GetComponents<BoxCollider2D>())
            {
                if (!box.enabled)
                {
                    continue;
                }
                Vector3 local = transform.InverseTransformPoint(new Vector3(world.x, world.y, transform.position.z));
                Vector2 half = new Vector2(Mathf.Abs(box.size.x) * 0.5f, Mathf.Abs(box.size.y) * 0.5f);
                if (Mathf.Abs(local.x - box.offset.x) <= half.x && Mathf.Abs(local.y - box.offset.y) <= half.y)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class TapGesture : Gesture
    {
        /// <summary>
        /// Tap limits are fixed here (0.5 s, 0.3 world units); TouchScript's TapGesture exposes
        /// TimeLimit and DistanceLimit as settings.
        /// </summary>
        internal const float MaxTime = 0.5f;
        internal const float MaxDistance = 0.3f;

        public event EventHandler<EventArgs> Tapped;

        internal override void Released(Track track, float now)
        {
            if (now - track.startTime <= MaxTime && track.maxDistance < MaxDistance)
            {
                Tapped?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class FlickGesture : Gesture
    {
        /// <summary>
        /// Flick thresholds are fixed here, in world units; TouchScript's FlickGesture sets
        /// FlickTime and MinDistance as properties.
        /// </summary>
        internal const float Window = 0.3f;
        internal const float MinDistance = 0.5f;

        public event EventHandler<EventArgs> Flicked;

        internal override void Released(Track track, float now)
        {
            Vector2 end = track.history[track.history.Count - 1].Value;
            Vector2 from = end;
            foreach (KeyValuePair<float, Vector2> h in track.history)
            {
                if (now - h.Key <= Window)
                {
                    from = h.Value;
                    break;
                }
            }
            if (Vector2.Distance(from, end) > MinDistance)
            {
                Flicked?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
