using System.Collections.Generic;

/// <summary>
/// A running world: its rooms, whether its logic runs, and the player in it.
/// </summary>
public class FWorld
{
	public enum GameState
	{
		RUNNING,
		PAUSED,
		LOGIC_PAUSED
	}

	/// <summary>The player of the world that runs now.</summary>
	public static FPlayer Player { get; set; }

	public FWorld(string name, List<FRoom> rooms)
	{
		Name = name;
		Rooms = rooms;
		State = GameState.RUNNING;
	}

	public string Name { get; protected set; }
	public List<FRoom> Rooms { get; protected set; }
	public GameState State { get; protected set; }

	/// <summary>
	/// Pausing both the display and the logic stops the world's logic; pausing only one of them
	/// leaves it PAUSED.
	/// </summary>
	public void Pause(bool pauseDisplay, bool pauseLogic)
	{
		State = (pauseDisplay && pauseLogic) ? GameState.LOGIC_PAUSED : GameState.PAUSED;
	}

	public void UnPause()
	{
		State = GameState.RUNNING;
	}
}

public class FPlayer
{
	public FTilePosition TilePosition { get; set; }
}

public struct FTilePosition
{
	public float x;
	public float y;

	public FTilePosition(float x, float y)
	{
		this.x = x;
		this.y = y;
	}

	/// <summary>The straight-line distance in tiles.</summary>
	public float DistanceTo(FTilePosition other)
	{
		float dx = x - other.x;
		float dy = y - other.y;
		return (float)System.Math.Sqrt(dx * dx + dy * dy);
	}
}
