using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The player's progress: the save slots and which one is active. FPlayerData stores it as the
/// text of its SavedState element.
/// </summary>
public class FPlayerStats
{
	public enum SaveTypes
	{
		NORMAL,
		CLASSIC
	}

	/// <summary>
	/// Written into the serialized text. Slots read back from an older version are dropped.
	/// </summary>
	public static int CurrentVersion = 1;

	protected List<FPlayerState> mSavedPlayerStates = new List<FPlayerState>();
	protected int mCurrentSlot = -1;

	public List<FPlayerState> SavedPlayerStates { get { return mSavedPlayerStates; } }

	/// <summary>
	/// The active slot, or null when none is active.
	/// </summary>
	public FPlayerState CurrentPlayerState { get { return mCurrentSlot < 0 ? null : mSavedPlayerStates[mCurrentSlot]; } }

	/// <summary>
	/// Set when Deserialize dropped slots of an older version.
	/// </summary>
	public bool HadOutOfDateSaves { get; set; }

	/// <summary>
	/// The active slot's world name (null with no active slot).
	/// </summary>
	public string CurrentWorld
	{
		get { return CurrentPlayerState == null ? null : CurrentPlayerState.CurrentWorld; }
		set { CurrentPlayerState.CurrentWorld = value; }
	}

	// ========================================================================
	//  Slots
	// ========================================================================
	/// <summary>
	/// Makes the slot at this index of SavedPlayerStates active; false when there is none.
	/// </summary>
	public bool SwitchSaveSlot(int index)
	{
		if (index < 0 || index >= mSavedPlayerStates.Count)
		{
			return false;
		}
		mCurrentSlot = index;
		return true;
	}

	/// <summary>
	/// Makes the first slot of this type active; false (active slot unchanged) when there is none.
	/// </summary>
	public bool SwitchToFirstSaveSlotOfType(int saveType)
	{
		return SwitchSaveSlot(mSavedPlayerStates.FindIndex(state => state.SaveType == saveType));
	}

	public void AddSaveSlot(int saveType)
	{
		mSavedPlayerStates.Add(new FPlayerState { SaveType = saveType });
	}

	/// <summary>
	/// Drops every slot and requests a save.
	/// </summary>
	public void FullWipePlayerState()
	{
		mSavedPlayerStates.Clear();
		mCurrentSlot = -1;
		FApp.PlayerData.Save();
	}

	// ========================================================================
	//  Serialization
	// ========================================================================
	public string Serialize()
	{
		XmlElement root = FCoreUtil.CreateXmlDoc("PlayerStats", "Version", CurrentVersion);
		foreach (FPlayerState state in mSavedPlayerStates)
		{
			XmlElement slot = root.AddChild("Slot");
			slot.AddChild("SaveType", state.SaveType);
			slot.AddChild("TotalGameTime", state.TotalGameTime);
			slot.AddChild("CurrentWorld", state.CurrentWorld);
			foreach (string id in state.FoundCollectibles)
			{
				slot.AddChild("Collectible", id);
			}
			foreach (string name in state.UnlockedCharacters)
			{
				slot.AddChild("Character", name);
			}
		}
		return root.ConvertDocToString(false);
	}

	/// <summary>
	/// Replaces the slots with those in the text (none for an empty text); no slot is active after.
	/// </summary>
	public void Deserialize(string text)
	{
		mSavedPlayerStates.Clear();
		mCurrentSlot = -1;
		if (!text.Valid())
		{
			return;
		}
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(text);
		bool outOfDate = doc.DocumentElement.GetAttrib("Version", 0) < CurrentVersion;
		foreach (XmlElement slot in doc.DocumentElement.GetElementsByTagName("Slot"))
		{
			if (outOfDate)
			{
				HadOutOfDateSaves = true;
				continue;
			}
			FPlayerState state = new FPlayerState();
			state.SaveType = slot.GetChildValue("SaveType", 0);
			state.TotalGameTime = slot.GetChildValue("TotalGameTime", 0f);
			state.CurrentWorld = slot.GetChildValue("CurrentWorld", (string)null);
			foreach (XmlElement id in slot.GetElementsByTagName("Collectible"))
			{
				state.FoundCollectibles.Add(id.InnerText);
			}
			foreach (XmlElement name in slot.GetElementsByTagName("Character"))
			{
				state.UnlockedCharacters.Add(name.InnerText);
			}
			mSavedPlayerStates.Add(state);
		}
	}
}
