// Stand-in for Unity's coroutine and Invoke machinery: YieldInstruction, WaitForSeconds, Coroutine, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Ready has no case for this type, so a coroutine that yields it resumes on the next frame
    /// like a null yield, not at the end of the current frame as in Unity.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// This also resumes on the next frame, instead of right after the next physics step as in
    /// Unity.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal object waitFor;
        internal double resumeAt;
        internal int lastFrame;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        internal bool additive, done;
        internal int framesLeft, totalFrames;
        internal float progressValue;
        public bool allowSceneActivation = true;
        public int priority;
        public bool isDone { get { return done; } }
        public float progress { get { return progressValue; } }
    }

    internal static class Scheduler
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        sealed class Timed
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
            public float rate;
        }
        static readonly List<Timed> invokes = new List<Timed>();

        internal static void Clear() { running.Clear(); invokes.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if ((object)owner.go == null || !owner.go.activeInHierarchy || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, method = method };
            running.Add(c);
            Advance(c);
            return c;
        }

        // runs the routine to its next yield and notes what it waits for
        static void Advance(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                if (Host.throwExceptions) throw;
                Debug.LogException(e);
                more = false;
            }
            if (!more) { Finish(c); return; }
            object w = c.routine.Current;
            if (w is IEnumerator) w = Start(c.owner, (IEnumerator)w, null);
            if (w is WaitForSeconds) c.resumeAt = Time.t + ((WaitForSeconds)w).seconds;
            c.waitFor = w;
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
        }

        static bool Ready(Coroutine c)
        {
            if (c.lastFrame == Time.frameCount) return false;
            object w = c.waitFor;
            if (w is WaitForSeconds) return Time.t >= c.resumeAt - 1e-6;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is WWW) return ((WWW)w).isDone;
            return true;
        }

        internal static void RunCoroutines()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed) { Finish(c); continue; }
                if (Ready(c)) Advance(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, object which)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (!ReferenceEquals(c.owner, owner)) continue;
                if (which == null || ReferenceEquals(which, c) || ReferenceEquals(which, c.routine) || (which is string && (string)which == c.method))
                    Finish(c);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new Timed { owner = owner, method = method, at = Time.t + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(t => ReferenceEquals(t.owner, owner) && (method == null || t.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Exists(t => ReferenceEquals(t.owner, owner) && (method == null || t.method == method));
        }

        internal static void RunInvokes()
        {
            foreach (Timed t in invokes.ToArray())
            {
                if (!invokes.Contains(t)) continue;
                if (t.owner.destroyed) { invokes.Remove(t); continue; }
                if (t.at > Time.t + 1e-6) continue;
                if (t.rate > 0f) t.at += t.rate; else invokes.Remove(t);
                Host.Call(t.owner, t.method, null, false);
            }
        }
    }
}
