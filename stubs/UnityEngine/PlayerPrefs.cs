// Stand-in for Unity's engine API (UnityEngine): PlayerPrefs, kept as a JSON file in the
// persistent data folder (a temporary folder here), read once and cached.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> s_values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		public static int GetInt(string key, int defaultValue)
		{
			if (s_values == null)
			{
				s_values = File.Exists(FilePath)
					? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
					: new Dictionary<string, JsonElement>();
			}
			JsonElement value;
			return s_values.TryGetValue(key, out value) && value.ValueKind == JsonValueKind.Number ? value.GetInt32() : defaultValue;
		}
	}
}
