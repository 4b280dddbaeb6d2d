// Stand-in for Cinemachine's brain, virtual camera, smooth path and dolly cart: fields are kept, the brain
// gives its Unity Camera the live virtual camera's pose and lens, paths are straight lines between waypoints.
namespace Cinemachine
{
    using UnityEngine;

    public struct LensSettings
    {
        public float FieldOfView;
        public float NearClipPlane;
    }

    /// <summary>
    /// Holds its lens and targets; a CinemachineBrain whose Camera shows its layer puts that Camera
    /// on it (it neither follows nor aims by itself).
    /// </summary>
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens = new LensSettings { FieldOfView = 40f, NearClipPlane = 0.1f };

        public Transform Follow { get; set; }
        public Transform LookAt { get; set; }

        static int enables;
        internal int enabledOrder;

        void OnEnable() { enabledOrder = ++enables; }
    }

    /// <summary>
    /// On a Unity Camera: after the frame's LateUpdates, the Camera takes the position, rotation and
    /// lens (field of view, near plane) of the live virtual camera, the enabled one on an active
    /// object whose layer the Camera's culling mask shows; the most recently enabled where several do.
    /// </summary>
    public class CinemachineBrain : MonoBehaviour
    {
        internal override void EngineLateUpdate()
        {
            Camera cam = GetComponent<Camera>();
            if (cam == null) return;
            CinemachineVirtualCamera live = null;
            foreach (CinemachineVirtualCamera vcam in FindObjectsOfType<CinemachineVirtualCamera>())
            {
                if (!vcam.isActiveAndEnabled || (cam.cullingMask & (1 << vcam.gameObject.layer)) == 0) continue;
                if (live == null || vcam.enabledOrder > live.enabledOrder) live = vcam;
            }
            if (live == null) return;
            transform.position = live.transform.position;
            transform.rotation = live.transform.rotation;
            cam.fieldOfView = live.m_Lens.FieldOfView;
            cam.nearClipPlane = live.m_Lens.NearClipPlane;
        }
    }

    /// <summary>A path; positions on it are in path units only (0 is the first waypoint, 1 the second, ...).</summary>
    public abstract class CinemachinePathBase : MonoBehaviour
    {
        public enum PositionUnits { PathUnits }

        /// <summary>The world position at pos path units.</summary>
        public abstract Vector3 EvaluatePosition(float pos);
    }

    /// <summary>
    /// Straight lines between the waypoints (in the path's local space, returned through its
    /// transform). pos is clamped to the path, or wrapped when m_Looped, which adds a last segment
    /// back to the first waypoint.
    /// </summary>
    public class CinemachineSmoothPath : CinemachinePathBase
    {
        public struct Waypoint
        {
            public Vector3 position;
        }

        public bool m_Looped;
        public Waypoint[] m_Waypoints = new Waypoint[0];

        public override Vector3 EvaluatePosition(float pos)
        {
            int count = m_Waypoints != null ? m_Waypoints.Length : 0;
            Vector3 local = Vector3.zero;
            if (count > 0)
            {
                float max = count < 2 ? 0f : (m_Looped ? count : count - 1);
                if (m_Looped && max > 0f)
                {
                    pos %= max;
                    if (pos < 0f) pos += max;
                }
                else pos = Mathf.Clamp(pos, 0f, max);
                int i = Mathf.FloorToInt(pos);
                if (i >= count - 1 && !m_Looped) local = m_Waypoints[count - 1].position;
                else local = Vector3.Lerp(m_Waypoints[i % count].position, m_Waypoints[(i + 1) % count].position, pos - i);
            }
            return transform.TransformPoint(local);
        }
    }

    /// <summary>Each frame puts its transform's position on m_Path at m_Position (path units). Only the position is set.</summary>
    public class CinemachineDollyCart : MonoBehaviour
    {
        public CinemachinePathBase m_Path;
        public CinemachinePathBase.PositionUnits m_PositionUnits;
        public float m_Position;

        internal override void EngineUpdate()
        {
            if (m_Path != null) transform.position = m_Path.EvaluatePosition(m_Position);
        }
    }
}
