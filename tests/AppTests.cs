/*
 * Drives the whole game through its title screen, menus, dialogs and first level. It boots FApp
 * into a fresh data folder, presses on-screen nodes by name or by stage point, and queues keys. It
 * then checks the stage, the save data and what the service classes printed. Each test begins with
 * TestWorld.Start, so files and statics do not carry over between tests. Boot adds FApp as the
 * engine would, and a second Boot in the same test reads back what the first run left in the
 * folder. Tap and Key run half a second afterwards so page transitions finish before the next
 * check.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AppTests
{
	/// <summary>
	/// Slot types as the int values that AddSaveSlot, SaveType and WriteSave take.
	/// </summary>
	const int cNormal = (int)FPlayerStats.SaveTypes.NORMAL;
	const int cClassic = (int)FPlayerStats.SaveTypes.CLASSIC;

	/// <summary>Starts the game as the engine does, in the current data folder.</summary>
	static void Boot()
	{
		// Resetting first lets a second Boot in the same test start a new engine over the same
		// data folder, which is how the restart checks read their saves back.
		Engine.Reset();
		Screen.SetResolution(1920, 1080, false);
		Engine.AddComponent<FApp>();
		Engine.Frame(1f / 60f);
	}

	static void Tap(string name)
	{
		UITest.Tap(UITest.Find(name));
		// Half a second lets the tapped page finish its transition before the caller checks
		// OnStage.
		Engine.Run(0.5f);
	}

	static string Text(string name)
	{
		FLabel label = (FLabel)UITest.Find(name);
		// Null when no node has this name, so a test can check that a dialog has gone.
		return label == null ? null : label.Text;
	}

	static string At(FNode node)
	{
		// Rounded to whole units so two positions can be compared as text.
		return string.Format("{0:0} {1:0}", node.StageRect.x, node.StageRect.y);
	}

	static void Key(KeyCode key)
	{
		Input.QueueKey(key);
		Engine.Run(0.5f);
	}

	/// <summary>A save file with one slot of the type that has found the collectibles.</summary>
	static void WriteSave(string filename, bool checkedForLostSaves, int saveType, params string[] found)
	{
		FApp.PlayerStats = new FPlayerStats();
		FApp.PlayerStats.AddSaveSlot(saveType);
		FApp.PlayerStats.SavedPlayerStates[0].FoundCollectibles.AddRange(found);
		FPlayerData data = new FPlayerData();
		data.Load(false);
		data.HasCheckedForLostSaves = checkedForLostSaves;
		data.AddPermanentUnlock("Scout");
		// A null filename writes the default save file, as RealSave(null, true) does in the save
		// tests; a name such as PlayerData.xml writes that file. FApp.PlayerStats is replaced
		// above so the slot set up there is the one saved.
		data.RealSave(filename);
	}

	// ========================================================================
	//  Jobs
	// ========================================================================
	[Fact]
	public void TitleScreenPlaysItsIntroAndOpensWhatItsButtonsSay()
	{
		TestWorld.Start();
		string printed = UITest.Printed(Boot);
		Assert.Contains("[audio] play MenuTheme", printed);
		FNode letter = UITest.Find("PageLegendMainMenu.Stranger0");
		FNode bar = UITest.Find("PageLegendMainMenu.TopBar");
		// Taken before any time passes, while the letter is still moving in and the top bar is
		// hidden.
		string flying = At(letter);
		Assert.False(bar.IsDrawn);
		Engine.Run(4.5f);
		string landed = At(letter);
		Assert.NotEqual(flying, landed);
		// After 4.5 s the letter has landed and the bar is drawn but still growing; one more
		// second brings the bar to full scale with the letter unmoved.
		Assert.True(bar.IsDrawn && bar.ScaleX < 1f);
		Engine.Run(1f);
		Assert.Equal((landed, 1f), (At(letter), bar.ScaleX));

		FNode start = UITest.Find("PageLegendMainMenu.NewGameButton");
		// The start button blinks: its visibility flips within 0.4 s.
		bool shown = start.Visible;
		Engine.Run(0.4f);
		Assert.NotEqual(shown, start.Visible);

		Tap("PageLegendMainMenu.NewGameButton");
		Assert.True(FApp.HUD.PageGameModeChoice.OnStage);
		Key(KeyCode.Escape);
		Tap("PageLegendMainMenu.OptionsButton");
		Assert.True(FApp.HUD.PagePregameOptions.OnStage);
		Key(KeyCode.Escape);
		// Watch Show opens a web link and logs a Social analytics event, both seen only in what
		// the url and analytics services print.
		printed = UITest.Printed(() => Tap("PageLegendMainMenu.WatchShowButton"));
		Assert.Contains("[url] https://", printed);
		Assert.Contains("[analytics] Social:", printed);

		// A tap during a new intro skips to its end.
		FApp.HUD.PopPage(FApp.HUD.PageLegendMainMenu);
		// Popping and pushing the menu restarts its intro. After 0.5 s it is mid-flight, and one
		// tap anywhere must put the letter and bar at their end state.
		FApp.HUD.PushPage(FApp.HUD.PageLegendMainMenu);
		Engine.Run(0.5f);
		UITest.Tap(0, 0);
		Assert.Equal((landed, 1f), (At(letter), bar.ScaleX));
	}

	[Fact]
	public void TitleScreenMergesTheOldSaveOnceAndTellsOfOutOfDateSaves()
	{
		TestWorld.Start();
		// An older save file named PlayerData.xml, holding a normal slot with one collectible.
		WriteSave("PlayerData.xml", true, cNormal, "Town.Square.Film");
		// The default save is written at version 0 with a classic slot and HasCheckedForLostSaves
		// false. The finally puts the version back to 1 even if writing fails.
		FPlayerStats.CurrentVersion = 0;
		try
		{
			WriteSave(null, false, cClassic);
		}
		finally
		{
			FPlayerStats.CurrentVersion = 1;
		}

		Boot();
		Assert.Equal("Saves Out of Date", Text("DialogOk.Title"));
		// The out-of-date notice sits on the pages layer above a darkening node over the main
		// menu.
		Assert.Equal(new[] { "PageLegendMainMenu", "HUD.Darken", "DialogOk" }, UITest.Find("HUD.Pages").Children.Select(page => page.Name));
		// Only the normal slot from PlayerData.xml remains: the out-of-date classic slot is
		// dropped and the older file's slot is taken in.
		Assert.Equal(new[] { cNormal }, FApp.PlayerStats.SavedPlayerStates.Select(state => state.SaveType));
		Assert.Contains("Scout", FApp.PlayerData.PermanentUnlocks);
		Key(KeyCode.Escape);
		Assert.Null(UITest.Find("DialogOk.Title"));
		Engine.Quit();

		// This second Boot reads what the first run left behind: no notice again and still one
		// slot, so the merge is not repeated.
		Boot();
		Assert.Null(UITest.Find("DialogOk.Title"));
		Assert.Single(FApp.PlayerStats.SavedPlayerStates);
	}

	[Fact]
	public void GameModeChoiceListsTheSlotsAndLoadsTheChosenOne()
	{
		TestWorld.Start();
		Boot();
		FApp.PlayerStats.AddSaveSlot(cClassic);
		FPlayerState slot = FApp.PlayerStats.SavedPlayerStates[0];
		slot.CurrentWorld = "Town";
		// 65 s appears as 1:05 in the slot's text below.
		slot.TotalGameTime = 65f;
		slot.FoundCollectibles.Add("Town.Square.Film");
		FUIPage page = FApp.HUD.PageGameModeChoice;

		FApp.HUD.PushPage(page);
		Engine.Run(0.5f);
		// Everything drawn on the page, in draw order; the classic slot shows its time played and
		// its completion from one found collectible.
		Assert.Equal("Dialog003.png Select Game Mode Button002.png Normal A new adventure with the full story. "
			+ "Button002.png Classic Hero_Icon_Full.png Time played: 1:05\n25.0% complete Saves can be reset from the options menu.", UITest.Shown(page));
		Key(KeyCode.Escape);
		Assert.False(page.OnStage);
		FApp.HUD.PushPage(page);
		Engine.Run(0.5f);
		// A tap far to the left, outside the dialog, closes the page as Escape did.
		UITest.Tap(-900, 0);
		Engine.Run(0.5f);
		Assert.False(page.OnStage);

		FApp.HUD.PushPage(page);
		Engine.Run(0.5f);
		Tap("PageGameModeChoice.SaveButton_0");
		Assert.Equal("Town", FApp.World.Name);
		Assert.Same(slot, FApp.PlayerStats.CurrentPlayerState);
		Assert.True(FApp.HUD.PageLegendWorld.OnStage);
		// Loading straight from the mode choice leaves neither the menu, the mode choice nor a
		// loading screen on stage.
		Assert.False(FApp.HUD.PageLegendMainMenu.OnStage || page.OnStage || UITest.Find("PageLoadingScreen") != null);
	}

	[Fact]
	public void OptionsToggleSoundAndMusicForGoodAndGuardTheReset()
	{
		TestWorld.Start();
		Boot();
		FApp.HUD.PushPage(FApp.HUD.PagePregameOptions);
		// Pushed pages sit on the stage's first child, after the menu and the darkening node.
		Assert.Equal(new[] { "PageLegendMainMenu", "HUD.Darken", "PagePregameOptions" }, Futile.Instance.Stage.Children[0].Children.Select(node => node.Name));
		Tap("PagePregameOptions.SoundFXButton");
		Tap("PagePregameOptions.MusicButton");
		// Each button toggles its volume to zero; tapping sound again turns only sound back on.
		Assert.Equal((0f, 0f), (FApp.SoundManager.EffectVolume, FApp.SoundManager.MusicVolume));
		Tap("PagePregameOptions.SoundFXButton");
		Assert.Equal(("Sound: On", "Music: Off"), (Text("PagePregameOptions.SoundFXButton.Label"), Text("PagePregameOptions.MusicButton.Label")));
		// Leaderboard and achievements only play the failure sound here.
		Assert.Contains("[audio] play UIFail", UITest.Printed(() => Tap("PagePregameOptions.LeaderboardButton")));
		Assert.Contains("[audio] play UIFail", UITest.Printed(() => Tap("PagePregameOptions.AchievementsButton")));
		Tap("PagePregameOptions.AboutButton");
		Assert.True(FApp.HUD.PageAbout.OnStage);
		Tap("PageAbout.CloseButton");

		FApp.PlayerStats.AddSaveSlot(cNormal);
		Tap("PagePregameOptions.ResetSaveButton");
		// Reset asks first: the slot stays until the dialog's first answer is tapped.
		Assert.Single(FApp.PlayerStats.SavedPlayerStates);
		Tap("DialogYesNo.Answer0");
		Assert.Empty(FApp.PlayerStats.SavedPlayerStates);

		// With a world loaded, reset is refused with a console message and no dialog.
		FApp.World = FApp.WorldManager.CreateWorld("Town");
		Tap("PagePregameOptions.ResetSaveButton");
		Assert.Contains("Reset Save cannot be done while you are in a game. Quit to the Main Menu.", FConsoleCore.Messages);
		Assert.Null(UITest.Find("DialogYesNo.Answer0"));
		UITest.Tap(-900, 0);
		Engine.Run(0.5f);
		Assert.False(FApp.HUD.PagePregameOptions.OnStage);
		Engine.Quit();

		Boot();
		// After a restart sound is back at 0.5 and music is still off, so the toggles were saved.
		Assert.Equal((0.5f, 0f), (FApp.SoundManager.EffectVolume, FApp.SoundManager.MusicVolume));
	}

	[Fact]
	public void ResetOffersToRecoverWhenTwoSavesShowProgress()
	{
		TestWorld.Start();
		WriteSave("PlayerData.xml", true, cNormal, "Town.Square.Film");
		// Two saves with progress: PlayerData.xml with one collectible in a normal slot, and the
		// default file with two in a classic slot.
		WriteSave(null, true, cClassic, "Town.Square.Film", "Town.Woods.Gnome");
		Boot();
		FApp.HUD.PushPage(FApp.HUD.PagePregameOptions);
		Tap("PagePregameOptions.ResetSaveButton");
		Tap("DialogYesNo.Answer0");
		// After the reset is confirmed, the game finds saves it can recover and asks again.
		Assert.Equal("Saves Found", Text("DialogYesNo.Title"));
		Tap("DialogYesNo.Answer0");
		FUIPage page = FApp.HUD.PageSaveRecovery;
		// The recovery page lists each file's slot and completion. Choosing PlayerData.xml keeps
		// its normal slot and closes the page.
		Assert.Contains("Button002.png 1 Normal: 25.0%  Button002.png 2  Classic: 50.0%", UITest.Shown(page));
		Assert.Equal("-250 -18 500 128", UITest.Rect(UITest.Find("PageSaveRecovery.Button_PlayerData_Online.xml")));
		Tap("PageSaveRecovery.Button_PlayerData.xml");
		Assert.False(page.OnStage);
		Assert.Equal(new[] { cNormal }, FApp.PlayerStats.SavedPlayerStates.Select(state => state.SaveType));

		// With one save left, no prompt.
		File.Delete(Path.Combine(Application.persistentDataPath, "PlayerData.xml"));
		// With PlayerData.xml gone, the reset goes through without the Saves Found question.
		Tap("PagePregameOptions.ResetSaveButton");
		Tap("DialogYesNo.Answer0");
		Assert.Null(UITest.Find("DialogYesNo.Title"));
	}

	[Fact]
	public void WorldPageShowsTheLightsAndPausesForItsDialogs()
	{
		TestWorld.Start();
		Boot();
		FApp.PlayerStats.AddSaveSlot(cNormal);
		FApp.PlayerStats.SwitchSaveSlot(0);
		FApp.HUD.LoadLevel("Town");
		Engine.Run(1f);
		// The three world lights, in order: red, yellow and gray.
		Assert.Equal(new[] { Color.red, Color.yellow, Color.gray }, Enumerable.Range(0, 3).Select(i => UITest.Find("PageLegendWorld.Lights.Light_" + i).Color));
		// One second of play adds about a second to the slot's game time.
		Assert.True(FApp.PlayerStats.CurrentPlayerState.TotalGameTime > 0.9f);

		Key(KeyCode.Escape);
		Assert.True(FApp.HUD.PagePregameOptions.OnStage);
		Key(KeyCode.Escape);
		Assert.False(FApp.HUD.PagePregameOptions.OnStage);

		FApp.HUD.PushPage(FApp.HUD.PageAbout);
		// Opening a page over the world pauses its logic. Closing it, by button or by a tap
		// outside, resumes it.
		Assert.Equal(FWorld.GameState.LOGIC_PAUSED, FApp.World.State);
		Tap("PageAbout.CloseButton");
		Assert.Equal(FWorld.GameState.RUNNING, FApp.World.State);
		FApp.HUD.PushPage(FApp.HUD.PageAbout);
		UITest.Tap(-940, 0);
		Assert.Equal(FWorld.GameState.RUNNING, FApp.World.State);
	}

	// ========================================================================
	//  Rules
	// ========================================================================
	[Fact]
	public void DialogAnswersCloseThenRunTheirAction()
	{
		TestWorld.Start();
		Boot();
		string said = null;
		// Each action records what ran. The yes action also appends the dialog title node, which
		// is null once the dialog has closed, so "yes" alone shows the dialog closed before the
		// action ran.
		Action open = () => FApp.HUD.OpenYesNoDialog("T", "D", "Yes", () => said = "yes" + UITest.Find("DialogYesNo.Title"), "No", null, () => said = "return", () => said = "escape");
		open();
		Tap("DialogYesNo.Answer0");
		Assert.Equal("yes", said);
		open();
		// Return runs the action given after the No answer's, and Escape runs the last one.
		Key(KeyCode.Return);
		Assert.Equal("return", said);
		open();
		Key(KeyCode.Escape);
		Assert.Equal("escape", said);
		open();
		// The No answer has a null action, so the earlier value stays, and the dialog still
		// closes.
		Tap("DialogYesNo.Answer1");
		Assert.Equal("escape", said);
		Assert.Null(UITest.Find("DialogYesNo.Title"));
	}
}
