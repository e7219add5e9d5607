// Stand-in for Unity's Camera: an orthographic view mapping screen, viewport and world points; Camera.main is the active MainCamera.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2
    }

    public class Camera : Behaviour
    {
        private static readonly List<Camera> all = new List<Camera>();
        private float aspectValue;
        private bool aspectSet;

        public Camera()
        {
            all.Add(this);
        }

        // Orthographic by default: the stand-in projects only orthographic views.
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0.019607844f);
        public DepthTextureMode depthTextureMode { get; set; }

        public float aspect
        {
            // Until set, aspect follows the current screen size; once set it stays fixed, with no
            // ResetAspect here as Unity has.
            get => aspectSet ? aspectValue : Screen.height > 0 ? Screen.width / (float)Screen.height : 1f;
            set
            {
                aspectValue = value;
                aspectSet = true;
            }
        }

        public static Camera main
        {
            get
            {
                all.RemoveAll(c => !c.IsAlive);
                foreach (Camera c in all)
                {
                    if (c.enabledFlag && (object)c.owner != null && c.owner.activeInHierarchy && c.owner.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        private Vector3 ViewToWorld(float vx, float vy, float z)
        {
            float halfH = orthographicSize;
            float halfW = halfH * aspect;
            Vector3 local = new Vector3((vx * 2f - 1f) * halfW, (vy * 2f - 1f) * halfH, z);
            return transform.position + transform.rotation * local;
        }

        private Vector3 WorldToView(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float halfH = orthographicSize;
            float halfW = halfH * aspect;
            return new Vector3((local.x / halfW + 1f) / 2f, (local.y / halfH + 1f) / 2f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewToWorld(position.x / Screen.width, position.y / Screen.height, position.z);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToView(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position) => WorldToView(position);

        internal static void Reset() => all.Clear();
    }
}
