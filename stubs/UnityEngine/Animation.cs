// Stand-in for the Unity engine's legacy Animation and the navigation agent (UnityEngine.AI): a
// playing clip's time advances and its events are sent; an agent walks straight to its destination.
// Nothing is drawn and no path is searched. See README.md.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only Once and Loop exist, with Once as the zero value, so a new clip plays once; Unity's
    /// WrapMode also has Default, PingPong and ClampForever.
    /// </summary>
    public enum WrapMode
    {
        Once,
        Loop
    }

    public sealed class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public sealed class AnimationClip : Object
    {
        private readonly List<AnimationEvent> clipEvents = new List<AnimationEvent>();

        public float length;
        public WrapMode wrapMode;

        public AnimationEvent[] events
        {
            get { return clipEvents.ToArray(); }
            set
            {
                clipEvents.Clear();
                if (value != null) clipEvents.AddRange(value);
            }
        }

        public void AddEvent(AnimationEvent evt) => clipEvents.Add(evt);
    }

    public sealed class AnimationState
    {
        public AnimationClip clip { get; internal set; }
    }

    public sealed class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        private float playTime;

        public AnimationClip clip;

        /// <summary>Host: the clip playing now, or null.</summary>
        public AnimationClip playing { get; private set; }

        /// <summary>Host: adds a clip under a name.</summary>
        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState { clip = clip };
        }

        public AnimationClip GetClip(string name) => states.TryGetValue(name, out var state) ? state.clip : null;

        public AnimationState this[string name] => states.TryGetValue(name, out var state) ? state : null;

        public bool Play()
        {
            playing = clip;
            playTime = 0f;
            return clip != null;
        }

        public void Stop()
        {
            playing = null;
        }

        /// <summary>Switches to the named clip at once; there is no blending.</summary>
        public void CrossFade(string animation)
        {
            if (playing == GetClip(animation)) return;
            playing = GetClip(animation);
            playTime = 0f;
        }

        internal void Advance(float deltaTime)
        {
            if (playing == null || deltaTime <= 0f) return;
            AnimationClip current = playing;
            float from = playTime;
            playTime += deltaTime;
            Fire(current, from, playTime);
            while (playing == current && current.wrapMode == WrapMode.Loop && current.length > 0f && playTime >= current.length)
            {
                playTime -= current.length;
                Fire(current, -1f, playTime);
            }
            if (playing == current && current.wrapMode != WrapMode.Loop && playTime >= current.length) playing = null;
        }

        private void Fire(AnimationClip current, float from, float to)
        {
            foreach (var evt in current.events.Where(e => e.time > from && e.time <= to))
            {
                if (playing == current) gameObject.SendMessage(evt.functionName);
            }
        }
    }
}

namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour
    {
        private Vector3? destination;

        public float speed = 3.5f;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            // Always true, since no path is searched; Unity's agent can return false when the
            // request fails.
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            destination = null;
            return true;
        }

        internal void Advance(float deltaTime)
        {
            if (destination == null) return;
            Vector3 toTarget = destination.Value - transform.position;
            float step = speed * deltaTime;
            // Full speed from the first step, with no acceleration and no turning toward the
            // target, both of which Unity's agent does by default.
            transform.position = toTarget.magnitude <= step ? destination.Value : transform.position + toTarget.normalized * step;
        }
    }
}
