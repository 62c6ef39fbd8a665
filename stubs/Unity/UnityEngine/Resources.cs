// Stand-in for UnityEngine.Resources: objects the host registers by name, and text assets from the Resources folder beside the binaries.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, Object> registered = new Dictionary<string, Object>();

		public static void Register(string name, Object obj)
		{
			registered[name] = obj;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (registered.TryGetValue(path, out Object obj) && obj)
			{
				if (systemTypeInstance.IsInstanceOfType(obj))
					return obj;
				GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
				if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance))
					return go.GetComponent(systemTypeInstance);
				if (go != null && systemTypeInstance == typeof(GameObject))
					return go;
			}
			// Only TextAssets come from disk; other types resolve only through Register, whereas
			// Unity loads any asset type from Resources folders.
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				return null;
			foreach (string ext in new[] { ".txt", ".csv", ".json", ".bytes" })
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				if (File.Exists(file))
				{
					TextAsset asset = new TextAsset(File.ReadAllBytes(file));
					asset.name = Path.GetFileName(path);
					return asset;
				}
			}
			return null;
		}
	}
}
