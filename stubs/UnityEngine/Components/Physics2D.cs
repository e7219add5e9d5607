// Stand-in for Unity's Collider2D, BoxCollider2D and Physics2D: box colliders kept in a list and a point query over them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }

        protected internal override void EngineAwake()
        {
            Physics2D.Register(this);
        }

        protected internal override void EngineDestroy()
        {
            Physics2D.Unregister(this);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        internal bool Contains(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            Vector2 half = new Vector2(Mathf.Abs(size.x) * 0.5f, Mathf.Abs(size.y) * 0.5f);
            return Mathf.Abs(local.x - offset.x) <= half.x && Mathf.Abs(local.y - offset.y) <= half.y;
        }
    }

    public static class Physics2D
    {
        private static readonly Vector2 DefaultGravity = new Vector2(0f, -9.81f);
        private static readonly List<Collider2D> colliders = new List<Collider2D>();

        public static Vector2 gravity { get; set; } = DefaultGravity;

        internal static void Register(Collider2D collider)
        {
            if (!colliders.Contains(collider))
            {
                colliders.Add(collider);
            }
        }

        internal static void Unregister(Collider2D collider)
        {
            colliders.Remove(collider);
        }

        internal static void Reset()
        {
            colliders.Clear();
            gravity = DefaultGravity;
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            return OverlapPoint(point, layerMask, float.NegativeInfinity, float.PositiveInfinity);
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask, float minDepth, float maxDepth)
        {
            colliders.RemoveAll(c => c == null);
            BoxCollider2D best = null;
            float bestZ = 0f;
            foreach (Collider2D collider in colliders)
            {
                // Only BoxCollider2D shapes are tested here, so any other Collider2D never
                // matches; Unity tests every collider shape.
                BoxCollider2D box = collider as BoxCollider2D;
                if (box == null || !box.enabled || !box.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if ((layerMask & (1 << box.gameObject.layer)) == 0)
                {
                    continue;
                }
                float z = box.transform.position.z;
                if (z < minDepth || z > maxDepth || !box.Contains(point))
                {
                    continue;
                }
                if (best == null || z < bestZ)
                {
                    best = box;
                    bestZ = z;
                }
            }
            return best;
        }
    }
}
