/*
 * Tests world loading, completion percentages, character unlocks and the save-slot and
 * secret-proximity widgets against small inline world and unit definitions. Every test calls Start
 * first, which installs fresh managers from those strings, boots the test world and clears the
 * current world. AddSlot and Lights are helpers: one builds a save slot with chosen found
 * collectibles, the other reads the colours the lights widget shows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
	// Four secrets in all: Near and Far in Test, Hidden and Hidden2 in Other.
	const string cWorlds = "<Worlds Default='Test'>"
		+ "<World Name='Test' X='0' Y='0'><Room Name='A'><Start Id='Near' X='9' Y='0' Secret='true' /><Start Id='Lamp' X='1' Y='0' Secret='false' /></Room>"
		+ "<Room Name='B'><Start Id='Far' X='0' Y='-40' Secret='true' /></Room></World>"
		+ "<World Name='Other' X='3' Y='4'><Room Name='C'><Start Id='Hidden' X='0' Y='0' Secret='true' /><Start Id='Hidden2' X='1' Y='0' Secret='true' /></Room></World>"
		+ "</Worlds>";
	const string cProtoUnits = "<ProtoUnits><ProtoUnit Name='Hero' Tags='PlayerCharacter' Locked='false' />"
		+ "<ProtoUnit Name='Scout' Tags='PlayerCharacter' Locked='true' /><ProtoUnit Name='Lamp' Tags='Prop' Locked='false' /></ProtoUnits>";

	static FNode Start()
	{
		FNode stage = UITest.Stage();
		// Managers are rebuilt per test, so slots and unlocks added by one test are not seen by
		// the next.
		FApp.WorldManager = new FWorldManager(cWorlds);
		FApp.ProtoUnitManager = new FProtoUnitManager(cProtoUnits);
		TestWorld.Boot();
		// Each test begins with no current world; the tests that need one create it themselves.
		FApp.World = null;
		return stage;
	}

	static FPlayerState AddSlot(FPlayerStats stats, FPlayerStats.SaveTypes type, params string[] found)
	{
		stats.AddSaveSlot((int)type);
		// Relies on the new slot being the last saved state, so found collectibles land on the
		// slot just added.
		FPlayerState slot = stats.SavedPlayerStates.Last();
		slot.FoundCollectibles.AddRange(found);
		return slot;
	}

	static Color[] Lights(FNode node)
	{
		// Collects colours depth first, stopping at each node whose name starts with the light
		// prefix and recursing into every other child, so the array follows the widget's child
		// order.
		return node.Children.SelectMany(child => child.Name.StartsWith("Lights.Light_") ? new[] { child.Color } : Lights(child)).ToArray();
	}

	// ========================================================================
	//  Jobs
	// ========================================================================
	[Fact]
	public void LightsShowHowNearTheNearestSecretIs()
	{
		FNode stage = Start();
		FPlayerState slot = AddSlot(FApp.PlayerStats, FPlayerStats.SaveTypes.NORMAL);
		FApp.PlayerStats.SwitchSaveSlot(0);
		FApp.World = FApp.WorldManager.CreateWorld("Test");
		// Near at (9,0) is 8.5 tiles away and Far at (0,-40) about 40, so Near sets the colours;
		// Lamp is closer but not secret.
		FWorld.Player.TilePosition = new FTilePosition(0.5f, 0f);
		FXmasLightsNode lights = new FXmasLightsNode("Lights");
		lights.DockInside(stage, InnerDock.Center, 288, 96);
		lights.SetParent(stage);
		Color[] nearest = { Color.red, Color.yellow, Color.gray };
		Color[] none = { Color.gray, Color.gray, Color.gray };

		// Runs just over a second so at least one refresh has happened.
		Engine.Run(1.05f);
		Assert.Equal(nearest, Lights(lights));

		// Nothing nearer than 15 tiles; the change shows only a second after the last refresh.
		FWorld.Player.TilePosition = new FTilePosition(30f, 0f);
		Engine.Run(0.5f);
		Assert.Equal(nearest, Lights(lights));
		Engine.Run(0.55f);
		Assert.Equal(none, Lights(lights));

		// While paused the lights keep their last colours even after two seconds.
		FApp.World.Pause(true, true);
		FWorld.Player.TilePosition = new FTilePosition(0.5f, 0f);
		Engine.Run(2f);
		Assert.Equal(none, Lights(lights));
		FApp.World.UnPause();
		// One frame after unpausing is enough, since more than a second has passed since the last
		// refresh.
		Engine.Frame(1f / 60f);
		Assert.Equal(nearest, Lights(lights));

		slot.FoundCollectibles.Add("Near");
		Engine.Run(1.05f);
		// Near is found, leaving Far about 40 tiles off, beyond the range that lights anything.
		Assert.Equal(none, Lights(lights));
	}

	[Fact]
	public void GameModeRowShowsTheSlotOrTheNewGameText()
	{
		FNode stage = Start();
		FPlayerState slot = AddSlot(FApp.PlayerStats, FPlayerStats.SaveTypes.NORMAL, "Near");
		// 3725 seconds is 1 hour, 2 minutes and 5 seconds, shown as 1:02:05; one secret of four
		// gives 25.0%.
		slot.TotalGameTime = 3725f;
		FApp.PlayerStats.SwitchSaveSlot(0);
		FGameModeNode row = new FGameModeNode("Row", "Normal");
		row.Initialize(0, new Vector2(500, 256), Vector2.zero, "Button002.png", "Button003.png", null);
		row.SetParent(stage);

		row.SetSaveSlotInfo(slot, FPlayerStats.SaveTypes.NORMAL);
		Assert.Equal("Button002.png Normal Hero_Icon_Full.png Time played: 1:02:05\n25.0% complete", UITest.Shown(row));

		// A null slot shows the description for the given save type instead of slot details.
		row.SetSaveSlotInfo(null, FPlayerStats.SaveTypes.CLASSIC);
		Assert.Equal("Button002.png Normal A new adventure in the classic style, with tougher rules.", UITest.Shown(row));
	}

	[Fact]
	public void SaveRecoveryButtonShowsEachSlotsCompletion()
	{
		FNode stage = Start();
		FPlayerStats stats = new FPlayerStats();
		AddSlot(stats, FPlayerStats.SaveTypes.CLASSIC);
		AddSlot(stats, FPlayerStats.SaveTypes.NORMAL, "Near", "Far");
		FSaveRecoveryNode button = new FSaveRecoveryNode("Save", "1");
		button.SetParent(stage);

		button.SetSaveInfo(stats);
		// The classic slot with nothing found adds no text; Near and Far are two of four secrets,
		// giving 50.0%.
		Assert.Equal("Button002.png 1 Normal: 50.0% ", UITest.Shown(button));
	}

	// ========================================================================
	//  Rules
	// ========================================================================
	[Fact]
	public void CharactersUnlockFromTheStartInTheActiveSlotOrForGood()
	{
		Start();
		FProtoUnit[] characters = FApp.ProtoUnitManager.GetProtoUnitsWithTag("PlayerCharacter");
		// Lamp is tagged Prop, so only the two player characters come back.
		Assert.Equal(new[] { "Hero", "Scout" }, characters.Select(proto => proto.Name));
		FProtoUnit scout = characters[1];
		Assert.True(characters[0].CheckUnlockRequirements());
		Assert.False(scout.CheckUnlockRequirements());

		AddSlot(FApp.PlayerStats, FPlayerStats.SaveTypes.NORMAL).UnlockedCharacters.Add("Scout");
		AddSlot(FApp.PlayerStats, FPlayerStats.SaveTypes.CLASSIC);
		FApp.PlayerStats.SwitchSaveSlot(0);
		Assert.True(scout.CheckUnlockRequirements());
		// The classic slot never received the Scout unlock, so Scout is locked again there.
		FApp.PlayerStats.SwitchSaveSlot(1);
		Assert.False(scout.CheckUnlockRequirements());

		// A permanent unlock holds whichever slot is active.
		FApp.PlayerData.AddPermanentUnlock("Scout");
		Assert.True(scout.CheckUnlockRequirements());
	}

	[Fact]
	public void PercentCompleteCountsFoundSecretsOfEveryWorld()
	{
		Start();
		Assert.Equal(0f, FApp.PlayerStats.GetPercentComplete());
		AddSlot(FApp.PlayerStats, FPlayerStats.SaveTypes.NORMAL, "Lamp", "Near", "Hidden");
		FApp.PlayerStats.SwitchSaveSlot(0);
		// Lamp is not secret, so Near and Hidden are two of the four secrets, which is 50%.
		Assert.Equal(50f, FApp.PlayerStats.GetPercentComplete());
	}

	[Fact]
	public void WorldsAreBuiltByName()
	{
		Start();
		Assert.Equal("Test", FApp.WorldManager.DefaultWorldName);
		// An unknown world name gives null rather than a world.
		Assert.Null(FApp.WorldManager.CreateWorld("Nowhere"));

		FWorld world = FApp.WorldManager.CreateWorld("Other");
		Assert.Equal(new[] { "C" }, world.Rooms.Select(room => room.Name));
		// Other sits at X 3, Y 4, so the player ends 5 tiles from the origin, the hypotenuse of a
		// 3-4 right triangle.
		Assert.Equal(5f, FWorld.Player.TilePosition.DistanceTo(new FTilePosition(0f, 0f)));
	}
}
