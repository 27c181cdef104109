// Stand-in for the Unity engine (UnityEngine): a plain replacement written from what the game calls, so the game's code runs without Unity.
// This file: Sprite, AudioClip, AudioSource, the audio mixer, Camera, ParticleSystem, Animator, MeshRenderer and PlayableDirector,
// with no behaviour beyond what the callers read. Their clocks are the game time (Time.time).
using System;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        Sprite() { }
        public static Sprite Create(string name) => new Sprite { name = name };
    }

    public sealed class AudioClip : Object
    {
        public float length { get; }
        internal AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    // Play prints "play CLIP"; the source then plays for the clip's length of game time, or until stopped when it loops.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        [NonSerialized] bool playing;
        [NonSerialized] double start;
        [NonSerialized] float position;

        float Elapsed => (float)(EngineLoop.now - start);
        public bool isPlaying => playing && clip != null && (loop || Elapsed < clip.length);

        public void Play()
        {
            if (clip == null) return;
            if (!loop && position >= clip.length) position = 0f;
            start = EngineLoop.now - position;
            playing = true;
            EngineLoop.Print("play " + clip.name);
        }
        public void Stop() { playing = false; position = 0f; }
        public void Pause()
        {
            if (!playing) return;
            position = clip == null ? 0f : loop && clip.length > 0 ? Elapsed % clip.length : Math.Min(Elapsed, clip.length);
            playing = false;
        }
    }

    public class Camera : Behaviour
    {
        // The 750 x 1334 screen maps one to one onto the world.
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    // Emit and Play make it "play" for `duration` seconds of game time; `emitted` counts the emitted particles.
    public class ParticleSystem : Component
    {
        public int emitted;
        public float duration = 0.5f;
        public bool playOnAwake = true;
        [NonSerialized] double until = double.MinValue;
        public bool isPlaying => EngineLoop.now < until;
        public void Emit(int count) { emitted += count; until = Math.Max(until, EngineLoop.now + duration); }
        public void Play() => until = EngineLoop.now + duration;
        public void Stop() => until = double.MinValue;
        internal override void EngineActivate() { if (playOnAwake) Play(); }
        internal override void EngineDeactivate() => Stop();
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public float normalizedTime { get; internal set; }
    }

    // Remembers the last trigger; its state's normalized time is the time since the last Play/trigger over `length`.
    public class Animator : Behaviour
    {
        public string lastTrigger;
        public float length = 1f;
        [NonSerialized] double start;
        [NonSerialized] int hash;
        [NonSerialized] float offset;
        public bool isInitialized => awoken && go != null && go.activeInHierarchy;
        void Restart(int stateHash, float normalizedTime) { hash = stateHash; offset = normalizedTime; start = EngineLoop.now; }
        public void SetTrigger(string name) { lastTrigger = name; Restart(hash, 0f); }
        public void Play(int stateNameHash, int layer, float normalizedTime) => Restart(stateNameHash, normalizedTime);
        public void Rebind() { lastTrigger = null; Restart(0, 0f); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { fullPathHash = hash, normalizedTime = offset + (float)((EngineLoop.now - start) / length) };
        internal override void OnEnabled() => Restart(hash, 0f);
    }

    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public class MeshRenderer : Renderer { }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixerSnapshot : Object { }

    public class AudioMixer : Object
    {
        // The snapshot the last transition went to (the one with the greatest weight).
        public AudioMixerSnapshot current;
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            if (snapshots == null || snapshots.Length == 0) return;
            int best = 0;
            for (int i = 1; i < snapshots.Length && weights != null && i < weights.Length; i++) if (weights[i] > weights[best]) best = i;
            current = snapshots[best];
        }
    }
}

namespace UnityEngine.Playables
{
    // Plays for `duration` seconds of game time from when its object becomes active (playOnAwake), then stops and raises `stopped`.
    public class PlayableDirector : Behaviour
    {
        public double duration = 1.0;
        public double time;
        public bool playOnAwake = true;
        [NonSerialized] bool playing;
        public event Action<PlayableDirector> stopped;

        public void Play() => playing = true;
        public void Stop()
        {
            bool was = playing;
            playing = false;
            time = 0;
            if (was) stopped?.Invoke(this);
        }
        internal override void OnEnabled() { if (playOnAwake) Play(); }
        internal override void OnDisabled() { playing = false; time = 0; }
        internal override void EngineUpdate()
        {
            if (!playing) return;
            time += Time.deltaTime;
            if (time >= duration) Stop();
        }
    }
}
