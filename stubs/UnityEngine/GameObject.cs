// Stand-in for Unity's GameObject: components, activation (activeSelf/activeInHierarchy/SetActive), lookups by name/path/tag, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool selfActive = true, template, keepOnLoad;
        Transform trans;

        /// <summary>
        /// Any string is accepted, unlike Unity, whose tag setter rejects a tag that is not
        /// defined.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public bool isStatic;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            trans = new Transform();
            trans.go = this;
            comps.Add(trans);
            Host.objects.Add(this);
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return trans; } }
        internal void SetTransform(Transform t) { trans = t; }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!selfActive || destroyed) return false;
                Transform p = trans.parentRaw;
                return (object)p == null ? !template : p.go.activeInHierarchy;
            }
        }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            selfActive = value;
            Host.Refresh(this);
        }

        public void SetActiveRecursively(bool state)
        {
            SetSelfDeep(trans, state);
            Host.Refresh(this);
        }
        static void SetSelfDeep(Transform t, bool state)
        {
            t.go.selfActive = state;
            foreach (Transform c in t.children) SetSelfDeep(c, state);
        }

        /// <summary>
        /// Plain string comparison, unlike Unity, which reports an error when the tag is not
        /// defined.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        public Component AddComponent(Type t)
        {
            foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type r in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (r != null && !GetComponent(r)) AddComponent(r);
            Component c = (Component)Activator.CreateInstance(t, true);
            return Attach(c);
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(string className) { return AddComponent(Host.FindType(className)); }

        internal Component Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            Host.Register(c);
            c.UpdateState();
            return c;
        }

        public Component GetComponent(Type t)
        {
            for (int i = 0; i < comps.Count; i++)
                if (!comps[i].destroyed && t.IsInstanceOfType(comps[i])) return comps[i];
            return null;
        }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component GetComponent(string type)
        {
            foreach (Component c in comps)
                if (!c.destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public Component[] GetComponents(Type t)
        {
            return ToArray(Collect(t, false, false), typeof(Component));
        }
        public T[] GetComponents<T>() where T : Component { return (T[])ToArray(Collect(typeof(T), false, false), typeof(T)); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) { return ToArray(Collect(t, true, includeInactive), typeof(Component)); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return (T[])ToArray(Collect(typeof(T), true, includeInactive), typeof(T)); }

        List<Component> Collect(Type t, bool deep, bool inactive)
        {
            List<Component> l = new List<Component>();
            Collect(trans, t, l, deep, inactive);
            return l;
        }
        static void Collect(Transform tr, Type t, List<Component> l, bool deep, bool inactive)
        {
            if (deep && !inactive && !tr.go.activeInHierarchy) return;
            foreach (Component c in tr.go.comps)
                if (!c.destroyed && t.IsInstanceOfType(c)) l.Add(c);
            if (deep) foreach (Transform ch in tr.children) Collect(ch, t, l, true, inactive);
        }
        static Component[] ToArray(List<Component> l, Type t)
        {
            Array a = Array.CreateInstance(t, l.Count);
            for (int i = 0; i < l.Count; i++) a.SetValue(l[i], i);
            return (Component[])a;
        }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

        public void SendMessage(string methodName) { Host.Message(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { Host.Message(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Host.Message(this, methodName, value, true, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { Host.Message(this, methodName, null, false, options); }

        // "/A/B" from a root, "A/B" a path ending; active objects only
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool fromRoot = name[0] == '/';
            string[] parts = name.Trim('/').Split('/');
            foreach (Transform root in Host.Roots())
                foreach (Transform t in root.SelfAndDescendants())
                {
                    if (!t.go.activeInHierarchy || t.go.name != parts[parts.Length - 1]) continue;
                    Transform p = t;
                    int i = parts.Length - 1;
                    while (i > 0 && (object)p.parentRaw != null && p.parentRaw.go.name == parts[i - 1]) { p = p.parentRaw; i--; }
                    if (i == 0 && (!fromRoot || (object)p.parentRaw == null)) return t.go;
                }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }
        /// <summary>
        /// A tag that is not defined just yields an empty array, unlike Unity, which throws.
        /// FindGameObjectWithTag, FindWithTag and Camera.main pass this on, so there they give
        /// null.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> l = new List<GameObject>();
            foreach (Transform root in Host.Roots())
                foreach (Transform t in root.SelfAndDescendants())
                    if (t.go.tag == tag && t.go.activeInHierarchy) l.Add(t.go);
            return l.ToArray();
        }
    }
}
