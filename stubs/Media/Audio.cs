// Stand-in for Unity's AudioSource, AudioClip and UnityEngine.Audio.AudioMixer: no sound, only the playback state.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A clip is only a name and a length (lengthSamples / frequency seconds).</summary>
    public sealed class AudioClip : Object
    {
        AudioClip() { }

        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    /// <summary>
    /// Plays its clip for the clip's length (a looping source keeps playing). Audio runs on its own
    /// clock in Unity, so playback advances by unscaled time. A disabled or inactive source does not
    /// play; when it becomes live (first time, or enabled again) it starts its clip if playOnAwake.
    /// Assigning another clip stops it, as in Unity.
    /// </summary>
    public class AudioSource : Behaviour
    {
        AudioClip clipValue;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        float volumeValue = 1f;

        // Playback state is not serialized, so Instantiate does not copy it (readonly fields are skipped).
        sealed class Playback { public bool playing; public float delay, position; }
        readonly Playback run = new Playback();
        readonly Liveness liveness = new Liveness();

        public float volume { get { return volumeValue; } set { volumeValue = Mathf.Clamp01(value); } }

        public AudioClip clip
        {
            get { return clipValue; }
            set
            {
                if (value != clipValue) { run.playing = false; run.position = run.delay = 0f; }
                clipValue = value;
            }
        }

        public bool isPlaying { get { Sync(); return run.playing && Liveness.IsLive(this); } }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            Sync();
            if (clip == null || !Liveness.IsLive(this)) return;
            run.playing = true;
            run.position = 0f;
            run.delay = Mathf.Max(0f, delay);
        }

        public void Stop()
        {
            Sync();
            run.playing = false;
            run.position = 0f;
            run.delay = 0f;
        }

        void Sync()
        {
            if (!liveness.Appeared(this)) return;
            run.playing = false;
            run.position = run.delay = 0f;
            if (playOnAwake) Play();
        }

        internal override void EngineUpdate()
        {
            Sync();
            if (!run.playing) return;
            if (clip == null) { Stop(); return; }
            float dt = Time.unscaledDeltaTime;
            if (run.delay > 0f)
            {
                run.delay -= dt;
                if (run.delay > 0f) return;
                dt = -run.delay;
                run.delay = 0f;
            }
            run.position += dt;
            if (run.position < clip.length) return;
            if (loop && clip.length > 0f) run.position %= clip.length;
            else Stop();
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>
    /// Keeps the float parameters it was made to expose; SetFloat/GetFloat return false for any
    /// other name, as Unity does for a parameter that is not exposed.
    /// </summary>
    public class AudioMixer : Object
    {
        readonly HashSet<string> exposed;
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public AudioMixer(params string[] exposedParameters) { exposed = new HashSet<string>(exposedParameters); }

        public bool SetFloat(string name, float value)
        {
            if (!exposed.Contains(name)) return false;
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            values.TryGetValue(name, out value);
            return exposed.Contains(name);
        }
    }
}
