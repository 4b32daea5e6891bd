// Stand-in for the Unity engine: Resources (text assets from the project's Resources/ folder, objects the host or a test registered), TextAsset and ScriptableObject.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		/// <summary>The environment variable that names the Resources folder; else the first Resources/ found upward from the program or the working folder.</summary>
		public const string FolderVariable = "UNITY_RESOURCES_PATH";
		internal static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml" };

		static string Folder
		{
			get
			{
				string env = Environment.GetEnvironmentVariable(FolderVariable);
				if (!string.IsNullOrEmpty(env)) return env;
				foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
					for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
						if (Directory.Exists(Path.Combine(dir.FullName, "Resources"))) return Path.Combine(dir.FullName, "Resources");
				return null;
			}
		}

		static TextAsset LoadText(string path)
		{
			string folder = Folder;
			if (folder == null) return null;
			foreach (string ext in s_TextExtensions)
			{
				string file = Path.Combine(folder, path + ext);
				if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (s_Registered.TryGetValue(path, out Object o) && o && systemTypeInstance.IsInstanceOfType(o)) return o;
			// Only TextAsset is ever read from disk here, and any other requested type gives null
			// unless registered, unlike Unity, which loads any asset type under a Resources
			// folder.
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return LoadText(path);
			return null;
		}
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string prefix = path.TrimEnd('/');
			var found = s_Registered.Where(p => (prefix.Length == 0 || p.Key.Equals(prefix, StringComparison.OrdinalIgnoreCase) || p.Key.StartsWith(prefix + "/", StringComparison.OrdinalIgnoreCase)) && p.Value && systemTypeInstance.IsInstanceOfType(p.Value))
				.Select(p => p.Value).ToList();
			string folder = Folder;
			if (folder != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(Path.Combine(folder, prefix)))
				foreach (string file in Directory.GetFiles(Path.Combine(folder, prefix)).Where(f => s_TextExtensions.Contains(Path.GetExtension(f))).OrderBy(f => f, StringComparer.Ordinal))
					found.Add(new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) });
			return found.ToArray();
		}
		/// <summary>
		/// This only looks in the project's Resources folder and the registered objects, unlike
		/// Unity, which returns assets built into the engine.
		/// </summary>
		public static T GetBuiltinResource<T>(string path) where T : Object { return Load<T>(path); }
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
		public byte[] bytes { get { return m_Bytes; } }
		public override string ToString() { return text; }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(string className)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
			return type == null ? null : CreateInstance(type);
		}
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			Engine.RegisterLoose(so);
			Engine.Message(so, "Awake");
			Engine.Message(so, "OnEnable");
			return so;
		}
	}
}
