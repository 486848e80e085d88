// Stand-in for Unity's rendering objects (nothing is drawn): Shader, Material, Renderer/MeshRenderer/LineRenderer, ParticleEmitter, GUI.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        internal static readonly Dictionary<string, Shader> cache = new Dictionary<string, Shader>();
        /// <summary>
        /// Any name gives a shader, created and cached on first use, whereas Unity's Shader.Find
        /// returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!cache.TryGetValue(name, out s)) cache[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        public Shader shader;
        public int renderQueue = 2000;

        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
        }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string propertyName, Color c) { colors[propertyName] = c; }
        public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
        public void SetFloat(string propertyName, float f) { floats[propertyName] = f; }
        public float GetFloat(string propertyName) { float f; return floats.TryGetValue(propertyName, out f) ? f : 0f; }
    }

    // bounds come from a placeholder box (boundsCenter, boundsSize) in local space that the host sets
    public class Renderer : Component
    {
        public bool enabled = true, castShadows = true, receiveShadows = true;
        public Vector3 boundsCenter = Vector3.zero, boundsSize = Vector3.one;
        Material[] mats = new Material[0];
        bool instanced;

        public Material sharedMaterial
        {
            get { return mats.Length > 0 ? mats[0] : null; }
            set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; instanced = false; }
        }
        public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = (Material[])value.Clone(); instanced = false; } }
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterial = value; instanced = true; }
        }
        public Material[] materials { get { Instance(); return sharedMaterials; } set { mats = (Material[])value.Clone(); instanced = true; } }
        void Instance()
        {
            if (instanced) return;
            instanced = true;
            for (int i = 0; i < mats.Length; i++)
                if (mats[i] != null) mats[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)" };
        }
        /// <summary>
        /// Only the enabled flag and the hierarchy state decide this, unlike Unity, where isVisible
        /// means that some camera sees the renderer.
        /// </summary>
        public bool isVisible { get { return enabled && go.activeInHierarchy; } }
        public Bounds bounds { get { return Collider.BoxBounds(transform, boundsCenter, boundsSize); } }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;
        Vector3[] points = new Vector3[0];
        public float startWidth = 1f, endWidth = 1f;
        public Color startColor = Color.white, endColor = Color.white;
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetVertexCount(int count) { System.Array.Resize(ref points, count); }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public int vertexCount { get { return points.Length; } }
        public Vector3 GetPosition(int index) { return points[index]; }
    }

    // legacy particles: keeps its settings and counts what it emitted
    public sealed class ParticleEmitter : Component
    {
        public bool enabled = true, emit = true, useWorldSpace = true;
        public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3f, maxEnergy = 3f, minEmission = 50f, maxEmission = 50f;
        public Vector3 worldVelocity, localVelocity, rndVelocity;
        public int particleCount;
        public void Emit() { particleCount += (int)Random.Range(minEmission, maxEmission); }
        public void Emit(int count) { particleCount += count; }
        public void ClearParticles() { particleCount = 0; }
    }

    // immediate-mode GUI: a Button returns true when the host's click (GUI coordinates, origin top left) lies in its Rect
    public static class GUI
    {
        internal static Vector2? pendingClick;
        static Vector2? frameClick;
        public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
        public static bool enabled = true, changed;
        public static int depth;

        internal static void BeginFrame() { frameClick = pendingClick; pendingClick = null; }
        internal static void EndFrame() { frameClick = null; }

        public static bool Button(Rect position, string text)
        {
            if (!enabled || !frameClick.HasValue || !position.Contains(frameClick.Value)) return false;
            frameClick = null;
            return true;
        }
        /// <summary>
        /// The text always comes back unchanged, since this stub takes no typing, unlike Unity,
        /// where TextField returns the edited string.
        /// </summary>
        public static string TextField(Rect position, string text) { return text; }
        public static string TextField(Rect position, string text, int maxLength) { return text; }
    }
}
