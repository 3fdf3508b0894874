using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's text, read once from Resources "Strings": one key=value a line, "\n" in a value is a
/// line break. A key with no text gives the key itself.
/// </summary>
public static class FLoc
{
	const string cLanguage = "en";

	static Dictionary<string, string> sStrings;

	public static string GetString(string key)
	{
		if (sStrings == null)
		{
			sStrings = new Dictionary<string, string>();
			foreach (string line in Resources.Load<TextAsset>("Strings").text.Split('\n'))
			{
				int split = line.IndexOf('=');
				if (split > 0)
				{
					sStrings[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim().Replace("\\n", "\n");
				}
			}
		}
		string text;
		return sStrings.TryGetValue(key, out text) ? text : key;
	}

	public static string Format(string key, params object[] args)
	{
		return string.Format(GetString(key), args);
	}

	/// <summary>"m:ss" under an hour, "h:mm:ss" from an hour on.</summary>
	public static string GetFormattedTime(double seconds)
	{
		TimeSpan time = TimeSpan.FromSeconds(Math.Floor(seconds));
		if (time.TotalHours >= 1)
		{
			return string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
		}
		return string.Format("{0}:{1:00}", time.Minutes, time.Seconds);
	}

	/// <summary>The atlas element of an image with text in it, in the game's language.</summary>
	public static string GetImageName(string name)
	{
		return name + "_" + cLanguage + ".png";
	}
}
