using System.Collections.Generic;
using System.Linq;
using System.Xml;

/// <summary>
/// A kind of unit from the proto-unit data, e.g. a player character.
/// </summary>
public class FProtoUnit
{
	public FProtoUnit(string name, string[] tags, bool locked)
	{
		Name = name;
		Tags = tags;
		Locked = locked;
	}

	public string Name { get; protected set; }
	public string[] Tags { get; protected set; }

	/// <summary>A locked unit has to be unlocked by name, in the active slot or for good.</summary>
	public bool Locked { get; protected set; }

	public bool CheckUnlockRequirements()
	{
		if (!Locked)
		{
			return true;
		}
		FPlayerState state = FApp.PlayerStats.CurrentPlayerState;
		if (state != null && state.UnlockedCharacters.Contains(Name))
		{
			return true;
		}
		return FApp.PlayerData.PermanentUnlocks.Contains(Name);
	}
}

public class FProtoUnitManager
{
	protected List<FProtoUnit> mProtoUnits = new List<FProtoUnit>();

	public FProtoUnitManager(string protoUnitsXml)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(protoUnitsXml);
		foreach (XmlElement element in doc.DocumentElement.SelectNodes("ProtoUnit"))
		{
			mProtoUnits.Add(new FProtoUnit(element.GetAttrib("Name"), element.GetAttrib("Tags").Split(' '), element.GetAttrib("Locked") == "true"));
		}
	}

	public FProtoUnit[] GetProtoUnitsWithTag(string tag)
	{
		return mProtoUnits.Where(proto => proto.Tags.Contains(tag)).ToArray();
	}
}
