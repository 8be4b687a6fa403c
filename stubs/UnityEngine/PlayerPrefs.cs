// Stand-in for UnityEngine.PlayerPrefs: int/float/string values kept in the JSON file Engine.PrefsFile (written on each change).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> store;
		static string loadedFrom;
		static JsonSerializerOptions plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		static Dictionary<string, object> Store
		{
			get
			{
				if (store == null || loadedFrom != Engine.PrefsFile)
					Load();
				return store;
			}
		}

		internal static void Load()
		{
			loadedFrom = Engine.PrefsFile;
			store = File.Exists(loadedFrom) ? Parse(File.ReadAllText(loadedFrom)) : new Dictionary<string, object>();
		}

		// the whole store as one JSON text: whole numbers are ints, numbers with a point are floats
		internal static string Text
		{
			get
			{
				StringBuilder sb = new StringBuilder("{");
				foreach (KeyValuePair<string, object> p in Store)
				{
					string v = p.Value is string ? JsonSerializer.Serialize((string)p.Value, plain) : p.Value is int ? p.Value.ToString()
						: ((float)p.Value).ToString("R", CultureInfo.InvariantCulture);
					if (p.Value is float && v.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0)
						v += ".0";
					sb.Append(sb.Length > 1 ? "," : "").Append(JsonSerializer.Serialize(p.Key, plain)).Append(':').Append(v);
				}
				return sb.Append('}').ToString();
			}
			set
			{
				store = Parse(value);
				Save();
			}
		}

		static Dictionary<string, object> Parse(string json)
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			using (JsonDocument doc = JsonDocument.Parse(json))
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				{
					string raw = p.Value.GetRawText();
					d[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString()
						: raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 ? (object)p.Value.GetInt32() : (object)p.Value.GetSingle();
				}
			return d;
		}

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Store.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		static void Set(string key, object value)
		{
			Store[key] = value;
			// Each change is written to the file at once in this stub, whereas Unity keeps changes
			// in memory until Save is called or the application quits.
			Save();
		}

		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static bool HasKey(string key) { return Store.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			Store.Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			Store.Clear();
			Save();
		}

		public static void Save() { File.WriteAllText(Engine.PrefsFile, Text); }
	}
}
