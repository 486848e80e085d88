/*
 * Keeps pools of idle objects grouped by int key, with an optional size cap per key in _SIZE. Get
 * takes from the end of the list, last in first out, and returns null when the key is unknown or
 * empty. Add creates the list on first use and skips an object already in it. The cap is applied
 * only by GC. Keys never passed to Init report int.MaxValue, so GC never trims them. Disposal
 * calls Dispose on IDisposable objects and destroys GameObjects; any other object is simply
 * dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace NorvaDex.Utils
{
	public sealed class ObjPool
	{
		private ObjPool() {}

		private static readonly Dictionary<int, ArrayList> _POOL = new Dictionary<int, ArrayList>();
		private static readonly Dictionary<int, int> _SIZE = new Dictionary<int, int>();

		private static void _dispose(object obj)
		{
			if (obj != null)
			{
				if (obj is IDisposable)
					((IDisposable)obj).Dispose();
				else if (obj is GameObject)
					UnityEngine.Object.Destroy((GameObject)obj);
			}
		}

		public static ArrayList GetPool(int key)
		{
			if (_POOL.ContainsKey(key))
				return _POOL[key];
			return null;
		}

		public static object Get(int key)
		{
			object obj = null;
			if (_POOL.ContainsKey(key))
			{
				ArrayList list = _POOL[key];
				int last = list.Count - 1;
				if (last < 0)
					return null;
				obj = list[last];
				list.RemoveAt(last);
			}
			return obj;
		}

		public static void Add(int key, object obj)
		{
			if (!_POOL.ContainsKey(key))
				_POOL.Add(key, new ArrayList());
			ArrayList list = _POOL[key];
			if (list == null)
				_POOL.Add(key, new ArrayList());
			if (!list.Contains(obj))
				list.Add(obj);
		}

		/// <summary>
		/// With clearFlag, objects already pooled under the key are disposed first. The key is then
		/// given a cap and an empty list if it had none.
		/// </summary>
		public static bool Init(int key, int size, bool clearFlag = true)
		{
			if (clearFlag)
				Clear(key, clearFlag);
			if (_SIZE.ContainsKey(key))
				_SIZE[key] = size;
			else
				_SIZE.Add(key, size);
			if (!_POOL.ContainsKey(key))
				_POOL.Add(key, new ArrayList());
			return true;
		}

		/// <summary>
		/// Example: cap 5 with 8 pooled objects disposes and removes the last three.
		/// </summary>
		public static void GC(int key)
		{
			if (_POOL.ContainsKey(key))
			{
				ArrayList list = _POOL[key];
				if (list != null)
				{
					int size = GetSize(key);
					int excess = list.Count - size;
					int last = 0;
					while (excess-- > 0)
					{
						last = list.Count - 1;
						_dispose(list[last]);
						list.RemoveAt(last);
					}
				}
			}
		}

		public static void GC()
		{
			foreach (int key in _POOL.Keys)
				GC(key);
		}

		/// <summary>
		/// Removes every key but leaves the size caps in _SIZE.
		/// </summary>
		public static void Clear(bool disposeFlag = false)
		{
			if (disposeFlag)
			{
				foreach (ArrayList list in _POOL.Values)
				{
					foreach (object obj in list)
						_dispose(obj);
					list.Clear();
				}
			}
			_POOL.Clear();
		}

		/// <summary>
		/// Keeps the key with an empty list, so later Get calls return null.
		/// </summary>
		public static void Clear(int key, bool disposeFlag = false)
		{
			if (_POOL.ContainsKey(key))
			{
				ArrayList list = _POOL[key];
				if (disposeFlag)
				{
					foreach (object obj in list)
						_dispose(obj);
				}
				list.Clear();
			}
		}

		public static int GetSize(int key)
		{
			if (_SIZE.ContainsKey(key))
				return _SIZE[key];
			return int.MaxValue;
		}

		/// <summary>
		/// Returns one line per key with its pooled count.
		/// </summary>
		public static new string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("=============================\nObjPool : {");
			foreach (int key in _POOL.Keys)
			{
				ArrayList list = _POOL[key];
				sb.AppendLine(key + " : " + list.Count);
			}
			sb.AppendLine("}");
			return sb.ToString();
		}
	}
}
