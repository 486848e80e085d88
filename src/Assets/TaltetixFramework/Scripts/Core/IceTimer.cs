/*
 * Each Start runs one coroutine on NorvaDexCore.MainBehaviour. The deadline is taken afresh after
 * every tick, so frames that run late push later ticks back instead of being made up.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Calls tick every delay seconds, repeat times, then complete; runs on the frame loop.
/// </summary>
public sealed class IceTimer
{
    private IceTimer() {}

    public static void Start(float delay, int repeat, System.Action tick, System.Action complete, bool ignoreTimeScale = false)
    {
        NorvaDex.Core.NorvaDexCore.MainBehaviour.StartCoroutine(Run(delay, repeat, tick, complete, ignoreTimeScale));
    }

    private static IEnumerator Run(float delay, int repeat, System.Action tick, System.Action complete, bool ignoreTimeScale)
    {
        // With repeat 0 or less, no tick runs and complete is called at once, still inside Start.
        for (int i = 0; i < repeat; i++)
        {
            // With delay 0 or less the wait never yields, so every repeat ticks within the same
            // frame.
            float end = Now(ignoreTimeScale) + delay;
            while (Now(ignoreTimeScale) < end)
            {
                yield return null;
            }
            if (tick != null)
            {
                tick();
            }
        }
        if (complete != null)
        {
            complete();
        }
    }

    private static float Now(bool ignoreTimeScale)
    {
        return ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
    }
}
