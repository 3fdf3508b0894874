/*
 * Checks that player data, settings and save slots survive restarts and damage. Each test saves
 * through FPlayerData, boots again from the same folder with TestWorld.Boot, and compares what
 * comes back. Other tests check the rotating FSaveFile copies, versioned FPlayerStats text and
 * slot switching on their own. TestWorld.Start gives each test a new folder, engine and FApp
 * statics. Tests that change FPlayerStats.CurrentVersion or the culture put them back in a finally
 * so later tests see the usual values.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveDataTests
{
	const int cNormal = (int)FPlayerStats.SaveTypes.NORMAL;
	const int cClassic = (int)FPlayerStats.SaveTypes.CLASSIC;

	// ========================================================================
	//  Jobs
	// ========================================================================
	[Fact]
	public void SettingsAndProgressSurviveARestart()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// German formatting writes decimal commas, so the round trip of 0.25 and 12.5 below checks
		// that saving and loading work under a culture other than the default.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			string folder = TestWorld.Start();
			FPlayerData data = TestWorld.Boot();
			Guid guid = data.PlayerGuid;
			DateTime installed = data.InstalledDateTime;
			Assert.NotEqual(Guid.Empty, guid);
			Assert.NotEqual(DateTime.MinValue, installed);
			// A first boot has made a GUID and an install date and marks the data as needing a
			// save.
			Assert.True(data.NeedSave);
			// RealSave(null, true) writes the default file and clears NeedSave.
			data.RealSave(null, true);
			Assert.False(data.NeedSave);
			Assert.True(File.Exists(Path.Combine(folder, FPlayerData.cDefaultFilename)));

			data = TestWorld.Boot();
			// The second boot keeps the GUID rather than making a new one.
			Assert.Equal(guid, data.PlayerGuid);
			data.EffectVolume = 0.25f;
			data.MusicVolume = 0f;
			data.AddPermanentUnlock("Hero2");
			data.AddConsoleCommand("give all");
			data.SetShadowQuality(1, false);
			data.SetEnableAA(false, false);
			data.SetEnableBloom(false, false);
			data.SetEnableSSAO(false, false);
			data.AllowZoom = true;
			data.SetNewThing("Hat", true);
			FApp.PlayerStats.AddSaveSlot(cClassic);
			FApp.PlayerStats.SwitchSaveSlot(0);
			FApp.PlayerStats.CurrentWorld = "Forest";
			FApp.PlayerStats.CurrentPlayerState.TotalGameTime = 12.5f;
			FApp.PlayerStats.CurrentPlayerState.FoundCollectibles.Add("Gem1");
			FApp.PlayerStats.CurrentPlayerState.UnlockedCharacters.Add("Hero2");
			data.RealSave(null, true);

			data = TestWorld.Boot();
			Assert.Equal(guid, data.PlayerGuid);
			Assert.Equal(installed, data.InstalledDateTime);
			// Effect volume is checked on FApp.SoundManager, where the loaded value ends up.
			Assert.Equal(0.25f, FApp.SoundManager.EffectVolume);
			Assert.Equal(0f, data.MusicVolume);
			Assert.Equal(new[] { "Hero2" }, data.PermanentUnlocks);
			Assert.Equal(new[] { "give all" }, data.ConsoleCommands);
			Assert.Equal((1, false, false, false, true), (data.ShadowQuality, data.EnableAA, data.EnableBloom, data.EnableSSAO, data.AllowZoom));
			Assert.True(data.IsNewThing("Hat"));
			// The classic slot comes back and can be selected by its type.
			Assert.True(FApp.PlayerStats.SwitchToFirstSaveSlotOfType(cClassic));
			FPlayerState slot = FApp.PlayerStats.CurrentPlayerState;
			Assert.Equal(("Forest", 12.5f), (slot.CurrentWorld, slot.TotalGameTime));
			Assert.Equal(new[] { "Gem1" }, slot.FoundCollectibles);
			Assert.Equal(new[] { "Hero2" }, slot.UnlockedCharacters);
			Assert.False(data.HadCorruptedSaveData);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void ADamagedNewestCopyFallsBackToOlderCopyThenBackupThenFreshStart()
	{
		string folder = TestWorld.Start();
		FPlayerData data = TestWorld.Boot();
		data.EffectVolume = 0.2f;
		data.RealSave(null, true);
		data.EffectVolume = 0.3f;
		data.RealSave(null, true);
		// After two saves, the copy ending .1 holds the newer 0.3. Damaging it must fall back to
		// the older copy's 0.2 and set the corruption flag.
		File.WriteAllText(Path.Combine(folder, FPlayerData.cDefaultFilename + ".1"), "garbage");

		data = TestWorld.Boot();
		Assert.True(data.HadCorruptedSaveData);
		Assert.Equal(0.2f, data.EffectVolume);

		// With every copy damaged, the value comes back from the backup, which holds the last
		// save's 0.3.
		foreach (string file in Directory.GetFiles(folder, FPlayerData.cDefaultFilename + "*"))
		{
			File.WriteAllText(file, "garbage");
		}
		data = TestWorld.Boot();
		Assert.Equal(0.3f, data.EffectVolume);

		foreach (string file in Directory.GetFiles(folder, FPlayerData.cDefaultFilename + "*"))
		{
			File.Delete(file);
		}
		// Only with the files deleted and the PlayerPrefs store cleared does a boot start fresh:
		// default volume, no corruption flag and a save pending.
		PreviewLabs.PlayerPrefs.DeleteAll();
		data = TestWorld.Boot();
		Assert.False(data.HadCorruptedSaveData);
		Assert.Equal(FPlayerData.DefaultEffectVolume, data.EffectVolume);
		Assert.True(data.NeedSave);
	}

	[Fact]
	public void DebugLoadAllSavedPlayerDataFindsTheOldAndTheCurrentFile()
	{
		TestWorld.Start();
		FPlayerData data = TestWorld.Boot();
		FApp.PlayerStats.AddSaveSlot(cClassic);
		// The classic slot goes to the older PlayerData.xml; after a wipe, a normal slot goes to
		// the default file.
		data.RealSave("PlayerData.xml");
		FApp.PlayerStats.FullWipePlayerState();
		FApp.PlayerStats.AddSaveSlot(cNormal);
		data.RealSave(null, true);

		// Both files are found, the older name first. Each is checked by reading its SavedState
		// element back into new stats.
		FPlayerData[] all = FPlayerData.DebugLoadAllSavedPlayerData();
		Assert.Equal(new[] { "PlayerData.xml", FPlayerData.cDefaultFilename }, Array.ConvertAll(all, d => d.Filename));
		int[] types = Array.ConvertAll(all, d =>
		{
			FPlayerStats stats = new FPlayerStats();
			stats.Deserialize(d.LoadedXmlDoc.DocumentElement.GetChildValue("SavedState", string.Empty));
			return stats.SavedPlayerStates.Count == 1 ? stats.SavedPlayerStates[0].SaveType : -1;
		});
		Assert.Equal(new[] { cClassic, cNormal }, types);
		// Passing false returns a single file.
		Assert.Single(FPlayerData.DebugLoadAllSavedPlayerData(false));
	}

	[Fact]
	public void BookkeepingCallsBehaveAsDocumented()
	{
		TestWorld.Start();
		FPlayerData data = TestWorld.Boot();
		int changes = 0;
		Action counter = () => changes++;
		data.AddNewThingsChangedEvent(counter);
		// The handler is registered twice and each value is set twice, yet only two changes are
		// counted, one for true and one for false. So a second registration is ignored, and only a
		// real change fires.
		data.AddNewThingsChangedEvent(counter);
		data.SetNewThing("Hat", true);
		data.SetNewThing("Hat", true);
		Assert.True(data.IsNewThing("Hat"));
		// Hat is counted for the prefix "Ha".
		Assert.Equal(1, data.GetNumberNewThings("Ha"));
		data.SetNewThing("Hat", false);
		data.SetNewThing("Hat", false);
		Assert.Equal(2, changes);
		Assert.Empty(data.NewThings);

		foreach (string command in new[] { "a", "a", "b", "a" })
		{
			data.AddConsoleCommand(command);
		}
		// Only the "a" directly after another "a" is dropped; the "a" after "b" is kept.
		Assert.Equal(new[] { "a", "b", "a" }, data.ConsoleCommands);
		for (int i = 0; i < FPlayerData.cConsoleCommandLimit - 2; i++)
		{
			data.AddConsoleCommand("c" + i);
		}
		// Three commands plus cConsoleCommandLimit - 2 more make one over the limit, so the oldest
		// "a" goes and "b" comes first.
		Assert.Equal(FPlayerData.cConsoleCommandLimit, data.ConsoleCommands.Count);
		Assert.Equal("b", data.ConsoleCommands[0]);

		data.AddPermanentUnlock("Hero2");
		data.AddPermanentUnlock("Hero2");
		Assert.Single(data.PermanentUnlocks);

		byte[] guidBytes = new byte[16];
		// The GUID's first four bytes hold a quarter of uint.MaxValue. The assertions expect it
		// inside a 30 subset but not a 20 or 0 one.
		BitConverter.GetBytes(uint.MaxValue / 4).CopyTo(guidBytes, 0);
		data.PlayerGuid = new Guid(guidBytes);
		Assert.Equal((false, true, false), (data.IsInRandomSubset(20f), data.IsInRandomSubset(30f), data.IsInRandomSubset(0f)));
		Assert.Equal(data.GetRandomSubsetScore(new byte[] { 7 }), data.GetRandomSubsetScore(new byte[] { 7 }));
		// The score is the same for the same salt and differs when there is no salt.
		Assert.NotEqual(data.GetRandomSubsetScore(), data.GetRandomSubsetScore(new byte[] { 7 }));

		data.SaveGenericKey("Seen", "yes");
		Assert.Equal("yes", data.LoadGenericKey("Seen", "no"));
		Guid guid = data.PlayerGuid;
		DateTime installed = data.InstalledDateTime;
		data.EffectVolume = 0f;
		FApp.PlayerStats.AddSaveSlot(cNormal);
		data.NeedSave = false;
		// NeedSave is cleared just before, so its return to true shows that the clear asked for a
		// save. The GUID and install date survive, while generic keys, volume and slots are reset.
		data.ClearAllExceptPurchases();
		Assert.Equal((guid, installed), (data.PlayerGuid, data.InstalledDateTime));
		Assert.Equal("no", data.LoadGenericKey("Seen", "no"));
		Assert.Equal(FPlayerData.DefaultEffectVolume, FApp.SoundManager.EffectVolume);
		Assert.Empty(FApp.PlayerStats.SavedPlayerStates);
		Assert.True(data.NeedSave);

		data.SetResolution(800, 600, 75, false, true);
		Assert.Equal((800, 600, 75, false), (Screen.width, Screen.height, Screen.currentResolution.refreshRate, Screen.fullScreen));
		// SetResolution with a final true applies at once, so the screen matches the desired mode.
		Assert.False(data.DoesDesiredVideoModeDiffer());
		data.SetFullScreen(true, false);
		// SetFullScreen with false only records the wish, so the desired mode differs until it is
		// applied with true.
		Assert.True(data.DoesDesiredVideoModeDiffer());
		data.SetFullScreen(true, true);
		Assert.False(data.DoesDesiredVideoModeDiffer());
	}

	// ========================================================================
	//  Rules
	// ========================================================================
	[Fact]
	public void CyclingSavesRotateAndARestartReadsTheNewestFirst()
	{
		TestWorld.Start();
		// A cycling save file, written four times.
		FSaveFile file = new FSaveFile("Cycle.xml", true, false, false, false, false);
		foreach (string text in new[] { "a", "b", "c", "d" })
		{
			file.Save(text);
		}
		file = new FSaveFile("Cycle.xml", true, false, false, false, false);
		string read = string.Empty;
		// The loop reads one more time than CycleCount. Each Load reads at the cycle position, and
		// RewindCyclePosition steps back to the previous copy. "dcbd" shows the newest d, then c
		// and b, after which it wraps to d; a is gone.
		for (int i = 0; i < file.CycleCount + 1; i++)
		{
			file.Load(false);
			read += file.DataAsUTF8String;
			file.RewindCyclePosition();
		}
		Assert.Equal("dcbd", read);
		// Load(true) yields empty data here.
		file.Load(true);
		Assert.Equal(string.Empty, file.DataAsUTF8String);
	}

	[Fact]
	public void StatsFromAnOlderVersionAreDroppedAndFlagged()
	{
		FPlayerStats stats = new FPlayerStats();
		stats.AddSaveSlot(cNormal);
		string text = stats.Serialize();
		FPlayerStats loaded = new FPlayerStats();
		loaded.Deserialize(text);
		Assert.Single(loaded.SavedPlayerStates);
		Assert.False(loaded.HadOutOfDateSaves);
		// Text written under the earlier version is dropped and flagged once the version is
		// raised; the finally lowers it again.
		FPlayerStats.CurrentVersion++;
		try
		{
			loaded.Deserialize(text);
		}
		finally
		{
			FPlayerStats.CurrentVersion--;
		}
		Assert.Empty(loaded.SavedPlayerStates);
		Assert.True(loaded.HadOutOfDateSaves);
		// An empty string loads no slots.
		loaded.Deserialize(string.Empty);
		Assert.Empty(loaded.SavedPlayerStates);
	}

	[Fact]
	public void SlotSwitchingFollowsTypeAndIndex()
	{
		TestWorld.Start();
		// NeedSave is cleared so the final check shows that the slot changes set it again.
		TestWorld.Boot().NeedSave = false;
		FPlayerStats stats = FApp.PlayerStats;
		stats.AddSaveSlot(cClassic);
		stats.AddSaveSlot(cNormal);
		Assert.Null(stats.CurrentPlayerState);
		// The first normal slot is index 1, after the classic one.
		Assert.True(stats.SwitchToFirstSaveSlotOfType(cNormal));
		stats.CurrentWorld = "Cave";
		// Index 2 is out of range, so the switch fails and the current slot stays.
		Assert.False(stats.SwitchSaveSlot(2));
		Assert.Same(stats.SavedPlayerStates[1], stats.CurrentPlayerState);
		Assert.True(stats.SwitchSaveSlot(0));
		// Slot 0, the classic one, has its own world, which was never set.
		Assert.Null(stats.CurrentWorld);
		stats.FullWipePlayerState();
		// After a full wipe no slot of any type is left, and none is current.
		Assert.False(stats.SwitchToFirstSaveSlotOfType(cClassic));
		Assert.Null(stats.CurrentPlayerState);
		Assert.True(FApp.PlayerData.NeedSave);
	}
}
