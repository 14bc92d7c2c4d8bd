// Stand-in for the game engine's Resources folder and TextAsset. A file Resources/<path>.csv, .txt
// or .bytes beside the program is a TextAsset. Everything else is missing art and gets a blank
// placeholder named after the path: under Prefabs/ a blank prefab (carrying the game's script
// named after it), a name ending in _ssa a blank SsAnimation, otherwise a blank texture. A path
// loads the same object each time. Also WWW's URL escaping (the only part of WWW the game uses;
// there is no network).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			if (loaded.TryGetValue(path, out Object found) && found != null) {
				return found;
			}
			return loaded[path] = Make(path);
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object found = Load(path);
			return systemTypeInstance.IsInstanceOfType(found) ? found : null;
		}

		static Object Make(string path)
		{
			foreach (string extension in new[] { ".csv", ".txt", ".bytes" }) {
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
				if (File.Exists(file)) {
					return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
				}
			}
			if (path.StartsWith("Prefabs/")) {
				return GameObject.MakePrefab(Path.GetFileName(path));
			}
			if (path.EndsWith("_ssa")) {
				return new SsAnimation { name = path };
			}
			return Texture2D.Blank(path);
		}

		// Nothing is held apart from the cache, so there is nothing to free.
		public static void UnloadAsset(Object assetToUnload)
		{
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		internal static void Clear()
		{
			foreach (Object o in loaded.Values) {
				Object.DestroyImmediate(o);
			}
			loaded.Clear();
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;

		internal TextAsset(byte[] bytes)
		{
			data = bytes;
		}

		public byte[] bytes {
			get { return data; }
		}

		public string text {
			get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); }
		}
	}

	public class WWW
	{
		// Form encoding, as the engine's: a space becomes "+", other reserved bytes "%XX".
		public static string EscapeURL(string s)
		{
			return System.Net.WebUtility.UrlEncode(s);
		}
	}
}
