// Stand-in for GoKit's GoTweenConfig: the properties a tween changes, its easing and its onComplete.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class GoTweenConfig
{
    // Each property, given the target, takes its start value and returns the setter for an eased 0..1 time (null: not applicable).
    internal List<Func<object, Action<float>>> properties = new List<Func<object, Action<float>>>();
    internal GoEaseType easeType = GoEaseType.Linear;
    internal Action<AbstractGoTween> onCompleteAction;

    static readonly System.Random shakeRandom = new System.Random(1);

    GoTweenConfig Add(Func<object, Action<float>> property)
    {
        properties.Add(property);
        return this;
    }

    GoTweenConfig OnTransform(Func<Transform, Action<float>> property)
    {
        return Add(o => o is Transform ? property((Transform)o) : null);
    }

    static Vector3 Diff(Vector3 start, Vector3 end, bool isRelative)
    {
        return isRelative ? end : end - start;
    }

    public GoTweenConfig position(Vector3 endValue, bool isRelative = false)
    {
        return OnTransform(tr => { Vector3 s = tr.position, d = Diff(s, endValue, isRelative); return t => tr.position = s + d * t; });
    }

    public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
    {
        return OnTransform(tr => { Vector3 s = tr.localPosition, d = Diff(s, endValue, isRelative); return t => tr.localPosition = s + d * t; });
    }

    public GoTweenConfig scale(float endValue, bool isRelative = false)
    {
        Vector3 end = new Vector3(endValue, endValue, endValue);
        return OnTransform(tr => { Vector3 s = tr.localScale, d = Diff(s, end, isRelative); return t => tr.localScale = s + d * t; });
    }

    // GoKit tweens rotations as Euler angles, component by component.
    internal GoTweenConfig eulers(Vector3 endValue, bool isRelative, bool local)
    {
        return OnTransform(tr =>
        {
            Vector3 s = local ? tr.localEulerAngles : tr.eulerAngles, d = Diff(s, endValue, isRelative);
            return t => { if (local) tr.localEulerAngles = s + d * t; else tr.eulerAngles = s + d * t; };
        });
    }

    public GoTweenConfig localRotation(Vector3 endValue, bool isRelative = false)
    {
        return eulers(endValue, isRelative, true);
    }

    public GoTweenConfig localEulerAngles(Vector3 endValue, bool isRelative = false)
    {
        return eulers(endValue, isRelative, true);
    }

    // Shakes by a random offset within shakeMagnitude that dies down to nothing at the end.
    public GoTweenConfig shake(Vector3 shakeMagnitude, GoShakeType shakeType = GoShakeType.Position)
    {
        // This stub always shakes world position and eulers on every frame; GoKit's shake also
        // takes frameMod and useLocalProperties, which are missing here.
        return OnTransform(tr =>
        {
            Vector3 p = tr.position, s = tr.localScale, e = tr.eulerAngles;
            return t =>
            {
                float damper = 1f - t;
                if ((shakeType & GoShakeType.Position) != 0) tr.position = p + RandomWithin(shakeMagnitude) * damper;
                if ((shakeType & GoShakeType.Scale) != 0) tr.localScale = s + RandomWithin(shakeMagnitude) * damper;
                if ((shakeType & GoShakeType.Eulers) != 0) tr.eulerAngles = e + RandomWithin(shakeMagnitude) * damper;
            };
        });
    }

    static Vector3 RandomWithin(Vector3 m)
    {
        Func<float, float> r = x => x * (float)(shakeRandom.NextDouble() * 2.0 - 1.0);
        return new Vector3(r(m.x), r(m.y), r(m.z));
    }

    public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
    {
        return Add(o => Member<float>(o, propertyName, s => { float d = isRelative ? endValue : endValue - s; return t => s + d * t; }));
    }

    public GoTweenConfig vector3Prop(string propertyName, Vector3 endValue, bool isRelative = false)
    {
        return Add(o => Member<Vector3>(o, propertyName, s => { Vector3 d = Diff(s, endValue, isRelative); return t => s + d * t; }));
    }

    // A public property or field of that name and type on the target, tweened from its start value; else null.
    static Action<float> Member<T>(object target, string name, Func<T, Func<float, T>> fromStart)
    {
        Type type = target.GetType();
        foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (p.Name == name && p.PropertyType == typeof(T) && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
            {
                Func<float, T> value = fromStart((T)p.GetValue(target, null));
                return t => p.SetValue(target, value(t), null);
            }
        }
        FieldInfo f = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
        if (f == null || f.FieldType != typeof(T) || f.IsInitOnly) return null;
        Func<float, T> fv = fromStart((T)f.GetValue(target));
        return t => f.SetValue(target, fv(t));
    }

    public GoTweenConfig setEaseType(GoEaseType easeType)
    {
        this.easeType = easeType;
        return this;
    }

    public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
    {
        onCompleteAction = onComplete;
        return this;
    }
}
