// Stand-in for the Unity engine's device side: Screen, Application, Social (sign-in is not rebuilt:
// never signed in), QualitySettings, Debug (to stderr), Random, Resources (files in the output's
// Resources folder) and AudioSource (prints what plays and at what volume).
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
	}

	public static class Screen
	{
		static Resolution sResolution = new Resolution { width = 1920, height = 1080, refreshRate = 60 };

		public static int width { get { return sResolution.width; } }
		public static int height { get { return sResolution.height; } }
		public static bool fullScreen { get; set; }
		public static Resolution currentResolution { get { return sResolution; } }

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
		{
			sResolution.width = width;
			sResolution.height = height;
			if (preferredRefreshRate > 0)
			{
				sResolution.refreshRate = preferredRefreshRate;
			}
			fullScreen = fullscreen;
		}
	}

	public static class Application
	{
		/// <summary>A setting: the example and the tests point it at a folder of their own.</summary>
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "GameData");

		/// <summary>The device would open a browser; here the URL is printed.</summary>
		public static void OpenURL(string url)
		{
			Console.WriteLine("[url] " + url);
		}
	}

	public class LocalUser
	{
		public bool authenticated { get { return false; } }
	}

	public static class Social
	{
		public static LocalUser localUser { get; } = new LocalUser();

		public static void ShowLeaderboardUI()
		{
			Console.WriteLine("[social] leaderboard UI");
		}

		public static void ShowAchievementsUI()
		{
			Console.WriteLine("[social] achievements UI");
		}
	}

	public static class QualitySettings
	{
		public static int antiAliasing { get; set; }
		public static int shadowQuality { get; set; }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.Error.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}
	}

	public static class Random
	{
		static System.Random sRandom = new System.Random();

		/// <summary>0 to 1 inclusive.</summary>
		public static float value { get { return (float)sRandom.NextDouble(); } }

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static void InitState(int seed)
		{
			sRandom = new System.Random(seed);
		}
	}

	public class TextAsset
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		/// <summary>Reads Resources/&lt;path&gt;.* beside the program; null when there is none.</summary>
		public static T Load<T>(string path) where T : TextAsset, new()
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? string.Empty);
			if (!Directory.Exists(folder))
			{
				return null;
			}
			foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
			{
				return new T { text = File.ReadAllText(file) };
			}
			return null;
		}
	}

	public class AudioSource
	{
		public string clip;
		public bool loop;
		public float volume = 1f;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[audio] play {0} at volume {1:0.##}{2}", clip, volume, loop ? " (loop)" : string.Empty));
		}

		public void Stop()
		{
			if (isPlaying)
			{
				Console.WriteLine("[audio] stop " + clip);
			}
			isPlaying = false;
		}

		public void PlayOneShot(string sound, float volumeScale)
		{
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[audio] play {0} at volume {1:0.##}", sound, volume * volumeScale));
		}
	}
}
