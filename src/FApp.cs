using UnityEngine;

/// <summary>
/// The game's entry point and static facade over its parts.
/// </summary>
public class FApp : MonoBehaviour
{
	public const int cAntiAliasingSamples = 4;

	public static FPlayerData PlayerData { get; set; }
	public static FPlayerStats PlayerStats { get; set; }
	public static FSoundManager SoundManager { get; set; }
	public static bool InitComplete { get; set; }

	/// <summary>
	/// Applies PlayerData's shadow quality and anti-aliasing to the engine. Nothing happens before
	/// PlayerData is set (FPlayerData's Load calls this for any instance).
	/// </summary>
	public static void UpdateQualitySettings()
	{
		if (PlayerData == null)
		{
			return;
		}
		QualitySettings.shadowQuality = PlayerData.ShadowQuality;
		QualitySettings.antiAliasing = PlayerData.EnableAA ? cAntiAliasingSamples : 0;
	}

	/// <summary>
	/// Applies PlayerData's resolution, full screen and refresh rate to the engine's Screen.
	/// </summary>
	public static void UpdateVideoMode()
	{
		Screen.SetResolution(PlayerData.ResolutionWidth, PlayerData.ResolutionHeight, PlayerData.FullScreen, PlayerData.RefreshRate);
	}

	/// <summary>
	/// Puts progress back to a fresh FPlayerStats.
	/// </summary>
	public static void ResetUpgradeableData()
	{
		PlayerStats = new FPlayerStats();
	}
}
