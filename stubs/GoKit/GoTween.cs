// Stand-in for GoKit's AbstractGoTween and GoTween: one tween of a target's properties over a duration.
using System;
using System.Collections.Generic;

public abstract class AbstractGoTween
{
    internal float duration;
    internal float elapsed;
    internal bool alive;

    internal void Kill()
    {
        alive = false;
    }
}

public class GoTween : AbstractGoTween
{
    internal object target;

    GoTweenConfig _config;
    List<Action<float>> _setters;

    internal GoTween(object target, float duration, GoTweenConfig config)
    {
        this.target = target;
        this.duration = duration;
        _config = config;
        alive = true;
    }

    internal void Update(float deltaTime)
    {
        // A destroyed target stops the tween quietly.
        UnityEngine.Object o = target as UnityEngine.Object;
        if (target == null || (!ReferenceEquals(o, null) && o == null))
        {
            Kill();
            return;
        }
        if (_setters == null)
        {
            // Start values are taken on the first update, as GoKit does.
            _setters = new List<Action<float>>();
            foreach (Func<object, Action<float>> p in _config.properties)
            {
                Action<float> set = p(target);
                if (set != null) _setters.Add(set);
            }
        }
        elapsed = Math.Min(elapsed + deltaTime, duration);
        float t = duration > 0f ? elapsed / duration : 1f;
        float eased = t >= 1f ? 1f : GoEasing.Ease(_config.easeType, t);
        foreach (Action<float> set in _setters) set(eased);
        if (t >= 1f)
        {
            Kill();
            if (_config.onCompleteAction != null) _config.onCompleteAction(this);
        }
    }
}
