// Stand-in for the Unity engine's legacy animation: Animation, AnimationState and AnimationClip. Nothing
// moves; each state keeps which clip plays and for how long. A clip name that the scripts play, fade,
// queue or index without a clip given under it gets a blank placeholder clip of one second (missing art).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }

    public sealed class AnimationClip : Object
    {
        /// <summary>Seconds. The clips are missing art: a clip lasts 1 s unless the player sets its length.</summary>
        public float length = 1f;
        public float frameRate = 60f;
        public WrapMode wrapMode;
        /// <summary>
        /// A new clip is legacy in this stub; in Unity a clip made by script is not legacy until
        /// the script sets it so.
        /// </summary>
        public bool legacy = true;

        /// <summary>
        /// SetCurve and AddEvent drop what they are given in this stub; in Unity the curves animate
        /// the object and the events call the named functions.
        /// </summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { }
        public void AddEvent(AnimationEvent evt) { }
    }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
    }

    public sealed class AnimationState
    {
        internal float _fadeTarget = 1f, _fadeSpeed;
        internal bool _stopWhenFaded;

        public string name;
        public AnimationClip clip { get; internal set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float speed = 1f;
        public float time;
        public WrapMode wrapMode;
        public bool enabled;
        public float weight;
        public int layer;
        public AnimationBlendMode blendMode;

        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
            wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        internal void Start() { enabled = true; weight = 1f; _fadeSpeed = 0f; _stopWhenFaded = false; }

        internal void Halt() { enabled = false; time = 0f; _fadeSpeed = 0f; _stopWhenFaded = false; }

        internal void FadeTo(float target, float fadeLength, bool stop)
        {
            _fadeTarget = target;
            _stopWhenFaded = stop;
            _fadeSpeed = fadeLength > 0f ? Mathf.Max(Mathf.Abs(target - weight), 0.0001f) / fadeLength : 0f;
            if (fadeLength <= 0f) { weight = target; if (stop && target <= 0f) Halt(); }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        [SerializeField] AnimationClip m_Clip;
        [SerializeField] List<AnimationClip> m_Clips = new List<AnimationClip>();
        [SerializeField] List<string> m_ClipNames = new List<string>();
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        public bool animatePhysics;

        [NonSerialized] List<AnimationState> _states;
        [NonSerialized] List<KeyValuePair<AnimationState, PlayMode>> _queue = new List<KeyValuePair<AnimationState, PlayMode>>();
        [NonSerialized] int _activeFrame = -10;
        [NonSerialized] bool _touched;

        /// <summary>The default clip: the one that Play() and playAutomatically play.</summary>
        public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }

        List<AnimationState> States
        {
            get
            {
                if (_states == null)
                {
                    _states = new List<AnimationState>();
                    for (int i = 0; i < m_Clips.Count; i++) _states.Add(new AnimationState(m_ClipNames[i], m_Clips[i]));
                }
                return _states;
            }
        }

        AnimationState Find(string name) { return States.FirstOrDefault(s => s.name == name); }

        /// <summary>The state of that name; the default clip under its own name, or a blank placeholder when none was given.</summary>
        AnimationState State(string name)
        {
            var state = Find(name);
            if (state != null) return state;
            var given = m_Clip != null && m_Clip.name == name ? m_Clip : new AnimationClip { name = name };
            AddClip(given, name);
            return Find(name);
        }

        /// <summary>
        /// Unlike Unity, where this indexer gives null for a name with no clip, this stub makes a
        /// placeholder state, so it never gives null.
        /// </summary>
        public AnimationState this[string name] { get { return State(name); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) throw new NullReferenceException("Animation.AddClip: the clip is null.");
            RemoveClip(newName);
            m_Clips.Add(clip);
            m_ClipNames.Add(newName);
            States.Add(new AnimationState(newName, clip));
        }

        public void RemoveClip(string clipName)
        {
            int i = m_ClipNames.IndexOf(clipName);
            if (i >= 0) { m_Clips.RemoveAt(i); m_ClipNames.RemoveAt(i); }
            var state = Find(clipName);
            if (state != null) { States.Remove(state); _queue.RemoveAll(q => q.Key == state); }
        }

        public void RemoveClip(AnimationClip clip)
        {
            foreach (var s in States.Where(s => s.clip == clip).ToArray()) RemoveClip(s.name);
        }

        public AnimationClip GetClip(string name)
        {
            var state = Find(name);
            if (state != null) return state.clip;
            return m_Clip != null && m_Clip.name == name ? m_Clip : null;
        }

        public int GetClipCount() { return States.Count; }

        public bool isPlaying { get { return States.Any(s => s.enabled); } }

        public bool IsPlaying(string name)
        {
            var state = Find(name);
            return state != null && state.enabled;
        }

        AnimationState DefaultState()
        {
            if (m_Clip == null) return null;
            return States.FirstOrDefault(s => s.clip == m_Clip) ?? State(m_Clip.name);
        }

        public bool Play() { return Play(PlayMode.StopSameLayer); }

        public bool Play(PlayMode mode)
        {
            _touched = true;
            var state = DefaultState();
            if (state == null) return false;
            Play(state, mode);
            return true;
        }

        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        public bool Play(string animation, PlayMode mode)
        {
            _touched = true;
            // Always true in this stub, even for a name with no clip; Unity returns false when it
            // finds no state of that name.
            Play(State(animation), mode);
            return true;
        }

        void Play(AnimationState state, PlayMode mode)
        {
            StopOthers(state, mode, 0f);
            state.Start();
        }

        void StopOthers(AnimationState state, PlayMode mode, float fadeLength)
        {
            _queue.RemoveAll(q => mode == PlayMode.StopAll || q.Key.layer == state.layer);
            foreach (var s in States)
                if (s != state && s.enabled && (mode == PlayMode.StopAll || s.layer == state.layer))
                {
                    if (fadeLength > 0f) s.FadeTo(0f, fadeLength, true);
                    else s.Halt();
                }
        }

        public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }

        public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }

        /// <summary>The state plays at once and its weight rises; the others fade out and stop after fadeLength.</summary>
        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            _touched = true;
            var state = State(animation);
            if (fadeLength <= 0f) { Play(state, mode); return; }
            StopOthers(state, mode, fadeLength);
            if (!state.enabled) { state.enabled = true; state.weight = 0f; }
            state.FadeTo(1f, fadeLength, false);
        }

        public void Blend(string animation) { Blend(animation, 1f, 0.3f); }

        public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }

        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            _touched = true;
            var state = State(animation);
            if (!state.enabled) { state.enabled = true; state.weight = 0f; }
            state.FadeTo(targetWeight, fadeLength, false);
        }

        public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }

        public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }

        /// <summary>CompleteOthers: starts when nothing plays any more (at once if nothing plays now).</summary>
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
        {
            _touched = true;
            // The queued state is the named state itself; Unity queues a new clone of that state
            // and returns the clone, so one clip can play and wait at the same time.
            var state = State(animation);
            if (queue == QueueMode.PlayNow || !isPlaying) Play(state, mode);
            else _queue.Add(new KeyValuePair<AnimationState, PlayMode>(state, mode));
            return state;
        }

        public void Stop()
        {
            _touched = true;
            _queue.Clear();
            foreach (var s in States) s.Halt();
        }

        public void Stop(string name)
        {
            _touched = true;
            var state = Find(name);
            if (state == null) return;
            _queue.RemoveAll(q => q.Key == state);
            state.Halt();
        }

        public void Rewind() { foreach (var s in States) s.time = 0f; }

        public void Rewind(string name) { var state = Find(name); if (state != null) state.time = 0f; }

        /// <summary>
        /// Sample does nothing in this stub; in Unity it applies the states' current poses to the
        /// objects at once.
        /// </summary>
        public void Sample() { }

        public IEnumerator GetEnumerator() { return States.ToArray().GetEnumerator(); }

        WrapMode Mode(AnimationState s)
        {
            if (s.wrapMode != WrapMode.Default) return s.wrapMode;
            return wrapMode == WrapMode.Default ? WrapMode.Once : wrapMode;
        }

        // Each frame: playAutomatically on the first frame after activation (unless the scripts already
        // played or stopped something), then the playing states' time and fades, the ends, the queue.
        internal override void EngineUpdate()
        {
            bool fresh = _activeFrame != Time.frameCount - 1;
            _activeFrame = enabled ? Time.frameCount : -10;
            if (!enabled) return;
            if (fresh && !_touched && playAutomatically && m_Clip != null) Play();
            _touched = false;
            // Time always advances by the frame's delta, even with animatePhysics set, which in
            // Unity runs the animation in the physics loop instead.
            float dt = Time.deltaTime;
            foreach (var s in States.ToArray())
            {
                if (!s.enabled) continue;
                if (s._fadeSpeed > 0f)
                {
                    s.weight = Mathf.MoveTowards(s.weight, s._fadeTarget, s._fadeSpeed * dt);
                    if (s.weight == s._fadeTarget)
                    {
                        s._fadeSpeed = 0f;
                        if (s._stopWhenFaded && s.weight <= 0f) { s.Halt(); continue; }
                    }
                }
                s.time += dt * s.speed;
                var mode = Mode(s);
                if (mode == WrapMode.Once && (s.speed >= 0f ? s.time >= s.length : s.time <= 0f)) s.Halt();
            }
            while (_queue.Count > 0 && !isPlaying)
            {
                var next = _queue[0];
                _queue.RemoveAt(0);
                if (States.Contains(next.Key)) Play(next.Key, next.Value);
            }
        }
    }
}
