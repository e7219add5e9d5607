// Stand-in for Unity's Renderer, MeshRenderer, SpriteRenderer, LineRenderer and TextMesh: draw nothing, keep what is set on them.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [NonSerialized] private bool ownsMaterial;
        private Material shared;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        // Stand-in extra: the drawn size in local units; bounds scale it by the transform's lossy scale.
        public Vector3 localBoundsSize { get; set; } = new Vector3(1f, 1f, 0f);

        public Material sharedMaterial
        {
            get { return shared; }
            set
            {
                shared = value;
                ownsMaterial = false;
            }
        }

        public Material material
        {
            get
            {
                if (!ownsMaterial)
                {
                    shared = shared != null ? new Material(shared) : new Material();
                    ownsMaterial = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                ownsMaterial = true;
            }
        }

        /// <summary>
        /// Unity takes the bounds from the drawn mesh or sprite in world space. This stub always
        /// centres the box on the transform's position, and the size ignores rotation and the
        /// sprite.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 size = new Vector3(Mathf.Abs(scale.x * localBoundsSize.x), Mathf.Abs(scale.y * localBoundsSize.y), Mathf.Abs(scale.z * localBoundsSize.z));
                return new Bounds(transform.position, size);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public bool useWorldSpace { get; set; } = true;

        public void SetVertexCount(int count)
        {
            Array.Resize(ref positions, Math.Max(0, count));
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length)
            {
                throw new IndexOutOfRangeException("LineRenderer.SetPosition index out of bounds");
            }
            positions[index] = position;
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public float characterSize { get; set; } = 1f;
    }

    public class Sprite : Object
    {
        public Sprite(string name = "Sprite")
        {
            this.name = name;
        }
    }
}
