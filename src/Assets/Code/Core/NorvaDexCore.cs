using UnityEngine;

namespace NorvaDex.Core
{
	public sealed class NorvaDexCore
	{
		private NorvaDexCore() {}

		private static MonoBehaviour _main;

		private class CoreBehaviour : MonoBehaviour
		{
		}

		/// <summary>
		/// Sets the behaviour that runs coroutines, unless a living one is set.
		/// </summary>
		public static void InitBehaviour(MonoBehaviour behaviour)
		{
			if (_main == null)
			{
				_main = behaviour;
			}
		}

		/// <summary>
		/// Runs coroutines for non-behaviour code; when none is alive, makes one kept across scenes.
		/// </summary>
		public static MonoBehaviour MainBehaviour
		{
			get
			{
				if (_main == null)
				{
					GameObject go = new GameObject("NorvaDexCore");
					Object.DontDestroyOnLoad(go);
					_main = go.AddComponent<CoreBehaviour>();
				}
				return _main;
			}
		}
	}
}
