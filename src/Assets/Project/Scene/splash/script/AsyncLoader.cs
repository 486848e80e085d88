using UnityEngine;
using NorvaDex.Utils;

/// <summary>
/// The splash screen's loader: loads the entry scene beside it.
/// </summary>
public class AsyncLoader : MonoBehaviour
{
    public AsyncOperation async { get; private set; }

    public void AsyncLoadLevelAdditive(string level)
    {
        AsyncUtil.AsyncLoadLevelAdditive(level);
        async = AsyncUtil.async;
    }
}
