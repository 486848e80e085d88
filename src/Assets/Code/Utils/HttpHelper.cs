/*
 * Sends GET or form POST requests through Unity WWW, with one coroutine per request running on
 * this component. When a request finishes, the coroutine calls the success callback with the
 * response text if error is null, otherwise the error callback with the message. Either callback
 * may be null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HttpHelper : MonoBehaviour
{
	private void Start()
	{
	}

	public void GET(string url, System.Action<string> onSuccess = null, System.Action<string> onError = null)
	{
		WWW www = new WWW(url);
		StartCoroutine(WaitForRequest(www, onSuccess, onError));
	}

	public void POST(string url, Dictionary<string, string> post = null, System.Action<string> onSuccess = null, System.Action<string> onError = null)
	{
		WWWForm form = new WWWForm();
		// A null dictionary sends an empty form.
		if (post != null)
		{
			foreach (KeyValuePair<string, string> pair in post)
				form.AddField(pair.Key, pair.Value);
		}
		WWW www = new WWW(url, form);
		StartCoroutine(WaitForRequest(www, onSuccess, onError));
	}

	private IEnumerator WaitForRequest(WWW www, System.Action<string> onSuccess, System.Action<string> onError)
	{
		yield return www;
		if (www.error == null)
		{
			if (onSuccess != null)
				onSuccess(www.text);
		}
		else if (onError != null)
		{
			onError(www.error);
		}
	}
}
