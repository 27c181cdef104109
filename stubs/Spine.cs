// Stand-in for the Spine runtime (Spine, Spine.Unity): a plain replacement written from what the game calls, so the game's code runs without Spine.
// Nothing is drawn: an animation is a name and a length of game time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public string Name { get; }
        public float Duration { get; }
        internal Animation(string name, float duration) { Name = name; Duration = duration; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public int TrackIndex { get; internal set; }
        public bool Loop { get; internal set; }
        public float TrackTime { get; internal set; }
        internal int completions;
    }

    public class Skeleton
    {
        public void SetToSetupPose() { }
    }

    // Complete is raised when an animation reaches its end: once for a non-looping one, at each loop's end for a looping one.
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public event TrackEntryDelegate Complete;
        readonly Func<float> length;
        readonly SortedDictionary<int, TrackEntry> tracks = new SortedDictionary<int, TrackEntry>();

        internal AnimationState(Func<float> length) { this.length = length; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) =>
            tracks[trackIndex] = new TrackEntry { Animation = new Animation(animationName, length()), TrackIndex = trackIndex, Loop = loop };

        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out var e) ? e : null;
        public void ClearTracks() => tracks.Clear();
        internal void ClearTrack(int trackIndex) => tracks.Remove(trackIndex);

        internal void Update(float delta)
        {
            foreach (var e in tracks.Values.ToArray())
            {
                e.TrackTime += delta;
                float d = e.Animation.Duration;
                while ((e.Loop || e.completions == 0) && e.TrackTime >= d * (e.completions + 1) && GetCurrent(e.TrackIndex) == e)
                {
                    e.completions++;
                    Complete?.Invoke(e);
                    if (d <= 0f) break;
                }
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        // Host settings: how long every animation lasts, and whether setting AnimationName loops it.
        public float animationLength = 1f;
        public bool loop = true;
        [SerializeField] string _animationName;
        [NonSerialized] readonly Spine.AnimationState state;
        [NonSerialized] readonly Skeleton skeleton = new Skeleton();

        public SkeletonAnimation() { state = new Spine.AnimationState(() => animationLength); }

        public Spine.AnimationState AnimationState => state;
        public Skeleton Skeleton => skeleton;

        // The name of the animation on track 0; setting it starts that animation.
        public string AnimationName
        {
            get => state.GetCurrent(0)?.Animation.Name;
            set
            {
                var cur = state.GetCurrent(0);
                if (cur != null && cur.Animation.Name == value && cur.Loop == loop) return;
                _animationName = value;
                if (string.IsNullOrEmpty(value)) state.ClearTrack(0); else state.SetAnimation(0, value, loop);
            }
        }

        public void ClearState() { state.ClearTracks(); skeleton.SetToSetupPose(); }

        internal override void OnAwake()
        {
            if (!string.IsNullOrEmpty(_animationName) && state.GetCurrent(0) == null) state.SetAnimation(0, _animationName, loop);
            base.OnAwake();
        }

        internal override void EngineUpdate()
        {
            base.EngineUpdate();
            state.Update(Time.deltaTime);
        }
    }
}
