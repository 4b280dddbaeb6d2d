// Stand-in for Unity's UnityEngine.Playables (PlayableDirector, PlayState, PlayableAsset) and Timeline's TimelineAsset: no tracks run, only the director's clock.
using System;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1 }

    public abstract class PlayableAsset : ScriptableObject
    {
        public virtual double duration { get { return 0d; } }
    }

    /// <summary>
    /// Play runs the asset's duration on scaled game time, then stops (time back to 0) and raises
    /// stopped. With no playableAsset, or on an inactive or disabled director, Play does nothing.
    /// When the director becomes live (first time, or enabled again) it plays if playOnAwake
    /// (Unity's default, true).
    /// </summary>
    public class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset;
        public bool playOnAwake = true;

        // Playback state is not serialized, so Instantiate does not copy it (readonly fields are skipped).
        sealed class Playback { public bool running; public double time; }
        readonly Playback run = new Playback();
        readonly Liveness liveness = new Liveness();

        public event Action<PlayableDirector> stopped;

        public PlayState state
        {
            get { Sync(); return run.running && Liveness.IsLive(this) ? PlayState.Playing : PlayState.Paused; }
        }

        public void Play()
        {
            Sync();
            if (playableAsset == null || !Liveness.IsLive(this)) return;
            run.running = true;
        }

        public void Stop()
        {
            Sync();
            bool was = run.running;
            run.running = false;
            run.time = 0d;
            if (was) stopped?.Invoke(this);
        }

        void Sync()
        {
            if (!liveness.Appeared(this)) return;
            run.running = false;
            run.time = 0d;
            if (playOnAwake) Play();
        }

        internal override void EngineUpdate()
        {
            Sync();
            if (!run.running) return;
            run.time += Time.deltaTime;
            if (playableAsset == null || run.time >= playableAsset.duration) Stop();
        }
    }
}

namespace UnityEngine.Timeline
{
    /// <summary>A timeline whose length is fixedDuration seconds (no tracks).</summary>
    public class TimelineAsset : Playables.PlayableAsset
    {
        public double fixedDuration { get; set; }
        public override double duration { get { return fixedDuration; } }
    }
}
