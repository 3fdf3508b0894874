using System.Collections.Generic;
using System.Linq;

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

	/// <summary>
	/// The collectibles found in this slot over every secret in the worlds data, from 0 to 100.
	/// </summary>
	public float GetPercentComplete()
	{
		List<string> secretIds = FApp.WorldManager.SecretIds;
		if (secretIds.Count == 0)
		{
			return 0f;
		}
		return 100f * FoundCollectibles.Count(id => secretIds.Contains(id)) / secretIds.Count;
	}

	public string GetPercentCompleteString()
	{
		return FLoc.Format("PercentComplete", GetPercentComplete());
	}
}
