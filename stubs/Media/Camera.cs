// Stand-in for Unity's Camera: draws nothing; keeps its settings and does the perspective projection math.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public int cullingMask = -1;

        /// <summary>Normalized viewport rectangle.</summary>
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
        }

        public float aspect { get { Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; } }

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
