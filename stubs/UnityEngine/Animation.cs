// Stand-in for Unity's legacy Animation: placeholder clips (length, wrap mode, events sent as messages), states advanced by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }

    public sealed class AnimationEvent
    {
        public string functionName = "";
        public float time;
        public string stringParameter = "";
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
        public AnimationState animationState { get; internal set; }
    }

    // a host makes one with new AnimationClip { name = ..., length = ... } and AddEvent
    public class AnimationClip : Object
    {
        public float length = 1f;
        public float frameRate = 30f;
        public WrapMode wrapMode;
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent e) { events.Add(e); events.Sort((a, b) => a.time.CompareTo(b.time)); }
        public AnimationEvent[] animationEvents { get { return events.ToArray(); } }
    }

    public sealed class AnimationState
    {
        internal bool playing, fresh;
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public float time;
        public float speed = 1f;
        /// <summary>
        /// weight and blendMode are stored but never read in this stub, so states never blend by
        /// weight the way they do in Unity.
        /// </summary>
        public float weight = 1f;
        public int layer;
        public WrapMode wrapMode;
        public AnimationBlendMode blendMode;
        public bool enabled { get { return playing; } set { if (value && !playing) fresh = true; playing = value; } }
        public float length { get { return clip.length; } }
        public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public bool animatePhysics;
        public WrapMode wrapMode;
        List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
        public bool isPlaying { get { return states.Exists(s => s.playing); } }
        public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
        public int GetClipCount() { return states.Count; }
        public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }

        public void AddClip(AnimationClip c, string newName)
        {
            RemoveClip(newName);
            states.Add(new AnimationState { clip = c, name = newName, wrapMode = c.wrapMode });
        }
        public void RemoveClip(string name) { states.RemoveAll(s => s.name == name); }

        public bool Play() { return Play(PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode)
        {
            if (clip == null) return false;
            if (this[clip.name] == null) AddClip(clip, clip.name);
            return Play(clip.name, mode);
        }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState st = this[animation];
            if (st == null || !isActiveAndEnabled()) return false;
            foreach (AnimationState s in states)
                if (s != st && (mode == PlayMode.StopAll || s.layer == st.layer)) { s.playing = false; s.time = 0f; }
            if (!st.playing) { st.time = 0f; st.fresh = true; }
            st.playing = true;
            return true;
        }
        bool isActiveAndEnabled() { return enabled && (object)go != null && go.activeInHierarchy; }
        /// <summary>
        /// Cross-fades switch at once here, ignoring fadeLength, while Unity fades the old and new
        /// states over that time.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
        public void Stop() { foreach (AnimationState s in states) { s.playing = false; s.time = 0f; } }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.playing = false; s.time = 0f; } }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.playing; }

        internal override void OnEnabled()
        {
            if (playAutomatically && clip != null && !isPlaying) Play();
        }
        internal override void OnDisabled() { Stop(); }

        internal override void AfterClone(Dictionary<Object, Object> map)
        {
            List<AnimationState> old = states;
            states = new List<AnimationState>();
            foreach (AnimationState s in old)
                states.Add(new AnimationState { clip = s.clip, name = s.name, wrapMode = s.wrapMode, speed = s.speed, layer = s.layer });
        }

        internal override void Tick()
        {
            if (!isActiveAndEnabled()) return;
            foreach (AnimationState s in states.ToArray())
            {
                if (!s.playing) continue;
                float len = Mathf.Max(s.clip.length, 0f), from = s.time, to = from + Time.deltaTime * s.speed;
                bool fresh = s.fresh;
                s.fresh = false;
                if (to < len) { s.time = to; Fire(s, from, to, fresh); continue; }
                Fire(s, from, len, fresh);
                if (destroyed) return;
                if (!s.playing || s.time != from) continue;
                WrapMode wm = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode != WrapMode.Default ? wrapMode : WrapMode.Once;
                // PingPong wraps back to the start like Loop in this stub; Unity plays every other
                // pass backward.
                if (wm == WrapMode.Loop || wm == WrapMode.PingPong)
                {
                    s.time = len > 0f ? to % len : 0f;
                    Fire(s, 0f, s.time, true);
                }
                else if (wm == WrapMode.ClampForever) s.time = len;
                else { s.playing = false; s.time = 0f; }
                if (destroyed) return;
            }
        }

        // events at times in (from, to], or [from, to] when playback has just started
        void Fire(AnimationState s, float from, float to, bool withStart)
        {
            foreach (AnimationEvent e in s.clip.events.ToArray())
            {
                if (e.time > to || e.time < from || (e.time == from && !withStart)) continue;
                e.animationState = s;
                Deliver(e);
                if (destroyed || !go.activeInHierarchy) return;
            }
        }

        void Deliver(AnimationEvent e)
        {
            bool found = false;
            foreach (Component c in go.comps.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                MethodInfo m = b == null || b.destroyed ? null : Host.FindMethod(b.GetType(), e.functionName);
                if (m == null) continue;
                found = true;
                ParameterInfo[] ps = m.GetParameters();
                object arg = null;
                if (ps.Length == 1)
                {
                    Type t = ps[0].ParameterType;
                    arg = t == typeof(AnimationEvent) ? e : t == typeof(string) ? e.stringParameter : t == typeof(float) ? e.floatParameter
                        : t == typeof(int) ? e.intParameter : (object)e.objectReferenceParameter;
                }
                Host.Invoke(m, b, ps.Length == 1 ? new object[] { arg } : null);
            }
            if (!found) Debug.LogError("AnimationEvent '" + e.functionName + "' has no receiver! Are you missing a component?");
        }
    }
}
