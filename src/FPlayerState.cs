using System.Collections.Generic;

/// <summary>
/// One save slot: its type, play time, the world it is in, and what was found and unlocked in it.
/// </summary>
public class FPlayerState
{
	/// <summary>
	/// A value of FPlayerStats.SaveTypes.
	/// </summary>
	public int SaveType { get; set; }
	/// <summary>
	/// In seconds.
	/// </summary>
	public float TotalGameTime { get; set; }
	public string CurrentWorld { get; set; }
	/// <summary>
	/// Ids of the collectibles found.
	/// </summary>
	public List<string> FoundCollectibles { get; set; } = new List<string>();
	public List<string> UnlockedCharacters { get; set; } = new List<string>();
}
