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
	public static FWorld World { get; set; }
	public static FWorldManager WorldManager { get; set; }
	public static FProtoUnitManager ProtoUnitManager { get; set; }
	public static FHUD HUD { get; set; }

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

	// ========================================================================
	//  Engine messages
	// ========================================================================
	/// <summary>
	/// Sets up the framework, the data and the save data, then shows the title page.
	/// </summary>
	void Awake()
	{
		InitComplete = false;
		World = null;
		Engine.AddComponent<Futile>();
		WorldManager = new FWorldManager(Resources.Load<TextAsset>("Worlds").text);
		ProtoUnitManager = new FProtoUnitManager(Resources.Load<TextAsset>("ProtoUnits").text);
		SoundManager = new FSoundManager();
		PlayerStats = new FPlayerStats();
		PlayerData = new FPlayerData();
		PlayerData.Load(false);
		HUD = new FHUD();
		HUD.PushPage(HUD.PageLegendMainMenu);
		InitComplete = true;
	}

	/// <summary>
	/// Input for the pages, music fades, play time while a world runs, and the save when one is asked
	/// for.
	/// </summary>
	void Update()
	{
		HUD.HandleInput(Time.deltaTime);
		SoundManager.Update(Time.deltaTime);
		if (World != null && World.State == FWorld.GameState.RUNNING && PlayerStats.CurrentPlayerState != null)
		{
			PlayerStats.CurrentPlayerState.TotalGameTime += Time.deltaTime;
		}
		if (PlayerData.NeedSave || PlayerData.QueuedSave)
		{
			PlayerData.RealSave();
		}
	}

	/// <summary>
	/// Saves once any write still in progress is done (RealSave only queues behind it), and waits
	/// until the save is on disk.
	/// </summary>
	void OnApplicationQuit()
	{
		do
		{
			PlayerData.RealSave(null, true);
		}
		while (PlayerData.QueuedSave);
	}
}
