// Stand-in for the Unity engine (UnityEngine.dll): Animation, clips, states, events and curves (clips run in game time and fire their events; nothing moves), and audio (plays nothing).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }
    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1, BasedOnClipBounds = 2, BasedOnUserBounds = 3 }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;
        public int tangentMode;

        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; tangentMode = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; tangentMode = 0;
        }
    }

    [Serializable]
    public sealed class AnimationCurve
    {
        List<Keyframe> m_Keys = new List<Keyframe>();

        public WrapMode preWrapMode { get; set; }
        public WrapMode postWrapMode { get; set; }

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set { m_Keys = new List<Keyframe>(value ?? new Keyframe[0]); m_Keys.Sort(delegate(Keyframe a, Keyframe b) { return a.time.CompareTo(b.time); }); }
        }
        public int length { get { return m_Keys.Count; } }
        public Keyframe this[int index] { get { return m_Keys[index]; } }

        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < m_Keys.Count && m_Keys[i].time < key.time) i++;
            if (i < m_Keys.Count && m_Keys[i].time == key.time) return -1;
            m_Keys.Insert(i, key);
            return i;
        }
        public void RemoveKey(int index) { m_Keys.RemoveAt(index); }

        public float Evaluate(float time)
        {
            if (m_Keys.Count == 0) return 0f;
            // Outside the keys the value is held at the first or last key's value; preWrapMode and
            // postWrapMode are ignored here, while Unity loops or ping-pongs the curve by them.
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            Keyframe last = m_Keys[m_Keys.Count - 1];
            if (time >= last.time) return last.value;
            for (int i = 0; i < m_Keys.Count - 1; i++)
            {
                Keyframe a = m_Keys[i], b = m_Keys[i + 1];
                if (time > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0f) return b.value;
                float t = (time - a.time) / dt;
                float t2 = t * t, t3 = t2 * t;
                return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
                     + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
            }
            return last.value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
        public int intParameter { get; set; }
        public float floatParameter { get; set; }
        public string stringParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public SendMessageOptions messageOptions { get; set; }
        public AnimationState animationState { get; internal set; }
        public AnimationEvent() { functionName = ""; stringParameter = ""; }
    }

    public sealed class AnimationClip : Object
    {
        float m_Length;
        List<AnimationEvent> m_Events = new List<AnimationEvent>();

        public float frameRate { get; set; }
        public WrapMode wrapMode { get; set; }
        public Bounds localBounds { get; set; }
        public float length { get { return m_Length; } }

        public AnimationClip() { frameRate = 60f; m_Name = ""; }

        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
            set { m_Events = new List<AnimationEvent>(value ?? new AnimationEvent[0]); }
        }
        public void AddEvent(AnimationEvent evt)
        {
            m_Events.Add(evt);
            m_Events.Sort(delegate(AnimationEvent a, AnimationEvent b) { return a.time.CompareTo(b.time); });
        }
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            // Only the clip's length grows, to the curve's last key time; the curve is neither
            // stored nor applied, so nothing moves, unlike Unity, which animates the named
            // property.
            if (curve != null && curve.length > 0) m_Length = Math.Max(m_Length, curve[curve.length - 1].time);
        }
        /// <summary>
        /// Resets only the length, since no curves are kept.
        /// </summary>
        public void ClearCurves() { m_Length = 0f; }
        public void EnsureQuaternionContinuity() { }
    }

    [Serializable]
    public sealed class AnimationState
    {
        internal bool m_Fresh;

        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public bool enabled { get; set; }
        public float time { get; set; }
        public float speed { get; set; }
        public int layer { get; set; }
        public float weight { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
        public float normalizedSpeed
        {
            get { return length > 0f ? speed / length : speed; }
            set { speed = value * length; }
        }

        public AnimationState() { speed = 1f; }

        public void AddMixingTransform(Transform mix) { }
        public void AddMixingTransform(Transform mix, bool recursive) { }
        public void RemoveMixingTransform(Transform mix) { }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        static readonly List<Animation> s_Playing = new List<Animation>();

        List<AnimationState> m_States = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }
        public AnimationCullingType cullingType { get; set; }
        public Bounds localBounds { get; set; }

        public Animation() { playAutomatically = true; }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in m_States) if (s.name == name) return s;
                return null;
            }
        }

        public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }
        public int GetClipCount() { return m_States.Count; }
        public AnimationClip GetClip(string name)
        {
            AnimationState s = this[name];
            return s != null ? s.clip : null;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) { Debug.LogError("AddClip: the clip is null"); return; }
            AnimationState s = this[newName];
            if (s == null)
            {
                s = new AnimationState();
                s.name = newName;
                m_States.Add(s);
            }
            s.clip = clip;
            s.wrapMode = clip.wrapMode;
            s.weight = 1f;
        }
        /// <summary>
        /// The frame range is ignored and the whole clip is added, unlike Unity, which makes a clip
        /// of just those frames.
        /// </summary>
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) { AddClip(clip, newName); }
        public void RemoveClip(string clipName) { m_States.RemoveAll(delegate(AnimationState s) { return s.name == clipName; }); }
        public void RemoveClip(AnimationClip clip) { m_States.RemoveAll(delegate(AnimationState s) { return s.clip == clip; }); }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_States) if (s.enabled) return true;
                return false;
            }
        }
        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.enabled;
        }

        public bool Play() { return Play(PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode)
        {
            if (clip == null) return false;
            foreach (AnimationState s in m_States) if (s.clip == clip) return Play(s.name, mode);
            AddClip(clip, clip.name);
            return Play(clip.name, mode);
        }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState s in m_States)
                if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer)) Stop(s);
            if (!state.enabled)
            {
                state.enabled = true;
                state.time = 0f;
                state.m_Fresh = true;
            }
            state.weight = 1f;
            if (!s_Playing.Contains(this)) s_Playing.Add(this);
            return true;
        }
        /// <summary>
        /// Switches at once with no fade; fadeLength is ignored, where Unity fades the weights over
        /// it.
        /// </summary>
        public void CrossFade(string animation) { Play(animation, PlayMode.StopSameLayer); }
        public void CrossFade(string animation, float fadeLength) { Play(animation, PlayMode.StopSameLayer); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
        public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
        public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }
        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            AnimationState s = this[animation];
            if (s == null) return;
            if (!s.enabled) { s.enabled = true; s.time = 0f; s.m_Fresh = true; }
            // The target weight is set at once; fadeLength has no effect here, unlike Unity, which
            // fades toward it.
            s.weight = targetWeight;
            if (!s_Playing.Contains(this)) s_Playing.Add(this);
        }
        public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
        public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
        {
            // Plays at once instead of waiting for the others to finish, and returns the named
            // state itself, where Unity queues a copy of the state and returns that copy.
            Play(animation, mode);
            return this[animation];
        }

        public void Stop()
        {
            foreach (AnimationState s in m_States) Stop(s);
        }
        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null) Stop(s);
        }
        static void Stop(AnimationState s)
        {
            s.enabled = false;
            s.time = 0f;
        }
        public void Rewind() { foreach (AnimationState s in m_States) s.time = 0f; }
        public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }
        public void Sample() { }

        internal static void TickAll(float dt)
        {
            foreach (Animation a in s_Playing.ToArray())
            {
                if (a.m_Destroyed || !a.isPlaying) { s_Playing.Remove(a); continue; }
                if (!a.enabled || !a.gameObject.activeInHierarchy) continue;
                a.Tick(dt);
            }
        }

        internal static void ResetAll() { s_Playing.Clear(); }

        void Tick(float dt)
        {
            foreach (AnimationState s in m_States.ToArray())
            {
                if (!s.enabled || m_Destroyed) continue;
                float prev = s.time;
                bool fresh = s.m_Fresh;
                s.m_Fresh = false;
                s.time = prev + dt * s.speed;
                float length = s.length;
                WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                FireEvents(s, prev, Math.Min(s.time, length), fresh);
                if (s.time < length) continue;
                // PingPong wraps like Loop and runs forward again from the start, where Unity
                // plays it back and forth.
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
                {
                    s.time = length > 0f ? s.time % length : 0f;
                    s.m_Fresh = true;
                }
                else if (mode == WrapMode.ClampForever) s.time = length;
                else Stop(s);
            }
        }

        void FireEvents(AnimationState s, float from, float to, bool includeStart)
        {
            if (s.clip == null) return;
            foreach (AnimationEvent e in s.clip.events)
            {
                if (e.time > to || e.time < from || (e.time == from && !includeStart)) continue;
                e.animationState = s;
                SendEvent(e);
                if (m_Destroyed || gameObject.m_Destroyed) return;
            }
        }

        // Unity hands the function the event itself, or the one parameter its signature asks for.
        void SendEvent(AnimationEvent e)
        {
            bool got = false;
            foreach (Component c in gameObject.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                MethodInfo m = Host.FindMethod(mb.GetType(), e.functionName, e, true);
                if (m == null) m = Host.FindMethod(mb.GetType(), e.functionName, null, true);
                if (m == null) continue;
                got = true;
                object arg = null;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1)
                {
                    Type t = ps[0].ParameterType;
                    if (t == typeof(AnimationEvent)) arg = e;
                    else if (t == typeof(int)) arg = e.intParameter;
                    else if (t == typeof(float)) arg = e.floatParameter;
                    else if (t == typeof(string)) arg = e.stringParameter;
                    else if (typeof(Object).IsAssignableFrom(t)) arg = e.objectReferenceParameter;
                    else if (t.IsEnum) arg = Enum.ToObject(t, e.intParameter);
                }
                Host.CallMethod(mb, m, arg);
            }
            if (!got && e.messageOptions == SendMessageOptions.RequireReceiver)
                Debug.LogError("AnimationEvent '" + e.functionName + "' has no receiver!");
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get { return (int)(length * frequency); } }
        /// <summary>
        /// Fixed at one channel and 44100 Hz whatever the clip, so samples is length times 44100;
        /// Unity reports the clip's own values.
        /// </summary>
        public int channels { get { return 1; } }
        public int frequency { get { return 44100; } }
        public bool isReadyToPlay { get { return true; } }
        public AudioClip() { m_Name = ""; }
        internal AudioClip(string name) { m_Name = name; }
    }

    public sealed class AudioSource : Behaviour
    {
        float m_Started = -1f;
        bool m_Paused;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; }
        public float pitch { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public float panLevel { get; set; }
        public float minDistance { get; set; }
        public float maxDistance { get; set; }
        public int priority { get; set; }

        public AudioSource() { volume = 1f; pitch = 1f; playOnAwake = true; minDistance = 1f; maxDistance = 500f; priority = 128; panLevel = 1f; }

        public bool isPlaying
        {
            get
            {
                if (m_Started < 0f || m_Paused) return false;
                if (loop) return true;
                // No sound plays: without loop this is true only until clip.length seconds of
                // Time.time pass after Play, so it follows timeScale, which Unity's audio playback
                // does not.
                return clip != null && Time.time - m_Started < clip.length;
            }
        }
        public float time
        {
            get { return m_Started < 0f ? 0f : Time.time - m_Started; }
            set { if (m_Started >= 0f) m_Started = Time.time - value; }
        }

        public void Play() { m_Started = Time.time; m_Paused = false; }
        /// <summary>
        /// The delay is ignored and playback starts at once, where Unity starts after the delay.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        /// <summary>
        /// Plays nothing and records nothing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { m_Started = -1f; m_Paused = false; }
        public void Pause() { if (m_Started >= 0f) m_Paused = true; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public sealed class AudioListener : Behaviour
    {
        static float s_Volume = 1f;
        public static float volume { get { return s_Volume; } set { s_Volume = value; } }
        public static bool pause { get; set; }
    }
}
