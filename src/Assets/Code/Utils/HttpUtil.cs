/*
 * Gives static access to a single HttpHelper. It reuses one already in the scene, or else creates
 * one on a new GameObject that survives scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NorvaDex.Utils
{
	public sealed class HttpUtil
	{
		private static HttpHelper _http;

		private HttpUtil() {}

		public static void GET(string url, System.Action<string> onSuccess, System.Action<string> onError = null)
		{
			http.GET(url, onSuccess, onError);
		}

		public static void POST(string url, Dictionary<string, string> post, System.Action<string> onSuccess, System.Action<string> onError = null)
		{
			http.POST(url, post, onSuccess, onError);
		}

		public static HttpHelper http
		{
			get
			{
				// Unity's overloaded null test also treats a destroyed helper as missing, so a new
				// one is found or created.
				if (!_http)
				{
					_http = Object.FindObjectOfType(typeof(HttpHelper)) as HttpHelper;
					if (!_http)
					{
						GameObject go = new GameObject("HttpHelper");
						_http = go.AddComponent<HttpHelper>();
						Object.DontDestroyOnLoad(go);
					}
				}
				return _http;
			}
		}
	}
}
