using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using UnityEngine;

/// <summary>
/// One save file in Application.persistentDataPath. With cycling, each save writes the next of
/// CycleCount rotating copies (name, name.1, name.2) and a marker file records the newest, so Load
/// reads the newest copy first, also after a restart. Without cycling there is only the file name.
/// </summary>
public class FSaveFile
{
	public const int cCycleCount = 3;

	protected string mFilename;
	protected bool mPlayerPrefsBackup;
	protected bool mWriteInBackground;
	protected bool mWriteViaTempFile;
	protected int mCycleCount;
	protected int mCyclePosition;
	protected string mSavedText;
	protected volatile bool mSaveInProgress;

	/// <summary>
	/// preferKeychain and the last two arguments are taken but not used: no caller turns them on.
	/// </summary>
	public FSaveFile(string filename, bool cycleCopies, bool playerPrefsBackup, bool preferKeychain, bool writeInBackground, bool writeViaTempFile, object unusedA = null, object unusedB = null)
	{
		mFilename = filename;
		mPlayerPrefsBackup = playerPrefsBackup;
		mWriteInBackground = writeInBackground;
		mWriteViaTempFile = writeViaTempFile;
		mCycleCount = cycleCopies ? cCycleCount : 1;
		// With no marker the first save goes to copy 0.
		int newest;
		mCyclePosition = File.Exists(MarkerPath) && int.TryParse(File.ReadAllText(MarkerPath), out newest) ? newest : mCycleCount - 1;
		DataAsUTF8String = string.Empty;
	}

	public int CycleCount { get { return mCycleCount; } }

	/// <summary>
	/// The copy that Load reads.
	/// </summary>
	public int CyclePosition { get { return mCyclePosition; } }

	public bool SaveInProgess { get { return mSaveInProgress; } }

	/// <summary>
	/// The text the last Load read; empty when there was nothing to read.
	/// </summary>
	public string DataAsUTF8String { get; protected set; }

	protected string MarkerPath { get { return Path.Combine(Application.persistentDataPath, mFilename + ".cycle"); } }

	protected string PathAt(int position)
	{
		return Path.Combine(Application.persistentDataPath, position == 0 ? mFilename : mFilename + "." + position);
	}

	protected string PlayerPrefsKey { get { return "FSaveFile." + mFilename; } }

	// ========================================================================
	//  Saving
	// ========================================================================
	public void Save(XmlElement root)
	{
		Save(root.ConvertDocToString(true));
	}

	public void Save(string text)
	{
		mSavedText = text;
		mCyclePosition = (mCyclePosition + 1) % mCycleCount;
		int position = mCyclePosition;
		Directory.CreateDirectory(Application.persistentDataPath);
		mSaveInProgress = true;
		if (mWriteInBackground)
		{
			Task.Run(() => Write(text, position));
		}
		else
		{
			Write(text, position);
		}
	}

	protected void Write(string text, int position)
	{
		string path = PathAt(position);
		try
		{
			if (mWriteViaTempFile)
			{
				// A write cut short leaves the old copy whole.
				File.WriteAllText(path + ".tmp", text, Encoding.UTF8);
				File.Move(path + ".tmp", path, true);
			}
			else
			{
				File.WriteAllText(path, text, Encoding.UTF8);
			}
			if (mCycleCount > 1)
			{
				File.WriteAllText(MarkerPath, position.ToString(CultureInfo.InvariantCulture));
			}
		}
		catch (Exception e)
		{
			FLog.Error("Could not write " + path + ": " + e.Message);
		}
		finally
		{
			// Cleared also on failure, so callers waiting for the write never hang.
			mSaveInProgress = false;
		}
	}

	/// <summary>
	/// Keeps the last saved text in PlayerPrefs, when the backup is on and something was saved.
	/// </summary>
	public void SavePlayerPrefsBackup()
	{
		if (mPlayerPrefsBackup && mSavedText != null)
		{
			PreviewLabs.PlayerPrefs.SetString(PlayerPrefsKey, mSavedText);
		}
	}

	// ========================================================================
	//  Loading
	// ========================================================================
	/// <summary>
	/// Reads the copy at CyclePosition, or the PlayerPrefs backup, into DataAsUTF8String.
	/// </summary>
	public void Load(bool fromPlayerPrefs)
	{
		if (fromPlayerPrefs)
		{
			DataAsUTF8String = PreviewLabs.PlayerPrefs.GetString(PlayerPrefsKey, string.Empty);
		}
		else
		{
			DataAsUTF8String = DoesSaveFileExist() ? File.ReadAllText(PathAt(mCyclePosition), Encoding.UTF8) : string.Empty;
		}
	}

	public bool DoesSaveFileExist()
	{
		return File.Exists(PathAt(mCyclePosition));
	}

	/// <summary>
	/// Steps to the next older copy (from the oldest back round to the newest).
	/// </summary>
	public void RewindCyclePosition()
	{
		mCyclePosition = (mCyclePosition + mCycleCount - 1) % mCycleCount;
	}
}
