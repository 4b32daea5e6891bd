// Stand-in for the Unity engine: SystemInfo (this machine), Profiler (no-op samples) and the Assertions namespace.
using System;
using System.IO;

namespace UnityEngine
{
	public static class SystemInfo
	{
		const string IdFile = "device-unique-identifier";

		/// <summary>A 32-digit hex id made once and kept in a file under Application.persistentDataPath.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, IdFile);
				try
				{
					if (File.Exists(path))
					{
						string kept = File.ReadAllText(path).Trim();
						if (kept.Length > 0) return kept;
					}
					string id = Guid.NewGuid().ToString("N");
					File.WriteAllText(path, id);
					return id;
				}
				catch (IOException) { return Environment.MachineName.ToLowerInvariant(); }
			}
		}

		/// <summary>The machine's product name where Linux tells it, else "PC".</summary>
		public static string deviceModel
		{
			get
			{
				try
				{
					const string dmi = "/sys/class/dmi/id/product_name";
					if (File.Exists(dmi)) { string s = File.ReadAllText(dmi).Trim(); if (s.Length > 0) return s; }
				}
				catch (Exception) { }
				return "PC";
			}
		}

		public static int processorCount { get { return Environment.ProcessorCount; } }

		/// <summary>MHz from /proc/cpuinfo where it is given, else 0.</summary>
		public static int processorFrequency
		{
			get
			{
				try
				{
					foreach (string line in File.ReadLines("/proc/cpuinfo"))
						if (line.StartsWith("cpu MHz", StringComparison.Ordinal))
							return (int)double.Parse(line.Substring(line.IndexOf(':') + 1).Trim(), System.Globalization.CultureInfo.InvariantCulture);
				}
				catch (Exception) { }
				return 0;
			}
		}

		/// <summary>Memory in MB.</summary>
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
	}
}

namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		public static void BeginSample(string name) { }
		public static void EndSample() { }
	}
}

namespace UnityEngine.Assertions
{
	/// <summary>The scripts name the namespace but call none of its members.</summary>
	public static class Assert
	{
	}
}
