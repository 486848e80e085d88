/*
 * Unpacks files into persistentDataPath from a source location, which by default is the app's
 * packaged assets as a jar: URL. Reads give the persistent copy precedence, and deletes are also
 * supported.
 */
using System.IO;
using System.Text;
using UnityEngine;

namespace NorvaDex.Utils
{
	public sealed class FileUtil
	{
		private FileUtil() {}

		public static readonly string DEFAULT_PATH = "jar:file://" + Application.dataPath + "!/assets/";

		public static void CreateFile(string name, string content, string path = null)
		{
			path = path == null ? DEFAULT_PATH : path;
			string persistentPath = Application.persistentDataPath + "/";
			// An existing persistent file is never overwritten. Given content is written as text;
			// otherwise the bytes are fetched from the source.
			if (!File.Exists(persistentPath + name))
			{
				if (content != null)
				{
					File.WriteAllText(persistentPath + name, content, Encoding.Default);
					return;
				}
				WWW www = new WWW(path + name);
				while (!www.isDone) {}
				if (!string.IsNullOrEmpty(www.error))
				{
					Debug.Log("Error unpacking " + path + name);
					return;
				}
				File.WriteAllBytes(persistentPath + name, www.bytes);
			}
		}

		public static string ReadFile(string name, string path = null)
		{
			path = path == null ? DEFAULT_PATH : path;
			string persistentPath = Application.persistentDataPath + "/";
			// Without a persistent copy, the text comes straight from the source.
			if (!File.Exists(persistentPath + name))
			{
				WWW www = new WWW(path + name);
				while (!www.isDone) {}
				if (!string.IsNullOrEmpty(www.error))
					Debug.Log("Error unpacking " + path + name);
				return Encoding.Default.GetString(www.bytes);
			}
			return File.ReadAllText(persistentPath + name, Encoding.Default);
		}

		public static void DeleteFile(string name, string path = null)
		{
			// Unlike the other methods, the default here is the persistent folder.
			path = path == null ? Application.persistentDataPath + "/" : path;
			File.Delete(path + name);
		}
	}
}
