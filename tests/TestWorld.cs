using System.IO;
using UnityEngine;

static class TestWorld
{
	/// <summary>A fresh data folder and engine, with new stats and sound manager in FApp.</summary>
	public static string Start()
	{
		string folder = Path.Combine(Path.GetTempPath(), "GameTests", Path.GetRandomFileName());
		Directory.CreateDirectory(folder);
		Application.persistentDataPath = folder;
		Engine.Reset();
		FApp.PlayerStats = new FPlayerStats();
		FApp.SoundManager = new FSoundManager();
		return folder;
	}

	/// <summary>Starts the save data as the program does: new stats and player data, Load(false).</summary>
	public static FPlayerData Boot()
	{
		FApp.PlayerStats = new FPlayerStats();
		FApp.PlayerData = new FPlayerData();
		FApp.PlayerData.Load(false);
		return FApp.PlayerData;
	}
}
