// Stand-in for Unity's Camera (UnityEngine): main/mainCamera/allCameras, perspective (field of view 60)
// or orthographic projection over the Screen size, and the point conversions between world, screen
// and viewport space, ScreenPointToRay.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        /// <summary>Viewport rectangle in normalized screen coordinates.</summary>
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras) if (c.tag == "MainCamera") return c;
                return null;
            }
        }

        public static Camera mainCamera { get { return main; } }

        /// <summary>Enabled cameras on active scene objects.</summary>
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (GameObject go in GameObject.LiveActive)
                    foreach (Component c in go.Components)
                        if (c is Camera && !c.IsDestroyed && ((Camera)c).enabled) list.Add((Camera)c);
                return list.ToArray();
            }
        }

        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
        }

        public float pixelWidth { get { return rect.width * Screen.width; } }
        public float pixelHeight { get { return rect.height * Screen.height; } }
        public float aspect { get { return pixelHeight == 0f ? 1f : pixelWidth / pixelHeight; } }

        /// <summary>Half the view's width and height at distance 1 (perspective) or in world units (orthographic).</summary>
        void HalfExtents(out float hw, out float hh)
        {
            hh = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            hw = hh * aspect;
        }

        /// <summary>Screen pixels (x, y) and the distance in front of the camera (z).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float hw, hh;
            HalfExtents(out hw, out hh);
            float d = orthographic ? 1f : local.z;
            if (d == 0f) d = 1e-6f;
            return new Vector3((local.x / (d * hw) + 1f) * 0.5f, (local.y / (d * hh) + 1f) * 0.5f, local.z);
        }

        /// <summary>The world point at screen pixel (x, y), z world units in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect r = pixelRect;
            float vx = r.width == 0f ? 0f : (position.x - r.x) / r.width;
            float vy = r.height == 0f ? 0f : (position.y - r.y) / r.height;
            return ViewportToWorldPoint(new Vector3(vx, vy, position.z));
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hw, hh;
            HalfExtents(out hw, out hh);
            float d = orthographic ? 1f : position.z;
            Vector3 local = new Vector3((position.x * 2f - 1f) * hw * d, (position.y * 2f - 1f) * hh * d, position.z);
            Transform t = transform;
            return t.position + t.rotation * local;
        }

        /// <summary>A ray from the near plane through the screen point (along forward when orthographic).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.forward : (origin - transform.position).normalized;
            return new Ray(origin, dir);
        }
    }
}
