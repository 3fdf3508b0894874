// Stand-in for PreviewLabs.PlayerPrefs, a file-backed key/value store: every change is written at
// once to PlayerPrefs.json in Application.persistentDataPath, so values survive a restart.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> sValues;
		static string sLoadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				// Read again whenever the data folder has changed.
				if (sValues == null || sLoadedFrom != FilePath)
				{
					sLoadedFrom = FilePath;
					sValues = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				}
				return sValues;
			}
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			Flush();
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Flush();
		}

		static void Flush()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(sValues));
		}
	}
}
