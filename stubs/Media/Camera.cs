// Stand-in for Unity's Camera: draws nothing; keeps its settings and does the perspective projection math.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;

        Rect viewport = new Rect(0f, 0f, 1f, 1f);

        /// <summary>Normalized viewport rectangle, clamped to [0,1] as Unity does.</summary>
        public Rect rect
        {
            get { return viewport; }
            set
            {
                float xMin = Mathf.Clamp01(value.x), yMin = Mathf.Clamp01(value.y);
                float xMax = Mathf.Clamp01(value.x + value.width), yMax = Mathf.Clamp01(value.y + value.height);
                viewport = new Rect(xMin, yMin, Mathf.Max(0f, xMax - xMin), Mathf.Max(0f, yMax - yMin));
            }
        }

        public Rect pixelRect
        {
            get { return new Rect(viewport.x * Screen.width, viewport.y * Screen.height, viewport.width * Screen.width, viewport.height * Screen.height); }
        }

        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public float aspect { get { Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; } }

        /// <summary>The first enabled camera tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera")); }
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        /// <summary>A ray from the near plane through the given screen pixel, in world space.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Rect p = pixelRect;
            float vx = p.width > 0f ? (position.x - p.x) / p.width : 0.5f;
            float vy = p.height > 0f ? (position.y - p.y) / p.height : 0.5f;
            float tanHalf = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var local = new Vector3((2f * vx - 1f) * tanHalf * aspect, (2f * vy - 1f) * tanHalf, 1f);
            Quaternion rot = transform.rotation;
            Vector3 origin = transform.position + rot * (local * nearClipPlane);
            return new Ray(origin, (rot * local).normalized);
        }
    }
}
