/*
 * Holds a room's name and the start data of the units placed in it, and filters out start data
 * whose id the active save slot lists as a found collectible.
 */
using System.Collections.Generic;
using System.Linq;

public class FRoom
{
	public FRoom(string name, List<FProtoUnitStartData> startDatas)
	{
		Name = name;
		StartDatas = startDatas;
	}

	public string Name { get; protected set; }
	public List<FProtoUnitStartData> StartDatas { get; protected set; }

	/// <summary>
	/// The start data whose collectible the active save slot has not found yet.
	/// </summary>
	public IEnumerable<FProtoUnitStartData> ActiveStartDatas
	{
		get
		{
			FPlayerState state = FApp.PlayerStats.CurrentPlayerState;
			// With no active slot all start data pass; the filter runs lazily, when the result is
			// enumerated.
			return StartDatas.Where(data => state == null || !state.FoundCollectibles.Contains(data.Id));
		}
	}
}

public class FProtoUnitStartData
{
	protected bool mSecret;

	public FProtoUnitStartData(string id, FTilePosition position, bool secret)
	{
		Id = id;
		Position = position;
		mSecret = secret;
	}

	public string Id { get; protected set; }
	public FTilePosition Position { get; protected set; }

	public bool IsSecret()
	{
		return mSecret;
	}
}
