// Stand-in for Unity's PlayerPrefs: typed key/values kept in prefs.txt (JSON) under PlayerLoop.dataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;
		static string FilePath { get { return Path.Combine (PlayerLoop.dataPath, "prefs.txt"); } }

		// Read lazily, and again when dataPath changes or after PlayerLoop.LoadFirst. Stored as "i:5", "s:text".
		static Dictionary<string, object> Values {
			get {
				string path = FilePath;
				if (values == null || path != loadedFrom) {
					loadedFrom = path;
					values = !File.Exists (path) ? new Dictionary<string, object> ()
						: JsonSerializer.Deserialize<Dictionary<string, string>> (File.ReadAllText (path)).ToDictionary (kv => kv.Key, kv => Parse (kv.Value));
				}
				return values;
			}
		}

		static object Parse (string s)
		{
			string v = s.Substring (2);
			return s [0] == 'i' ? int.Parse (v, CultureInfo.InvariantCulture) : (object)v;
		}

		internal static void Unload () { values = null; }
		public static void SetInt (string key, int value) { Set (key, value); }
		public static void SetString (string key, string value) { Set (key, value); }
		public static int GetInt (string key, int defaultValue = 0) { return Values.TryGetValue (key, out object v) && v is int i ? i : defaultValue; }
		public static string GetString (string key, string defaultValue = "") { return Values.TryGetValue (key, out object v) && v is string s ? s : defaultValue; }

		static void Set (string key, object value)
		{
			Values [key] = value;
			// Every set writes prefs.txt at once, whereas Unity's PlayerPrefs keeps changes in
			// memory until Save is called or the application quits normally.
			Save ();
		}

		public static void Save ()
		{
			Dictionary<string, string> text = Values.ToDictionary (kv => kv.Key,
				kv => (kv.Value is int ? "i:" : "s:") + System.Convert.ToString (kv.Value, CultureInfo.InvariantCulture));
			Directory.CreateDirectory (PlayerLoop.dataPath);
			File.WriteAllText (FilePath, JsonSerializer.Serialize (text, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		}
	}
}
