// Stand-in for GoKit's Go: the tween manager; a hidden DontDestroyOnLoad object whose Update advances every tween.
using System.Collections.Generic;
using UnityEngine;

public class Go : MonoBehaviour
{
    static Go _instance;
    static List<GoTween> _tweens = new List<GoTween>();

    static void EnsureRunner()
    {
        if (_instance != null) return;
        // No runner, or it died (e.g. Host.Reset): its tweens die with it.
        _tweens.Clear();
        GameObject go = new GameObject("GoKit");
        DontDestroyOnLoad(go);
        _instance = go.AddComponent<Go>();
    }

    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        EnsureRunner();
        GoTween tween = new GoTween(target, duration, config);
        _tweens.Add(tween);
        return tween;
    }

    public static void killAllTweensWithTarget(object target)
    {
        foreach (GoTween t in _tweens)
            if (ReferenceEquals(t.target, target)) t.Kill();
        _tweens.RemoveAll(t => !t.alive);
    }

    void Update()
    {
        if (_instance != this) return;
        float dt = Time.deltaTime;
        foreach (GoTween t in _tweens.ToArray())
            if (t.alive) t.Update(dt);
        _tweens.RemoveAll(t => !t.alive);
    }
}
