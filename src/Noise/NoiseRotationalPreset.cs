/*
 * An asset created from the Noise menu that holds one NoiseProperties setting each for yaw, pitch
 * and roll. The Yaw, Pitch and Roll properties expose them read-only, while the public fields stay
 * editable in the inspector.
 */
using System;
using UnityEngine;

namespace Noise
{
    /// <summary>
    /// Stores a NoiseRotationalPreset that features multiple NoiseProperties assigned to Yaw, Pitch and/or Roll.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "NoiseRotationalPreset", menuName = "Noise/NoiseRotationalPreset", order = 1)]
    public class NoiseRotationalPreset : ScriptableObject
    {
        public NoiseProperties yawProps;
        public NoiseProperties pitchProps;
        public NoiseProperties rollProps;

        public NoiseRotationalPreset()
        {

        }

        public NoiseProperties Yaw
        {
            get
            { return yawProps; }
        }
        public NoiseProperties Pitch
        {
            get
            { return pitchProps; }
        }
        public NoiseProperties Roll
        {
            get
            { return rollProps; }
        }
    }
}
