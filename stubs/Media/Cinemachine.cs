// Stand-in for Cinemachine's virtual camera, smooth path and dolly cart: fields are kept, paths are straight lines between waypoints.
using System;

namespace Cinemachine
{
    using UnityEngine;

    [Serializable]
    public struct LensSettings
    {
        public float FieldOfView;
        public float OrthographicSize;
        public float NearClipPlane;
        public float FarClipPlane;
        public float Dutch;

        public static LensSettings Default
        {
            get { return new LensSettings { FieldOfView = 40f, OrthographicSize = 10f, NearClipPlane = 0.1f, FarClipPlane = 5000f }; }
        }
    }

    /// <summary>Holds its lens and targets; no brain drives a Unity Camera from it here.</summary>
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens = LensSettings.Default;
        public Transform m_Follow;
        public Transform m_LookAt;

        public Transform Follow { get { return m_Follow; } set { m_Follow = value; } }
        public Transform LookAt { get { return m_LookAt; } set { m_LookAt = value; } }
    }

    /// <summary>
    /// A path through waypoints. Path units: 0 is the first waypoint, 1 the second, ...; a looped
    /// path adds a last segment back to the first waypoint. Positions are in the path's local space,
    /// EvaluatePosition returns them through its transform.
    /// </summary>
    public abstract class CinemachinePathBase : MonoBehaviour
    {
        public enum PositionUnits { PathUnits, Distance, Normalized }

        public abstract bool Looped { get; }
        public abstract float MinPos { get; }
        public abstract float MaxPos { get; }
        public abstract Vector3 EvaluateLocalPosition(float pos);

        /// <summary>Clamps pos to [MinPos, MaxPos], or wraps it when the path is looped.</summary>
        public virtual float StandardizePos(float pos)
        {
            if (Looped && MaxPos > 0f)
            {
                pos %= MaxPos;
                return pos < 0f ? pos + MaxPos : pos;
            }
            return Mathf.Clamp(pos, MinPos, MaxPos);
        }

        public Vector3 EvaluatePosition(float pos) { return transform.TransformPoint(EvaluateLocalPosition(pos)); }

        /// <summary>Length of the path in world units.</summary>
        public float PathLength { get { return DistanceAt(MaxPos); } }

        public float StandardizeUnit(float pos, PositionUnits units)
        {
            if (units == PositionUnits.PathUnits) return StandardizePos(pos);
            float max = units == PositionUnits.Distance ? PathLength : 1f;
            if (Looped && max > 0f)
            {
                pos %= max;
                return pos < 0f ? pos + max : pos;
            }
            return Mathf.Clamp(pos, 0f, max);
        }

        public float ToNativePathUnits(float pos, PositionUnits units)
        {
            if (units == PositionUnits.PathUnits) return pos;
            float distance = StandardizeUnit(pos, units);
            if (units == PositionUnits.Normalized) distance *= PathLength;
            return PosAtDistance(distance);
        }

        public Vector3 EvaluatePositionAtUnit(float pos, PositionUnits units) { return EvaluatePosition(ToNativePathUnits(pos, units)); }

        float DistanceAt(float pos)
        {
            float total = 0f;
            for (int i = 0; i < Mathf.CeilToInt(pos); i++)
                total += Vector3.Distance(EvaluatePosition(i), EvaluatePosition(Mathf.Min(i + 1, pos)));
            return total;
        }

        float PosAtDistance(float distance)
        {
            float walked = 0f;
            for (int i = 0; i < Mathf.CeilToInt(MaxPos); i++)
            {
                float seg = Vector3.Distance(EvaluatePosition(i), EvaluatePosition(i + 1 > MaxPos ? MaxPos : i + 1));
                if (walked + seg >= distance) return seg > 0f ? i + (distance - walked) / seg : i;
                walked += seg;
            }
            return MaxPos;
        }
    }

    public class CinemachineSmoothPath : CinemachinePathBase
    {
        [Serializable]
        public struct Waypoint
        {
            public Vector3 position;
            public float roll;
        }

        public bool m_Looped;
        public Waypoint[] m_Waypoints = new Waypoint[0];

        public override bool Looped { get { return m_Looped; } }
        public override float MinPos { get { return 0f; } }

        public override float MaxPos
        {
            get
            {
                int count = m_Waypoints != null ? m_Waypoints.Length : 0;
                if (count < 2) return 0f;
                return m_Looped ? count : count - 1;
            }
        }

        /// <summary>Straight between the two waypoints around pos (no smoothing here).</summary>
        public override Vector3 EvaluateLocalPosition(float pos)
        {
            if (m_Waypoints == null || m_Waypoints.Length == 0) return Vector3.zero;
            int count = m_Waypoints.Length;
            pos = StandardizePos(pos);
            int i = Mathf.FloorToInt(pos);
            if (i >= count - 1 && !m_Looped) return m_Waypoints[count - 1].position;
            i %= count;
            return Vector3.Lerp(m_Waypoints[i].position, m_Waypoints[(i + 1) % count].position, pos - Mathf.Floor(pos));
        }
    }

    /// <summary>
    /// Each frame advances m_Position by m_Speed (in m_PositionUnits, Cinemachine's default
    /// Distance) and puts its transform's position on m_Path there. Only the position is set.
    /// </summary>
    public class CinemachineDollyCart : MonoBehaviour
    {
        public CinemachinePathBase m_Path;
        public CinemachinePathBase.PositionUnits m_PositionUnits = CinemachinePathBase.PositionUnits.Distance;
        public float m_Speed;
        public float m_Position;

        internal override void EngineUpdate()
        {
            if (m_Path == null) return;
            m_Position = m_Path.StandardizeUnit(m_Position + m_Speed * Time.deltaTime, m_PositionUnits);
            transform.position = m_Path.EvaluatePositionAtUnit(m_Position, m_PositionUnits);
        }
    }
}
