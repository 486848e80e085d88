/*
 * Starts scene loads as coroutines on the core MainBehaviour and keeps the latest AsyncOperation
 * in a static field that async exposes for polling progress.
 */
using System.Collections;
using UnityEngine;

namespace NorvaDex.Utils
{
	public sealed class AsyncUtil
	{
		private AsyncUtil() {}

		private static AsyncOperation _async = null;

		public static void AsyncLoadLevel(string level)
		{
			NorvaDex.Core.NorvaDexCore.MainBehaviour.StartCoroutine(loadLevel(level));
		}

		public static void AsyncLoadLevelAdditive(string level)
		{
			NorvaDex.Core.NorvaDexCore.MainBehaviour.StartCoroutine(loadLevelAdditive(level));
		}

		public static IEnumerator loadLevel(string nextLevel)
		{
			// Each load overwrites _async, so async reflects only the most recent request.
			_async = Application.LoadLevelAsync(nextLevel);
			yield return _async;
		}

		private static IEnumerator loadLevelAdditive(string nextLevel)
		{
			_async = Application.LoadLevelAdditiveAsync(nextLevel);
			yield return _async;
		}

		public static AsyncOperation async
		{
			get { return _async; }
		}
	}
}
