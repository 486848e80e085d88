// Stand-in for Unity's Object.Instantiate: deep copy of a GameObject hierarchy, references inside the copy pointing at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (src == null)
            {
                Object o = original is Material ? new Material((Material)original) : original.CloneRaw();
                o.name = original.name + "(Clone)";
                return o;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            Host.building++;
            try
            {
                copy = CopyTree(src.transform, null, map);
                copy.transform.localPosition = position ?? src.transform.position;
                copy.transform.localRotation = rotation ?? src.transform.rotation;
                copy.name = src.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> p in map)
                    if (p.Value is Component && !(p.Value is Transform)) Remap(p.Value, map);
                foreach (KeyValuePair<Object, Object> p in map)
                    if (p.Value is Component) ((Component)p.Value).AfterClone(map);
            }
            finally { Host.building--; }
            Host.Refresh(copy);
            return map[original];
        }

        static GameObject CopyTree(Transform src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.go.name);
            g.tag = src.go.tag;
            g.layer = src.go.layer;
            g.selfActive = src.go.selfActive;
            g.transform.CopyLocal(src);
            map[src.go] = g;
            map[src] = g.transform;
            if ((object)parent != null)
            {
                g.transform.parentRaw = parent;
                parent.children.Add(g.transform);
            }
            foreach (Component c in src.go.comps)
            {
                if (c is Transform || c.destroyed) continue;
                Component k = (Component)c.CloneRaw();
                k.go = g;
                Behaviour b = k as Behaviour;
                if (b != null) b.awoken = b.isOn = b.started = false;
                g.comps.Add(k);
                Host.Register(k);
                map[c] = k;
            }
            foreach (Transform ch in src.children) CopyTree(ch, g.transform, map);
            return g;
        }

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        static List<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> l;
            if (fieldCache.TryGetValue(type, out l)) return l;
            l = new List<FieldInfo>();
            for (Type t = type; t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.FieldType.IsValueType && f.FieldType != typeof(string) && !typeof(Delegate).IsAssignableFrom(f.FieldType)) l.Add(f);
            return fieldCache[type] = l;
        }

        static object Map(object v, Dictionary<Object, Object> map)
        {
            Object n;
            return v is Object && map.TryGetValue((Object)v, out n) ? n : v;
        }

        // the copy gets its own arrays and lists; references into the copied hierarchy are redirected
        static void Remap(Object k, Dictionary<Object, Object> map)
        {
            // Only fields that hold an Object, a one-dimensional reference array, a List or a
            // Dictionary are copied or redirected. Any other class instance, and any reference
            // inside a struct field, stays shared with the original, whereas Unity gives the copy
            // its own serialized data.
            foreach (FieldInfo f in Fields(k.GetType()))
            {
                object v = f.GetValue(k);
                if (v == null) continue;
                Type vt = v.GetType();
                if (v is Object) f.SetValue(k, Map(v, map));
                else if (v is Array)
                {
                    Array a = (Array)((Array)v).Clone();
                    if (a.Rank == 1 && !vt.GetElementType().IsValueType)
                        for (int i = 0; i < a.Length; i++) a.SetValue(Map(a.GetValue(i), map), i);
                    f.SetValue(k, a);
                }
                else if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
                {
                    IList l = (IList)Activator.CreateInstance(vt, v);
                    for (int i = 0; i < l.Count; i++) l[i] = Map(l[i], map);
                    f.SetValue(k, l);
                }
                else if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                {
                    IDictionary d = (IDictionary)Activator.CreateInstance(vt, v);
                    foreach (object key in new ArrayList(d.Keys)) d[key] = Map(d[key], map);
                    f.SetValue(k, d);
                }
            }
        }
    }
}
