using System.Collections.Generic;
using System.Linq;
using System.Xml;

/// <summary>
/// The worlds data: builds a world by name, and knows every secret in all worlds.
/// </summary>
public class FWorldManager
{
	protected XmlElement mRoot;

	public FWorldManager(string worldsXml)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(worldsXml);
		mRoot = doc.DocumentElement;
		DefaultWorldName = mRoot.GetAttrib("Default");
		SecretIds = mRoot.SelectNodes("World/Room/Start[@Secret='true']").Cast<XmlElement>().Select(start => start.GetAttrib("Id")).ToList();
	}

	public string DefaultWorldName { get; protected set; }

	/// <summary>The ids of the secret start data of every world.</summary>
	public List<string> SecretIds { get; protected set; }

	/// <summary>
	/// Builds the named world with its player at the world's start tile; null for an unknown name.
	/// </summary>
	public FWorld CreateWorld(string worldName)
	{
		XmlElement worldElement = mRoot.SelectNodes("World").Cast<XmlElement>().FirstOrDefault(world => world.GetAttrib("Name") == worldName);
		if (worldElement == null)
		{
			FLog.Error("Unknown world: " + worldName);
			return null;
		}

		List<FRoom> rooms = new List<FRoom>();
		foreach (XmlElement roomElement in worldElement.SelectNodes("Room"))
		{
			List<FProtoUnitStartData> startDatas = new List<FProtoUnitStartData>();
			foreach (XmlElement start in roomElement.SelectNodes("Start"))
			{
				startDatas.Add(new FProtoUnitStartData(start.GetAttrib("Id"), ReadPosition(start), start.GetAttrib("Secret") == "true"));
			}
			rooms.Add(new FRoom(roomElement.GetAttrib("Name"), startDatas));
		}

		FWorld.Player = new FPlayer();
		FWorld.Player.TilePosition = ReadPosition(worldElement);
		return new FWorld(worldName, rooms);
	}

	protected FTilePosition ReadPosition(XmlElement element)
	{
		return new FTilePosition(element.GetAttrib("X", 0), element.GetAttrib("Y", 0));
	}
}
