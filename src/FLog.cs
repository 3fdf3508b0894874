using UnityEngine;

/// <summary>
/// The game's log, written to the engine's Debug output.
/// </summary>
public static class FLog
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}

	public static void Warning(string message)
	{
		Debug.LogWarning(message);
	}

	public static void Error(string message)
	{
		Debug.LogError(message);
	}
}
