// Stand-in for GoKit's GoEaseType, GoShakeType and its easing functions (on a 0..1 time).
using UnityEngine;

/// <summary>
/// Only six values; GoKit's GoEaseType also has sine, quad, elastic and other families.
/// </summary>
public enum GoEaseType
{
    Linear,
    BackIn,
    BackOut,
    BounceOut,
    CubicIn,
    CubicOut
}

[System.Flags]
public enum GoShakeType
{
    Position = 1,
    Scale = 2,
    Eulers = 4
}

static class GoEasing
{
    const float S = 1.70158f;

    public static float Ease(GoEaseType type, float t)
    {
        switch (type)
        {
            case GoEaseType.BackIn: return t * t * ((S + 1f) * t - S);
            case GoEaseType.BackOut: t -= 1f; return t * t * ((S + 1f) * t + S) + 1f;
            case GoEaseType.BounceOut: return BounceOut(t);
            case GoEaseType.CubicIn: return t * t * t;
            case GoEaseType.CubicOut: t -= 1f; return t * t * t + 1f;
            default: return t;
        }
    }

    static float BounceOut(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }
}
