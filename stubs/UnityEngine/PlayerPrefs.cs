// Stands in for the Unity engine: PlayerPrefs, kept in a file under EngineHost.DataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	/// <summary>
	/// Imitates PlayerPrefs in a JSON file. Unlike Unity, which writes on Save or quit, every Set
	/// rewrites the whole file at once.
	/// </summary>
	public sealed class PlayerPrefs {
		internal static Dictionary<string, string> s_map;   // values kept as "i:5", "f:0.5", "s:text"
		static string FilePath => Path.Combine(EngineHost.DataPath, "PlayerPrefs.json");
		static Dictionary<string, string> Map {
			get {
				if (s_map == null) s_map = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				return s_map;
			}
		}
		static string Get(string key, char kind) => Map.TryGetValue(key, out string v) && v[0] == kind ? v.Substring(2) : null;
		static void Set(string key, char kind, string value) { Map[key] = kind + ":" + value; Save(); }

		public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
		public static int GetInt(string key, int defaultValue) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
		public static float GetFloat(string key, float defaultValue) { string v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) => Set(key, 's', value);
		public static string GetString(string key, string defaultValue) => Get(key, 's') ?? defaultValue;
		public static void Save() {
			Directory.CreateDirectory(EngineHost.DataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Map));
		}
	}
}
