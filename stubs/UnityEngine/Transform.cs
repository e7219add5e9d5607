// Stand-in for Unity's Transform: the parent/child tree with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPos;
        private Quaternion localRot = Quaternion.identity;
        private Vector3 localScl = Vector3.one;
        private Vector3 eulerHint;
        private bool eulerHintValid = true;

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get => localPos;
            set => localPos = value;
        }

        public Quaternion localRotation
        {
            get => localRot;
            set
            {
                localRot = value;
                eulerHintValid = false;
            }
        }

        public Vector3 localScale
        {
            get => localScl;
            set => localScl = value;
        }

        public Vector3 localEulerAngles
        {
            get => eulerHintValid ? eulerHint : localRot.eulerAngles;
            set
            {
                localRot = Quaternion.Euler(value);
                eulerHint = new Vector3(Quaternion.Wrap(value.x), Quaternion.Wrap(value.y), Quaternion.Wrap(value.z));
                eulerHintValid = true;
            }
        }

        public Vector3 position
        {
            get => (object)parentTransform == null ? localPos : parentTransform.TransformPoint(localPos);
            set => localPos = (object)parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => (object)parentTransform == null ? localRot : parentTransform.rotation * localRot;
            set => localRotation = (object)parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => (object)parentTransform == null ? localEulerAngles : rotation.eulerAngles;
            set
            {
                if ((object)parentTransform == null)
                {
                    localEulerAngles = value;
                }
                else
                {
                    rotation = Quaternion.Euler(value);
                }
            }
        }

        /// <summary>
        /// Multiplies the scales axis by axis and ignores rotation, so a rotated child under a
        /// parent with unequal axis scales gets a different value than Unity's, which is derived
        /// from the world matrix.
        /// </summary>
        public Vector3 lossyScale => (object)parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl);

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p == (object)parentTransform)
            {
                return;
            }
            if ((object)p != null && ((object)p == this || p.IsChildOf(this)))
            {
                Debug.LogError("Cannot parent '" + name + "' under itself or one of its children.");
                return;
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            Quaternion oldLocalRot = localRot;
            Vector3 oldHint = eulerHint;
            bool oldHintValid = eulerHintValid;
            GameObject go = owner;
            bool wasAsset = go.isAsset;
            if ((object)parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else if (!wasAsset)
            {
                Engine.roots.Remove(go);
            }
            parentTransform = p;
            bool nowAsset = (object)p != null ? p.owner.isAsset : wasAsset;
            if (nowAsset != wasAsset)
            {
                foreach (GameObject g in go.Subtree())
                {
                    g.isAsset = nowAsset;
                }
            }
            if ((object)p != null)
            {
                p.children.Add(this);
            }
            else if (!nowAsset)
            {
                Engine.roots.Add(go);
            }
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                if (localRot == oldLocalRot)
                {
                    localRot = oldLocalRot;
                    eulerHint = oldHint;
                    eulerHintValid = oldHintValid;
                }
                Vector3 ps = (object)p == null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            Lifecycle.Refresh(go);
        }

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; (object)t != null; t = t.parentTransform)
            {
                if ((object)t == (object)p)
                {
                    return true;
                }
            }
            return false;
        }

        // Path of child names ("a/b"); inactive children count.
        public Transform Find(string n)
        {
            if (n == null)
            {
                return null;
            }
            if (n.Length == 0)
            {
                return this;
            }
            return FindPath(this, n.Split('/'), 0);
        }

        public Transform FindChild(string n) => Find(n);

        private static Transform FindPath(Transform from, string[] parts, int index)
        {
            if (index == parts.Length)
            {
                return from;
            }
            if (parts[index].Length == 0)
            {
                return FindPath(from, parts, index + 1);
            }
            foreach (Transform child in from.children)
            {
                if (child.owner.name == parts[index])
                {
                    Transform found = FindPath(child, parts, index + 1);
                    if ((object)found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPos + localRot * Vector3.Scale(localScl, p);
            return (object)parentTransform == null ? local : parentTransform.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = (object)parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRot) * (q - localPos);
            return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
        }

        public Vector3 TransformVector(Vector3 v)
        {
            Vector3 local = localRot * Vector3.Scale(localScl, v);
            return (object)parentTransform == null ? local : parentTransform.TransformVector(local);
        }

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
            {
                localRotation = localRot * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        internal void CopyLocalsFrom(Transform other)
        {
            localPos = other.localPos;
            localRot = other.localRot;
            localScl = other.localScl;
            eulerHint = other.eulerHint;
            eulerHintValid = other.eulerHintValid;
        }

        internal void AttachRaw(Transform child)
        {
            child.parentTransform = this;
            children.Add(child);
        }

        // As Unity's: walks the children by index, so reparenting while iterating skips some.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++)
            {
                yield return children[i];
            }
        }
    }
}
