// Stand-in for Unity's Component, Behaviour and MonoBehaviour: lookups, messages, lifecycle state, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return (object)go == null ? null : go.transform; } }
        public override string name { get { return (object)go == null ? base.name : go.name; } set { if ((object)go == null) base.name = value; else go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string t) { return go.CompareTag(t); }

        public Rigidbody rigidbody { get { return go.rigidbody; } }
        public Collider collider { get { return go.collider; } }
        public Renderer renderer { get { return go.renderer; } }
        public Animation animation { get { return go.animation; } }
        public AudioSource audio { get { return go.audio; } }
        public Camera camera { get { return go.camera; } }
        public ParticleEmitter particleEmitter { get { return go.particleEmitter; } }

        public Component GetComponent(Type t) { return go.GetComponent(t); }
        public Component GetComponent(string t) { return go.GetComponent(t); }
        public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
        public Component[] GetComponents(Type t) { return go.GetComponents(t); }
        public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) { return go.GetComponentsInChildren(t, includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }

        // lifecycle plumbing: engine components override these
        internal virtual void UpdateState() { }
        internal virtual void OnRemoved() { }
        internal virtual void AfterClone(Dictionary<Object, Object> map) { }
        internal virtual void Tick() { }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, isOn, started;

        public bool enabled
        {
            get { return isEnabled; }
            set { if (isEnabled == value) return; isEnabled = value; UpdateState(); }
        }

        internal override void UpdateState()
        {
            // While Host.building is above zero, Awake and OnEnable wait until Host.Build ends.
            // Unity instead calls them as soon as a component is added to an active object.
            if (destroyed || Host.building > 0 || (object)go == null) return;
            if (!awoken && go.activeInHierarchy)
            {
                awoken = true;
                OnAwake();
                if (destroyed) return;
            }
            bool on = awoken && isEnabled && go.activeInHierarchy;
            if (on && !isOn) { isOn = true; OnEnabled(); }
            else if (!on && isOn) { isOn = false; OnDisabled(); }
            if (awoken && !go.activeInHierarchy) OnDeactivated();
        }

        internal override void OnRemoved()
        {
            if (isOn) { isOn = false; OnDisabled(); }
            if (awoken) OnDestroyed();
        }

        internal virtual void OnAwake() { }
        internal virtual void OnEnabled() { }
        internal virtual void OnDisabled() { }
        internal virtual void OnDeactivated() { }
        internal virtual void OnDestroyed() { }
    }

    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout = true;

        internal override void OnAwake() { Host.CallIfExists(this, "Awake"); }
        internal override void OnEnabled() { Host.CallIfExists(this, "OnEnable"); }
        internal override void OnDisabled() { Host.CallIfExists(this, "OnDisable"); }
        internal override void OnDeactivated() { Scheduler.StopCoroutines(this, null); }
        internal override void OnDestroyed() { Host.CallIfExists(this, "OnDestroy"); }
        internal override void OnRemoved()
        {
            base.OnRemoved();
            Scheduler.StopCoroutines(this, null);
            Scheduler.CancelInvoke(this, null);
        }

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator e = Host.Call(this, methodName, value, value != null) as IEnumerator;
            if (e == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Scheduler.Start(this, e, methodName);
        }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
        public void StopCoroutine(string methodName) { Scheduler.StopCoroutines(this, methodName); }
        public void StopCoroutine(IEnumerator routine) { Scheduler.StopCoroutines(this, routine); }
        public void StopCoroutine(Coroutine routine) { Scheduler.StopCoroutines(this, routine); }
        public void StopAllCoroutines() { Scheduler.StopCoroutines(this, null); }

        public void Invoke(string methodName, float time) { Scheduler.Invoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Scheduler.Invoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Scheduler.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Scheduler.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return Scheduler.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return Scheduler.IsInvoking(this, methodName); }
    }
}
