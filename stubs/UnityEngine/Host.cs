// Stand-in for the Unity engine's player loop: the Host API (scenes, assets, frames, input, output, settings) and Time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        // ---- public API ----
        public static readonly List<string> Output = new List<string>();
        public static bool QuitRequested;
        public static string persistentDataPath = DefaultDataPath();
        public static string dataPath = Path.Combine(AppContext.BaseDirectory, "Data");
        public static string pingAddress;
        public static string webAddress;        // when set, every http(s) request goes to this server, path kept
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static bool throwExceptions;     // rethrow script exceptions instead of logging them
        public static int vibrateCount;

        public static Vector3 mousePosition { get { return Input.mouse; } set { Input.mouse = value; } }

        public static void Print(string line)
        {
            Console.Out.WriteLine(line);
            Output.Add(line);
        }

        public static void RegisterScene(string name, Action build)
        {
            if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
            scenes[name] = build;
        }

        public static void RegisterAsset(string path, Object asset) { assets[path] = asset; }

        // a GameObject outside any scene: never updated, inactive as a template, copied by Instantiate
        public static GameObject MakeTemplate(string name)
        {
            GameObject go = new GameObject(name);
            go.template = true;
            return go;
        }

        public static void Unscene(GameObject go)
        {
            if ((object)go.transform.parentRaw != null) { go.transform.parentRaw.children.Remove(go.transform); go.transform.parentRaw = null; }
            go.template = true;
            foreach (Transform t in go.transform.SelfAndDescendants())
                foreach (Component c in t.go.comps)
                {
                    Behaviour b = c as Behaviour;
                    if (b == null) continue;
                    b.awoken = b.isOn = b.started = false;
                    if (b is MonoBehaviour) { Scheduler.StopCoroutines((MonoBehaviour)b, null); Scheduler.CancelInvoke((MonoBehaviour)b, null); }
                }
        }

        // runs build with Awake/OnEnable held back, then wakes everything active (as a scene load does)
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building == 0) foreach (Transform r in Roots()) Refresh(r.go);
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        public static void KeyPress(KeyCode k) { Input.Queue(k); }
        public static void TouchDown(Vector2 screen) { Input.QueueTouch(screen); }
        public static void Release() { Input.QueueRelease(); }
        public static void Tap() { Input.QueueTap(); }
        public static void Tilt(float y) { Input.accel.y = y; }
        public static void GUIClick(Vector2 guiPoint) { GUI.pendingClick = guiPoint; }

        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.comps) c.destroyed = true;
            }
            foreach (Object a in assets.Values) a.destroyed = true;
            objects.Clear(); behaviours.Clear(); tickers.Clear();
            scenes.Clear(); sceneOrder.Clear(); assets.Clear();
            destroyQueue.Clear(); loads.Clear();
            Scheduler.Clear();
            Input.Reset();
            GUI.pendingClick = null;
            AudioListener.pause = false;
            Time.Reset();
            Application.loadedLevelName = "";
            Application.loadedLevel = -1;
            PlayerPrefs.Forget();
            Shader.cache.Clear();
            Output.Clear();
            QuitRequested = false;
            building = 0;
            vibrateCount = 0;
        }

        // ---- engine internals ----
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Component> tickers = new List<Component>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static int building;

        static string DefaultDataPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "MotoGame");
        }

        static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            RunStarts();
            // FixedUpdate and the rigidbody ticks run exactly once per frame here, and not at all
            // while timeScale is zero. Unity runs FixedUpdate zero or more times per frame to
            // catch up with its fixed step.
            if (Time.timeScale > 0f)
            {
                CallAll("FixedUpdate", true);
                foreach (Component c in tickers.ToArray()) if (c is Rigidbody && !c.destroyed) c.Tick();
            }
            RunStarts();
            CallAll("Update", true);
            Scheduler.RunCoroutines();
            Scheduler.RunInvokes();
            foreach (Component c in tickers.ToArray()) if (!(c is Rigidbody) && !c.destroyed) c.Tick();
            CallAll("LateUpdate", true);
            GUI.BeginFrame();
            // OnGUI is called once per frame here. Unity calls it several times per frame: for the
            // layout and repaint events and for each input event.
            CallAll("OnGUI", false);
            GUI.EndFrame();
            RunDestroys();
            RunLoads();
            Input.EndFrame();
            Time.clock.Stop();
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                {
                    if (b.started || !b.isOn || b.destroyed) continue;
                    b.started = true;
                    any = true;
                    object r = CallIfExists(b, "Start");
                    if (r is System.Collections.IEnumerator && !b.destroyed) b.StartCoroutine((System.Collections.IEnumerator)r);
                }
                if (!any) return;
            }
        }

        static void CallAll(string method, bool needStarted)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.isOn && !b.destroyed && (b.started || !needStarted)) CallIfExists(b, method);
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
            if (c is Animation || c is AudioSource || c is Rigidbody) tickers.Add(c);
        }

        internal static void Refresh(GameObject g)
        {
            if (building > 0 || g.destroyed) return;
            foreach (Transform t in g.transform.SelfAndDescendants())
                foreach (Component c in t.go.comps.ToArray()) c.UpdateState();
        }

        internal static IEnumerable<Transform> Roots()
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && !g.template && (object)g.transform.parentRaw == null) yield return g.transform;
        }

        // ---- reflection: script methods by name, any access level ----
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> d;
            if (!methodCache.TryGetValue(type, out d)) methodCache[type] = d = new Dictionary<string, MethodInfo>();
            MethodInfo m;
            if (d.TryGetValue(name, out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return d[name] = m;
        }

        internal static object CallIfExists(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            return m == null || m.GetParameters().Length != 0 ? null : Invoke(m, b, null);
        }

        internal static object Call(MonoBehaviour b, string name, object arg, bool hasArg)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                args = new object[] { hasArg && arg != null ? arg : (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            return Invoke(m, b, args);
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e)
            {
                if (throwExceptions) throw;
                Debug.LogException(e);
                return null;
            }
        }

        internal static bool Message(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options)
        {
            bool found = false;
            if (go.activeInHierarchy)
                foreach (Component c in go.comps.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b == null || b.destroyed || FindMethod(b.GetType(), name) == null) continue;
                    found = true;
                    Call(b, name, arg, hasArg);
                }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
            return found;
        }

        internal static Type FindType(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (Type t in SafeTypes(a))
                    if (t.Name == name && typeof(Component).IsAssignableFrom(t)) return t;
            return null;
        }
        static Type[] SafeTypes(Assembly a)
        {
            try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
        }

        // ---- destruction ----
        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            for (int i = 0; i < destroyQueue.Count; i++)
            {
                if (destroyQueue[i].Value > Time.time) continue;
                Object o = destroyQueue[i].Key;
                destroyQueue.RemoveAt(i--);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject)
            {
                GameObject g = (GameObject)obj;
                Transform p = g.transform.parentRaw;
                DestroyTree(g.transform);
                if ((object)p != null) p.children.Remove(g.transform);
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component)
            {
                Component c = (Component)obj;
                c.OnRemoved();
                Unregister(c);
                if ((object)c.go != null) c.go.comps.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(Transform t)
        {
            foreach (Component c in t.go.comps.ToArray()) if (!(c is Transform)) c.OnRemoved();
            foreach (Transform ch in t.children.ToArray()) DestroyTree(ch);
            foreach (Component c in t.go.comps) Unregister(c);
            t.go.destroyed = true;
            objects.Remove(t.go);
        }

        static void Unregister(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
            tickers.Remove(c);
        }

        // ---- scenes ----
        internal static int SceneIndex(string name) { return sceneOrder.IndexOf(name); }
        internal static string SceneName(int index) { return index >= 0 && index < sceneOrder.Count ? sceneOrder[index] : null; }

        internal static AsyncOperation QueueLoad(string name, bool additive, int frames)
        {
            if (name == null || !scenes.ContainsKey(name))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            AsyncOperation op = new AsyncOperation { scene = name, additive = additive, framesLeft = frames, totalFrames = frames };
            loads.Add(op);
            return op;
        }

        static void RunLoads()
        {
            foreach (AsyncOperation op in loads.ToArray())
            {
                if (op.framesLeft > 0)
                {
                    op.framesLeft--;
                    op.progressValue = 0.9f * (op.totalFrames - op.framesLeft) / op.totalFrames;
                    if (op.framesLeft > 0 || !op.allowSceneActivation) continue;
                }
                if (!op.allowSceneActivation) continue;
                loads.Remove(op);
                LoadNow(op.scene, op.additive);
                op.progressValue = 1f;
                op.done = true;
            }
        }

        static void LoadNow(string name, bool additive)
        {
            if (!additive)
            {
                foreach (Transform r in Roots().ToArray())
                    if (!r.go.keepOnLoad) DestroyNow(r.go);
                Time.levelStart = Time.t;
            }
            Application.loadedLevelName = name;
            Application.loadedLevel = SceneIndex(name);
            Build(scenes[name]);
        }
    }

    public static class Time
    {
        const float frame = 1f / 60f;
        internal static double t, rt, levelStart, last;
        // the real time inside a frame counts too; between frames the clock stands
        internal static readonly System.Diagnostics.Stopwatch clock = new System.Diagnostics.Stopwatch();
        public static float timeScale = 1f;
        public static int frameCount;
        public static float time { get { return (float)t; } }
        /// <summary>
        /// deltaTime is always a sixtieth of a second times timeScale, so a timeScale of 0.5 gives
        /// about 0.00833. Unity measures the real duration of each frame instead.
        /// </summary>
        public static float deltaTime { get { return frame * timeScale; } }
        /// <summary>
        /// No smoothing is done here, unlike Unity, which averages recent frame times.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        /// <summary>
        /// Setting fixedDeltaTime has no effect here, and it always reads as deltaTime. In Unity it
        /// sets the physics step, which is 0.02 seconds by default and is not scaled by timeScale.
        /// </summary>
        public static float fixedDeltaTime { get { return frame * timeScale; } set { } }
        /// <summary>
        /// fixedTime equals time because each frame takes exactly one fixed step. In Unity it
        /// advances only in fixed steps.
        /// </summary>
        public static float fixedTime { get { return (float)t; } }
        /// <summary>
        /// Real time here is 1/60 second per frame stepped, plus the wall-clock time spent inside
        /// the current frame. The clock stops between frames, and the value never decreases. Unity
        /// counts wall-clock time since startup without pauses.
        /// </summary>
        public static float realtimeSinceStartup { get { last = Math.Max(last, rt + clock.Elapsed.TotalSeconds); return (float)last; } }
        public static float timeSinceLevelLoad { get { return (float)(t - levelStart); } }
        public static float maximumDeltaTime = 1f / 3f;

        internal static void Advance()
        {
            frameCount++;
            t += frame * timeScale;
            rt += frame;
            clock.Restart();
        }
        internal static void Reset() { t = rt = levelStart = last = 0; frameCount = 0; timeScale = 1f; clock.Reset(); }
    }
}
