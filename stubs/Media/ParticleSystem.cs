// Stand-in for Unity's ParticleSystem: no particles, only the play state (plays for main.duration unless looping).
namespace UnityEngine
{
    /// <summary>
    /// Play and Stop act on the child systems too unless withChildren is false, as in Unity. A
    /// system stops by itself main.duration seconds (scaled time) after Play unless main.loop.
    /// Stop stops at once (no particles linger). A system on an inactive object does not play;
    /// when its object becomes active it starts if main.playOnAwake. Defaults are Unity's:
    /// 5 s, looping, play on awake.
    /// </summary>
    public class ParticleSystem : Component
    {
        float durationValue = 5f;
        bool loopValue = true;
        bool playOnAwakeValue = true;
        Mesh shapeMesh;

        // Playback state is not serialized, so Instantiate does not copy it (readonly fields are skipped).
        sealed class Playback { public bool playing; public float elapsed; }
        readonly Playback run = new Playback();
        readonly Liveness liveness = new Liveness();

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }

            public float duration { get { return system.durationValue; } set { system.durationValue = Mathf.Max(0f, value); } }
            public bool loop { get { return system.loopValue; } set { system.loopValue = value; } }
            public bool playOnAwake { get { return system.playOnAwakeValue; } set { system.playOnAwakeValue = value; } }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem system) { this.system = system; }

            public Mesh mesh { get { return system.shapeMesh; } set { system.shapeMesh = value; } }
        }

        public MainModule main { get { return new MainModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        public bool isPlaying { get { Sync(); return run.playing && Liveness.IsLive(this); } }
        public bool isStopped { get { return !isPlaying; } }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren)) ps.PlaySelf();
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren)) { ps.Sync(); ps.StopSelf(); }
        }

        ParticleSystem[] Targets(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        void PlaySelf()
        {
            Sync();
            if (run.playing || !Liveness.IsLive(this)) return;
            run.playing = true;
            run.elapsed = 0f;
        }

        void StopSelf() { run.playing = false; run.elapsed = 0f; }

        void Sync()
        {
            if (!liveness.Appeared(this)) return;
            StopSelf();
            if (playOnAwakeValue) PlaySelf();
        }

        internal override void EngineUpdate()
        {
            Sync();
            if (!run.playing) return;
            run.elapsed += Time.deltaTime;
            if (!loopValue && run.elapsed >= durationValue) StopSelf();
        }
    }
}
