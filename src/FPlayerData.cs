/*
 * Keeps the player's options, install identity, "new thing" flags, permanent unlocks and console
 * history, and moves them to and from an XML save through an FSaveFile. Loading runs in two
 * stages: PreLoad tries each save-file cycle position through TryLoad and then the player-prefs
 * copy, reading only the version and identity; Load then resets everything with Init and
 * overwrites it from the parsed document with LoadXml. Save only raises NeedSave, and RealSave
 * builds and writes the XML. RealSave writes nothing until Load has set HasLoaded. HandleInstall
 * creates a GUID and install time whenever either is missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using UnityEngine;

public class FPlayerData
{
    /// <summary>
    /// Written as the Version attribute of every save. LoadXml reads it back into mVersion, and
    /// versions below 6 ignore the stored PushScrollAreaSize.
    /// </summary>
    public static int CurrentVersion = 18;
    public enum Currency
    {
        None,
        Money,
        Credits
    }
    /// <summary>
    /// PreInit assigns this name. DebugLoadAllSavedPlayerData also probes "PlayerData.xml".
    /// </summary>
    public const string cDefaultFilename = "PlayerData_Online.xml";
    public static bool DefaultPushScrollDuringDragSelect = false;
    public static bool DefaultAllowZoom = false;
    public static float DefaultEffectVolume = 0.5f;
    public static float DefaultMusicVolume = 0.2f;
    public static float DefaultDoubleTapTimeout = 0.5f;
    public static float DefaultPopupTimeout = 0.4f;
    public static float DefaultPopupDistanceLimit = 40f;
    public static float DefaultPushScrollAreaSize = 2f; // In centimeters
    public static bool DefaultPushScroll = true;
    public static float DefaultKeyScrollSpeed = 0.5f;
    public static float DefaultKeyScrollAcceleration = 0.5f;
    public static float DefaultMouseScrollSpeed = 0.5f;
    public static float DefaultMouseScrollAcceleration = 0.5f;
    public static bool DefaultForceDrag = true;
    public static int DefaultShadowQuality = 4; // medium
    public static int DefaultResolutionWidth = 1080;
    public static int DefaultResolutionHeight = 1920;
    public static int DefaultRefreshRate = 60;
    /// <summary>
    /// AddConsoleCommand drops the oldest entry once the count goes above this, so the list holds
    /// at most 25 after each add.
    /// </summary>
    public static int cConsoleCommandLimit = 25;
    public static int cBugReportNameMaxLength = 32;

    /// <summary>
    /// Init reassigns every one of these, so the initial values matter only until Init first runs.
    /// </summary>
    protected int mVersion = CurrentVersion;
    protected int mShadowQuality = DefaultShadowQuality;
    protected int mResolutionWidth = DefaultResolutionWidth;
    protected int mResolutionHeight = DefaultResolutionHeight;
    protected int mRefreshRate = DefaultRefreshRate;
    protected bool mFullScreen = true;
    protected bool mConstrainCursor = true;
    protected bool mEnableAA = true;
    protected bool mEnableBloom = true;
    protected bool mEnableSSAO = true;
    protected bool mEnableGibs = true;
    /// <summary>
    /// LoadXml replaces this instance with a new dictionary, so a reference taken earlier from
    /// NewThings does not see the loaded entries.
    /// </summary>
    protected Dictionary<string, bool> mNewThings = new Dictionary<string, bool>();
    protected List<string> mConsoleCommands = new List<string>();

    /// <summary>
    /// Rebuilt each time Filename is assigned, so it always matches the current file name.
    /// </summary>
    protected FSaveFile mSaveFile;
    protected string mFilename;
    public string Filename { 
      get { return mFilename; }
      set { 
        mFilename = value;
        // PreferKeychain is read only here. It has to be set before Filename to take effect, as
        // DebugLoadAllSavedPlayerData does.
        mSaveFile = new FSaveFile(Filename, true, true, PreferKeychain, true, true, null, null);
      }
    }

    public bool PreferKeychain;
    /// <summary>
    /// Set by PreLoad when the first cycle position fails to parse although its file exists.
    /// Nothing in this class clears it.
    /// </summary>
    public bool HadCorruptedSaveData;
    /// <summary>
    /// Makes RealSave and PDLog return without doing anything.
    /// </summary>
    public bool BlockSaves;

    public float EffectVolume { get; set; }
    public float MusicVolume { get; set; }
    public float DoubleTapTimeout { get; set; }
    public float PopupTimeout { get; set; }
    public DateTime InstalledDateTime { get; set; }
    public Guid PlayerGuid { get; set; }
    public int TipIndex { get; set; }
    public int LastNewsItemSeen { get; set; }
    public int HighestBuildNumberSeen { get; set; }

    // push scroller
    public float PushScrollAreaSize { get; set; }               // deprecated with version 6
    public bool PushScroll { get; set; }
    public float KeyScrollSpeed { get; set; }
    public float KeyScrollAcceleration { get; set; }
    public float MouseScrollSpeed { get; set; }
    public float MouseScrollAcceleration { get; set; }
    public bool ForceDrag { get; set; }
    public bool AllowZoom { get; set; }

    /// <summary>
    /// Saved as one '|'-joined string and split on '|' again in LoadXml, so a name that contains
    /// '|' comes back as several unlocks.
    /// </summary>
    public string[] PermanentUnlocks { get; protected set;}
    public bool HasCheckedForLostSaves { get; set;}

    // Video Quality settings that actually get saved off.  We use a shadow field for ShadowQuality so we can 
    // trigger an update within ApplyVideoQualitySettings as a property setter.
    public int ShadowQuality { 
      get { return mShadowQuality; }
      set {
        mShadowQuality = value;
        // Every assignment through this property triggers a quality update. Init and LoadXml write
        // mShadowQuality directly, so loading fires no update until Load calls
        // UpdateQualitySettings once at the end.
        FApp.UpdateQualitySettings();
      }
    }
    /// <summary>
    /// These are read-only. They change only through the Set* methods, Init, LoadXml and
    /// UpdateResolutionFromCurrent.
    /// </summary>
    public int ResolutionWidth { get { return mResolutionWidth; } }
    public int ResolutionHeight { get { return mResolutionHeight; } }
    public int RefreshRate { get { return mRefreshRate; } }
    public bool FullScreen { get { return mFullScreen; } }
    public bool ConstrainCursor { get { return mConstrainCursor; } }
    public bool EnableAA { get { return mEnableAA; } }
    public bool EnableBloom { get { return mEnableBloom; } }
    public bool EnableSSAO { get { return mEnableSSAO; } }
    public bool EnableGibs { get { return mEnableGibs; } set { mEnableGibs = value; } }

    /// <summary>
    /// This is an event that listens to whenever the NewThings dictionary changes.
    /// We don't currently send the parameters to the delegate because it really isn't
    /// required.
    /// </summary>
    protected event Action mNewThingsChangedEvent;
    public void AddNewThingsChangedEvent(Action action) { 
      // Removing a delegate that was never added does nothing in C#, so this pair keeps any action
      // registered at most once.
      mNewThingsChangedEvent -= action;  // In case we added it before, remove it since we are about to add it again so it doesn't get called twice.
      mNewThingsChangedEvent += action;
    }
    public void RemoveNewThingsChangedEvent(Action action) { 
      mNewThingsChangedEvent -= action;  
    }

    // A map of new things that maybe should get new icons added to indicate that. 
    // Defaults to false so the only entries in this map are new things that have been egged on by the corresponding data.
    // e.g. you have a reward available for a new piece, this would be true.  When you claim that reward, it would be set to false
    public Dictionary<string, bool> NewThings {
      // Returns the live dictionary. Writing to it directly skips the change event that
      // SetNewThing raises.
      get { return mNewThings; }
    }

    // For use with developer console commands
    public List<string> ConsoleCommands {
      // Returns the live list, which RealSave writes out and Init clears.
      get { return mConsoleCommands; }
    }


    /// <summary>
    /// Set by Load, including when no save was found. RealSave refuses to write while this is
    /// false.
    /// </summary>
    public bool HasLoaded { get; set; }

    /// <summary>
    /// Set this to true when you want the game to automatically call Save on its own go in Update
    /// </summary>
    public bool NeedSave { get; set; }

    /// <summary>
    /// Set this to true when you want the game to queue a Save on its own when the current save completes
    /// </summary>
    public bool QueuedSave { get; set; }

    // feedback
    public string BugReportName { get; set; }
    public string EmailAddress { get; set; }



    /// <summary>
    /// Filled by TryLoad and used by Load, which sets it back to null when it is done.
    /// </summary>
    protected XmlDocument mLoadedXmlDoc;
    public XmlDocument LoadedXmlDoc { get { return mLoadedXmlDoc; } }

    /// <summary>
    /// Empties the identity so that HandleInstall will create a new one. Assigning Filename here
    /// also rebuilds mSaveFile.
    /// </summary>
    public void PreInit()
    {   
        InstalledDateTime = DateTime.MinValue;
        PlayerGuid = System.Guid.Empty;
        Filename = cDefaultFilename;
    }

    /// <summary>
    /// fromLoad true keeps the identity and save file that PreLoad set up. false also resets those
    /// through PreInit and then asks for a save.
    /// </summary>
    public void Init(bool fromLoad)
    {
        mVersion = CurrentVersion;
        
        // Reset member fields to their inputted defaults.
        if (!fromLoad)
        {
            PreInit();
        }
        
        EffectVolume = DefaultEffectVolume;
        MusicVolume = DefaultMusicVolume;
        BugReportName = "[Enter Name Please]";
        DoubleTapTimeout = DefaultDoubleTapTimeout;
        PopupTimeout = DefaultPopupTimeout;
        TipIndex = 0;
        LastNewsItemSeen = -1;
        HighestBuildNumberSeen = -1;
        PushScrollAreaSize = DefaultPushScrollAreaSize;
        PushScroll = DefaultPushScroll;
        KeyScrollSpeed = DefaultKeyScrollSpeed;
        KeyScrollAcceleration = DefaultKeyScrollAcceleration;
        MouseScrollSpeed = DefaultMouseScrollSpeed;
        MouseScrollAcceleration = DefaultMouseScrollAcceleration;
        // These assign the backing fields directly, so the ShadowQuality setter does not fire
        // during a reset.
        mShadowQuality = DefaultShadowQuality;
        mResolutionWidth = DefaultResolutionWidth;
        mResolutionHeight = DefaultResolutionHeight;
        mRefreshRate = DefaultRefreshRate;
        mFullScreen = true;
        mConstrainCursor = false;
        mEnableAA = true;
        mEnableBloom = true;
        mEnableSSAO = true;
        mEnableGibs = true;
        ForceDrag = DefaultForceDrag;
        AllowZoom = DefaultAllowZoom;
        PermanentUnlocks = new string[0];
        HasCheckedForLostSaves = false;

        // Clears the existing dictionary in place without raising the change event.
        ResetNewThings(true);

        mConsoleCommands.Clear();

        EmailAddress = string.Empty;


        if (!fromLoad)
        {
            // This only raises NeedSave. A fresh reset is not written until RealSave runs.
            Save();
        }
    }

    public void Save()
    {

        // The actual write happens in RealSave, which clears this flag after a main-file save.
        NeedSave = true;
    }

    /// <summary>
    /// With no toBackupFilename it writes the main save, which may finish asynchronously. With a
    /// name it writes a separate file and spins until that write is done. The checks run in order:
    /// loaded, not blocked, no main save already running.
    /// </summary>
    public void RealSave(string toBackupFilename=null, bool blockUntilDone=false)
    {
        // Prevent saving if it isn't allowed.  e.g. we didn't succeed in loading out data from disk.
        if (!HasLoaded)
        {
          return;
        }
      
        // Prevent saving if it isn't allowed.
        if (BlockSaves)
        {
            return;
        }

        // Only main-file saves wait in the queue. A backup write goes ahead even while the main
        // save is still in progress.
        if (toBackupFilename == null && mSaveFile.SaveInProgess)
        {
            // Returns with NeedSave still true, so the request stays pending.
            QueuedSave = true;
            return;
        }
        QueuedSave = false;
        FLog.Log("SAVEDATALOGGING: Starting RealSave.");

        XmlElement root = FCoreUtil.CreateXmlDoc("LegendSave", "Version", CurrentVersion);
        root.AddChild("EffectVolume", EffectVolume);
        root.AddChild("MusicVolume", MusicVolume);
        root.AddChild("BugReportName", BugReportName);
        root.AddChild("EmailAddress", EmailAddress);
        root.AddChild("ResolutionWidth", ResolutionWidth);
        root.AddChild("ResolutionHeight", ResolutionHeight);
        root.AddChild("RefreshRate", RefreshRate);
        root.AddChild("FullScreen", FullScreen);
        root.AddChild("ConstrainCursor", ConstrainCursor);
        root.AddChild("InstalledDateTime", InstalledDateTime);
        root.AddChild("PlayerGuid", PlayerGuid.ToString());
        root.AddChild("DoubleTapTimeout", DoubleTapTimeout);
        root.AddChild("PopupTimeout", PopupTimeout);
        root.AddChild("HighestBuildNumberSeen", HighestBuildNumberSeen);
        root.AddChild("PushScroll", PushScroll);
        root.AddChild("PushScrollAreaSize", PushScrollAreaSize);
        root.AddChild("KeyScrollSpeed", KeyScrollSpeed);
        root.AddChild("KeyScrollAcceleration", KeyScrollAcceleration);
        root.AddChild("MouseScrollSpeed", MouseScrollSpeed);
        root.AddChild("MouseScrollAcceleration", MouseScrollAcceleration);
        root.AddChild("TipIndex", TipIndex);
        root.AddChild("LastNewsItemSeen", LastNewsItemSeen);
        root.AddChild("ShadowQuality", ShadowQuality);
        root.AddChild("EnableAA", EnableAA);
        root.AddChild("EnableBloom", EnableBloom);
        root.AddChild("EnableSSAO", EnableSSAO);
        root.AddChild("EnableGibs", EnableGibs);
        root.AddChild("ForceDrag", ForceDrag);
        root.AddChild("AllowZoom", AllowZoom);
        XmlElement newThings = root.AddChild("NewThings");
        foreach (KeyValuePair<string, bool> thing in mNewThings)
        {
            // Each entry becomes a Thing element with a "true"/"false" New attribute, which
            // LoadXml reads back through GetChildDictBool using the same names.
            newThings.AddChild("Thing", thing.Key, "New", thing.Value ? "true" : "false");
        }
        // LoadXml gives this string back to PlayerStats.Deserialize.
        root.AddChild("SavedState", FApp.PlayerStats.Serialize());
        root.AddChild("PermanentUnlocks", string.Join("|", PermanentUnlocks));
        root.AddChild("HasCheckedForLostSaves", HasCheckedForLostSaves);

        SaveConsoleCommands(root);

        if (toBackupFilename == null)
        {
            mSaveFile.Save(root);
            if (blockUntilDone)
            {
              // A busy-wait that holds the calling thread until mSaveFile reports the write has
              // finished.
              while (mSaveFile.SaveInProgess)
              {
                // wait…
              }
            }
        } 
        else 
        {
            // The backup gets the whole document as a string, while the main file receives the
            // XmlElement.
            FSaveFile newFileBackup = new FSaveFile(toBackupFilename, false, false, false, false, false);
            newFileBackup.Save(root.ConvertDocToString(true));
            while (newFileBackup.SaveInProgess)
            {
              // wait…
            }
        }

        // Runs after both kinds of save. PreLoad reads this copy through TryLoad(true) when no
        // cycle position parses.
        mSaveFile.SavePlayerPrefsBackup();

        FLog.Log("SAVEDATALOGGING: RealSave complete.");

        // A backup save does not satisfy a pending request, so NeedSave is cleared only after a
        // main-file save.
        if (toBackupFilename == null)
        {
            NeedSave = false;
        }
    }

    /// <summary>
    /// Returns the version read, or -1 when nothing parsed. dumpData logs every cycle position and
    /// the player-prefs copy instead of stopping at the first good one. shouldPreInit false keeps a
    /// Filename the caller has already set.
    /// </summary>
    public int PreLoad(bool dumpData=false, bool shouldPreInit=true)
    {
        if (shouldPreInit)
        {
          PreInit();
        }

        // load data
        int fromVersion = -1;
        // Tries up to CycleCount positions. For example, with 3 positions, if the first fails and
        // the second parses, the loop breaks at i = 1 with the second file's version.
        for (int i = 0; i < mSaveFile.CycleCount; i++)
        {
            // Checked before TryLoad so that the i == 0 test below can tell a corrupt file from a
            // missing one.
            bool fileExists = mSaveFile.DoesSaveFileExist();
            fromVersion = TryLoad(false);  // Try the save files
            if (dumpData)
            {
                FLog.Warning("SAVEDATALOGGING: START Player data dump for cycle position : " + mSaveFile.CyclePosition);
                DebugLogLoadedXmlDoc();
                FLog.Warning("SAVEDATALOGGING: END Player data dump for cycle position : " + mSaveFile.CyclePosition);
            }
            // PreLoadXml returns 0 when the Version attribute is missing, so such a document still
            // counts as loaded.
            if (!dumpData && fromVersion > -1)
            {
                break;
            }
            // The move happens in dump mode too, so every position gets dumped.
            mSaveFile.RewindCyclePosition();
            if (!dumpData)
            {
                FLog.Error("SAVEDATALOGGING: PlayerData invalid! Trying cycle position: " + mSaveFile.CyclePosition);
            }
            // Only a failure at the first position with an existing file counts as corruption. A
            // missing file is treated as a fresh install.
            if (i == 0 && fileExists)
            {
                HadCorruptedSaveData = true;
                if (!dumpData)
                {
                    FLog.Error("SAVEDATALOGGING: Data invalid but file does exist!");
                }
            }
        }

        if (dumpData || fromVersion == -1)
        {
            // try to load the player prefs backup
            if (!dumpData)
            {
                FLog.Log("SAVEDATALOGGING: No valid PlayerData found. Trying playerprefs backup.");
            }
            // Reached after every cycle position has failed, or always in dump mode.
            fromVersion = TryLoad(true);
            if (dumpData)
            {
                FLog.Warning("SAVEDATALOGGING: START Player data dump from PlayerPrefs");
                DebugLogLoadedXmlDoc();
                FLog.Warning("SAVEDATALOGGING: END Player data dump from PlayerPrefs");
            }
            if (fromVersion == -1)
            {
                if (!dumpData)
                {
                    FLog.Log("SAVEDATALOGGING: No valid PlayerData found. Starting fresh.");
                }
                // Creates the identity for a brand-new player.
                HandleInstall();
            } 
            else if (!dumpData)
            {
                FLog.Log("SAVEDATALOGGING: Playerprefs backup valid.");
            }

        }

        return fromVersion;
    }

    /// <summary>
    /// Parses the loaded bytes as XML and reads only the version and identity through PreLoadXml.
    /// Any exception, including a malformed PlayerGuid string that makes new Guid throw
    /// FormatException, is logged and gives -1.
    /// </summary>
    protected int TryLoad(bool fromPlayerPrefs = false)
    {
        mSaveFile.Load(fromPlayerPrefs);
        string xmlStr = mSaveFile.DataAsUTF8String;

        if (xmlStr.Valid())
        {
            mLoadedXmlDoc = new XmlDocument();
            // With no resolver set, parsing does not fetch external DTDs or entities.
            mLoadedXmlDoc.XmlResolver = null;
            try
            {
                mLoadedXmlDoc.LoadXml(xmlStr);

                XmlElement root = mLoadedXmlDoc.DocumentElement;
                if (root == null)
                {
                    FLog.Error("SAVEDATALOGGING: Failed to load/parse player data");
                }
                else
                {
                    return PreLoadXml(root);
                }
            }
            catch (Exception e)
            {
                FLog.Error("SAVEDATALOGGING: Failed to load/parse player data: " + e.ToString());
            }
        }
        else
        {
            mLoadedXmlDoc = null;  // We shouldn't get here, but we better not keep a bad doc around.  
        }
        return -1;
    }

    /// <summary>
    /// Writes the whole loaded document as one warning line, or a null notice when there is no
    /// document.
    /// </summary>
    protected void DebugLogLoadedXmlDoc()
    {
        if (null == mLoadedXmlDoc)
        {
            FLog.Warning("mLoadedXmlDoc is null!!");
            return;
        }
        
        using (StringWriter sw = new StringWriter())
        using (XmlWriter xw = XmlWriter.Create(sw))
        {
            mLoadedXmlDoc.WriteTo(xw);
            xw.Flush();
            FLog.Warning(sw.GetStringBuilder().ToString());
        }
    }

    /// <summary>
    /// split true means the caller has already run PreLoad. The steps then run in order: Init,
    /// LoadXml, volumes, drop the document, read the actual screen, apply quality settings.
    /// </summary>
    public void Load(bool split)
    {
        if (!split)
        {
            PreLoad();
        }
        Init(mLoadedXmlDoc != null);  // Load from file if the data is valid.  It will get set to null if that was bogus.
        if (mLoadedXmlDoc == null)
        {
            // Init(false) has just wiped the identity that PreLoad made for a fresh start.
            HandleInstall();
        }
        // Set even when no save was found, so a fresh install can still be saved.
        HasLoaded = true;
        if (mLoadedXmlDoc != null && mLoadedXmlDoc.DocumentElement != null)
        {
            LoadXml(mLoadedXmlDoc.DocumentElement);
        }

        // Pushes the loaded volumes to the sound manager.
        ForceOptions();

        mLoadedXmlDoc = null;  // No longer need this data.
        
        // Replaces the resolution, refresh rate and fullscreen flag just read from the save with
        // the screen's current values.
        UpdateResolutionFromCurrent();
        FApp.UpdateQualitySettings();
    }
    
    /// <summary>
    /// Reads only the version (0 when the attribute is missing) and the install identity, and calls
    /// HandleInstall to fill in whichever is still empty.
    /// </summary>
    public int PreLoadXml(XmlElement root)
    {
        // Read version.
        int fromVersion = root.GetAttrib("Version", 0);
        
        // Read install information.
        InstalledDateTime = root.GetChildValue("InstalledDateTime", DateTime.MinValue, DateTimeKind.Unspecified);
        string tempGuid = root.GetChildValue("PlayerGuid",(string)null);
        if (tempGuid!=null)
        {
            PlayerGuid = new Guid(tempGuid);
        }
        if (InstalledDateTime == DateTime.MinValue || PlayerGuid == System.Guid.Empty)
        {
            HandleInstall();
        }

        return fromVersion;
    }

    /// <summary>
    /// Reads every saved field, falling back to the same defaults Init uses, and returns the file's
    /// version. A missing Version attribute counts as CurrentVersion here, unlike PreLoadXml, where
    /// it counts as 0.
    /// </summary>
    public int LoadXml(XmlElement root)
    {
        // Read version.
        mVersion = root.GetAttrib("Version", CurrentVersion);

        // Read data.
        EffectVolume = root.GetChildValue("EffectVolume", DefaultEffectVolume);
        MusicVolume = root.GetChildValue("MusicVolume", DefaultMusicVolume);
        
        // Read install information.
        InstalledDateTime = root.GetChildValue("InstalledDateTime", DateTime.MinValue, DateTimeKind.Unspecified);
        string tempGuid = root.GetChildValue("PlayerGuid",(string)null);
        if (tempGuid!=null)
        {
            PlayerGuid = new Guid(tempGuid);
        }


        // Init(true) keeps the identity from PreLoadXml, so this only acts when the document still
        // lacks a time or GUID.
        if (InstalledDateTime == DateTime.MinValue || PlayerGuid == System.Guid.Empty)
        {
            HandleInstall();
        }

        // feedback
        EmailAddress = root.GetChildValue("EmailAddress", EmailAddress);
        BugReportName = root.GetChildValue("BugReportName", BugReportName);

        // Replaces the dictionary without raising the change event.
        mNewThings = root.GetChildDictBool("NewThings", "Thing", "New");


        DoubleTapTimeout = root.GetChildValue("DoubleTapTimeout", DefaultDoubleTapTimeout);
        PopupTimeout = root.GetChildValue("PopupTimeout", DefaultPopupTimeout);
        
        TipIndex = root.GetChildValue("TipIndex", 0);
        LastNewsItemSeen = root.GetChildValue("LastNewsItemSeen", -1);
        HighestBuildNumberSeen = root.GetChildValue("HighestBuildNumberSeen", -1);
        
        // push scroll
        PushScroll = root.GetChildValue("PushScroll", DefaultPushScroll);
        // For example, a file saved with Version 5 ignores its stored PushScrollAreaSize and gets
        // the default of 2.
        if (mVersion < 6)
        {
            PushScrollAreaSize = DefaultPushScrollAreaSize;
        }
        else
        {
            PushScrollAreaSize = root.GetChildValue("PushScrollAreaSize", DefaultPushScrollAreaSize);
        }
        KeyScrollSpeed = root.GetChildValue("KeyScrollSpeed", DefaultKeyScrollSpeed);
        KeyScrollAcceleration = root.GetChildValue("KeyScrollAcceleration", DefaultKeyScrollAcceleration);
        MouseScrollSpeed = root.GetChildValue("MouseScrollSpeed", DefaultMouseScrollSpeed);
        MouseScrollAcceleration = root.GetChildValue("MouseScrollAcceleration", DefaultMouseScrollAcceleration);

        // Video quality
        mShadowQuality = root.GetChildValue("ShadowQuality", DefaultShadowQuality);
        mResolutionWidth = root.GetChildValue("ResolutionWidth", DefaultResolutionWidth);
        mResolutionHeight = root.GetChildValue("ResolutionHeight", DefaultResolutionHeight);
        mRefreshRate = root.GetChildValue("RefreshRate", DefaultRefreshRate);
        mFullScreen = root.GetChildValue("FullScreen", false); // Default to windowed for now so that we don't accidentally leave the user
                                                               // in fullscreen mode if we release it with an active save file. 
        mConstrainCursor = root.GetChildValue("ConstrainCursor", false); // same as above
        mEnableAA = root.GetChildValue("EnableAA", true);
        mEnableBloom = root.GetChildValue("EnableBloom", true);
        mEnableSSAO = root.GetChildValue("EnableSSAO", true);
        mEnableGibs = root.GetChildValue("EnableGibs", true);

        ForceDrag = root.GetChildValue("ForceDrag", DefaultForceDrag);
        AllowZoom = root.GetChildValue("AllowZoom", DefaultAllowZoom);

        // An empty string leaves the empty array from Init in place.
        string permanentUnlocks = root.GetChildValue("PermanentUnlocks", string.Empty);
        if (permanentUnlocks.Valid())
        {
            PermanentUnlocks = permanentUnlocks.Split(new char[] {'|'});
        }

        HasCheckedForLostSaves = root.GetChildValue("HasCheckedForLostSaves", HasCheckedForLostSaves);

        // Appends to the list, which Init cleared earlier in Load.
        LoadConsoleCommands(root);

        // When PlayerStats does not exist yet, the SavedState text is not applied.
        if (FApp.PlayerStats != null)
        {
            FApp.PlayerStats.Deserialize(root.GetChildValue("SavedState", string.Empty));
        }

        return mVersion;
    }


    /// <summary>
    /// Copies to a list to test for a duplicate, then rebuilds the array with the new name at the
    /// end. It does not request a save.
    /// </summary>
    public void AddPermanentUnlock(string name)
    {
        if (PermanentUnlocks == null)
        {
            PermanentUnlocks = new string[0];
        }
        List<string> cache = PermanentUnlocks.ToList();
        if (cache.Contains(name))
        {
            return;
        }
        cache.Add(name);
        PermanentUnlocks = cache.ToArray();
    }

    /// <summary>
    /// Stored through PreviewLabs.PlayerPrefs, not in the XML save. ClearAllExceptPurchases deletes
    /// these keys.
    /// </summary>
    public void SaveGenericKey(string name, string value)
    {
      PreviewLabs.PlayerPrefs.SetString(name, value);
    }

    public string LoadGenericKey(string name, string defaultValue)
    {
      return PreviewLabs.PlayerPrefs.GetString(name, defaultValue);
    }


    #region Init
    /// <summary>
    /// Currently applies only the volumes.
    /// </summary>
    public void ForceOptions()
    {
        ApplyVolumes();
    }
    #endregion

    #region Options
    public void ApplyVolumes()
    {
        // Skipped when no sound manager exists yet, leaving the stored volumes unapplied.
        if (FApp.SoundManager != null)
        {
            FApp.SoundManager.EffectVolume = EffectVolume;
            FApp.SoundManager.MusicVolume = MusicVolume;
        }
    }
    #endregion

    /// <summary>
    /// Captures the identity first because Init(false) runs PreInit, which empties it. After the
    /// prefs are deleted and the data reset, the identity is restored and a save is requested.
    /// </summary>
    public void ClearAllExceptPurchases()
    {
        PreviewLabs.PlayerPrefs.DeleteAll();
        DateTime date = InstalledDateTime;
        Guid guid = PlayerGuid;
        Init(false);
        ForceOptions();
        FApp.ResetUpgradeableData();
        InstalledDateTime = date;
        PlayerGuid = guid;
        Save();
    }
    
    /// <summary>
    /// Both a null name and an absent entry count as not new.
    /// </summary>
    public bool IsNewThing(string thingName)
    {
        if (thingName == null)
        {
            return false;
        }
        bool val;
        if (!mNewThings.TryGetValue(thingName, out val))
        {
            return false;
        }
        return val;
    }

    /// <summary>
    /// Counts every key that contains subString, whatever its value. With keys "piece_a", "piece_b"
    /// and "map_c", "piece" gives 2. A null subString throws once any entry exists.
    /// </summary>
    public int GetNumberNewThings(string subString)
    {
        int count = 0;
        foreach (KeyValuePair<string, bool> iter in mNewThings)
        {
           if (iter.Key.Contains(subString))
           {
                count++;
           }
        }
        return count;
    }

    /// <summary>
    /// With clear false it only makes sure the dictionary exists.
    /// </summary>
    public void ResetNewThings(bool clear=true)
    {
        if (mNewThings == null)
        {
            mNewThings = new Dictionary<string, bool>();
        } 
        else if (clear)
        {
            mNewThings.Clear();
        }
    }
    
    /// <summary>
    /// Setting true adds the entry. Setting false removes it instead of storing false. The event
    /// fires only when the state actually changes. A null name with true throws, because the
    /// dictionary rejects null keys.
    /// </summary>
    public void SetNewThing(string name, bool v)
    {
        if (v)
        {
            if (IsNewThing(name))
            {
                return;
            }
            mNewThings[name] = true;
        }
        else
        {
            if (!IsNewThing(name))
            {
                return;
            }
            mNewThings.Remove(name);
        }
        if (mNewThingsChangedEvent!=null)
        {
          mNewThingsChangedEvent();
        }
    }

    /// <summary>
    /// Builds a JSON-style array of the keys whose value is true. {a:true, b:false, c:true} gives
    /// ["a","c"], and no true entries give [].
    /// </summary>
    protected string BuildJSONUnlockSnippet(Dictionary<string, bool> unlockDict)
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("[");

        bool didSomething = false;
        foreach (KeyValuePair<string, bool> thing in unlockDict)
        {
            if (!thing.Value)
            {
                continue;
            }
            builder.Append('"');
            builder.Append(thing.Key);
            builder.Append("\",");
            didSomething = true;
        }
        if (didSomething)
        {
            // Drops the trailing comma left by the last key.
            builder.Length--;
        }
        builder.Append("]");
        return builder.ToString();
    }
    
    #region Install / Uninstall

    /// <summary>
    /// Fills in only a missing GUID or install time, using UTC for the time, then starts
    /// WaitToReportInstall as a coroutine.
    /// </summary>
    protected void HandleInstall()
    {
        if (PlayerGuid == System.Guid.Empty)
        {
            PlayerGuid = FCoreUtil.GenerateRandomGuid();
        }
        if (InstalledDateTime == DateTime.MinValue)
        {
            InstalledDateTime = DateTime.UtcNow;
        }
        
        FGameUtil.StartCoroutine(WaitToReportInstall());
    }

    /// <summary>
    /// Waits up to 10 frames for a non-negative CoreBuildNumber, then waits with no limit until
    /// FApp.InitComplete.
    /// </summary>
    public IEnumerator WaitToReportInstall()
    {
        int failsafeCount = 10;
        while (FVersionInfo.CoreBuildNumber < 0 && failsafeCount > 0)
            {
                yield return null;
            failsafeCount--;
        }
        while (!FApp.InitComplete)
        {
            yield return null;
        }
    }
    
    #endregion
    
    #region Other

    /// <summary>
    /// Reads the first 4 bytes of the GUID as a uint and scales it by uint.MaxValue into 0 to 1, so
    /// the same GUID always gets the same score. With a randomizer, the bytes come from a SHA1 of
    /// the GUID plus the randomizer, so a different randomizer gives a different score.
    /// </summary>
    public float GetRandomSubsetScore(byte[] randomizer = null)
    {
        byte[] guidBytes = PlayerGuid.ToByteArray();
        if (randomizer != null)
        {
            guidBytes = FCoreUtil.SHA1Hash(FCoreUtil.Concat<Byte>(guidBytes, randomizer));
        }
        uint val = BitConverter.ToUInt32(guidBytes, 0);
        return (float)val / uint.MaxValue;
    }

    /// <summary>
    /// percent is on a 0 to 100 scale. With 10, the threshold is 0.1, so a score of 0.05 is inside
    /// and 0.5 is outside.
    /// </summary>
    public bool IsInRandomSubset(float percent, byte[] randomizer = null)
    {
        if (GetRandomSubsetScore(randomizer) < (0.01f * percent))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Because of the Conditional attribute, calls to this method compile away unless
    /// DEBUG_PLAYER_SAVE_DATA is defined.
    /// </summary>
    [Conditional("DEBUG_PLAYER_SAVE_DATA")]
    public void PDLog(string str)
    {
        // Don't even log if we aren't going to save.
        if (BlockSaves)
        {
            return;
        }
        FLog.Log("PLAYER SAVE DATA: " + str);
    }

    /// <summary>
    /// Ignores a command that repeats the most recent one. For example, a 26th distinct command
    /// removes index 0 and leaves 25.
    /// </summary>
    public void AddConsoleCommand(string command)
    {
        if (mConsoleCommands.Count > 0 && mConsoleCommands[mConsoleCommands.Count - 1] == command)
        {
            return;
        }
        mConsoleCommands.Add(command);
        if (mConsoleCommands.Count > cConsoleCommandLimit)
        {
            mConsoleCommands.RemoveAt(0);
        }
    }

    /// <summary>
    /// Writes one Command element per entry, in list order, with the text in the Name attribute.
    /// </summary>
    protected void SaveConsoleCommands(XmlElement root)
    {
        XmlElement consoleCommandSnippet = root.AddChild("ConsoleCommands");
        for (int i = 0; i < mConsoleCommands.Count; i++)
        {
            consoleCommandSnippet.AddChild("Command", (string)null, "Name", mConsoleCommands[i]);
        }
    }

    /// <summary>
    /// Appends the commands in document order, skipping non-element nodes and elements with no
    /// Name. Nothing happens when the ConsoleCommands element is absent.
    /// </summary>
    protected void LoadConsoleCommands(XmlElement root)
    {
        XmlElement consoleCommandSnippet = root.GetChild("ConsoleCommands");
        if (consoleCommandSnippet == null)
        {
            return;
        }
        foreach (XmlNode node in consoleCommandSnippet.ChildNodes)
        {
            if (node.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            XmlElement childEle = node as XmlElement;
            string commandString = childEle.GetAttrib("Name");
            if (commandString == null)
            {
                continue;
            }
            mConsoleCommands.Add(commandString);
        }
    }

    /// <summary>
    /// This setter and the ones below update only the stored value, calling FApp.UpdateVideoMode
    /// when apply is true. None of them requests a save.
    /// </summary>
    public void SetFullScreen(bool fs, bool apply)
    {
        mFullScreen = fs;
        if (apply)
        {
            FApp.UpdateVideoMode();
        }
    }

    public void SetConstrainCursor(bool v, bool apply)
    {
        mConstrainCursor = v;
        if (apply) 
        {
            FApp.UpdateVideoMode();
        }
    }

    public void SetResolution(int width, int height, int refreshRate, bool fullScreen, bool apply)
    {
        mResolutionWidth = width;
        mResolutionHeight = height;
        mRefreshRate = refreshRate;
        mFullScreen = fullScreen;

        if (apply) 
        {
            FApp.UpdateVideoMode();
        }
    }


    /// <summary>
    /// Copies the actual screen size, refresh rate and fullscreen state into the stored video
    /// settings.
    /// </summary>
    public void UpdateResolutionFromCurrent()
    {
      mResolutionWidth = Screen.width;
      mResolutionHeight = Screen.height;
      mRefreshRate = Screen.currentResolution.refreshRate;
      mFullScreen = Screen.fullScreen;
    }

    /// <summary>
    /// Returns true as soon as any of fullscreen, width, height or refresh rate differs from the
    /// stored value.
    /// </summary>
    public bool DoesDesiredVideoModeDiffer()
    {
      if (Screen.fullScreen != FullScreen)
      {
        return true;
      }
      if (Screen.width != ResolutionWidth)
      {
        return true;
      }
      if (Screen.height != ResolutionHeight)
      {
        return true;
      }
      if (Screen.currentResolution.refreshRate != RefreshRate)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Like the other quality setters below, this calls FApp.UpdateQualitySettings only when apply
    /// is true.
    /// </summary>
    public void SetEnableAA(bool aa, bool apply)
    {
        mEnableAA = aa;
        if (apply)
        {
            FApp.UpdateQualitySettings();
        }
    }

    public void SetEnableBloom(bool bloom, bool apply)
    {
        mEnableBloom = bloom;
        if (apply)
        {
            FApp.UpdateQualitySettings();
        }
    }

    public void SetShadowQuality(int quality, bool apply)
    {
        mShadowQuality = quality;
        if (apply)
        {
            FApp.UpdateQualitySettings();
        }
    }

    public void SetEnableSSAO(bool ssao, bool apply)
    {
        mEnableSSAO = ssao;
        if (apply)
        {
            FApp.UpdateQualitySettings();
        }
    }
    #endregion

    /// <summary>
    /// Makes a fresh instance per file, setting PreferKeychain before Filename so the save file is
    /// built with it. It skips PreInit so the name is kept, and returns only the instances whose
    /// PreLoad succeeded. Load is never run on them, so HasLoaded stays false and RealSave writes
    /// nothing for them.
    /// </summary>
    public static FPlayerData[] DebugLoadAllSavedPlayerData(bool includeDefault=true)
    {
        List<FPlayerData> ret = new List<FPlayerData>();
        List<string> fileList = new List<string>();
        fileList.Add("PlayerData.xml");
        if (includeDefault)
        {
            fileList.Add(cDefaultFilename);
        }
        foreach (string file in fileList)
        {
            FPlayerData data = new FPlayerData();
            data.InstalledDateTime = DateTime.MinValue;
            data.PlayerGuid = System.Guid.Empty;
            data.PreferKeychain = false;
            data.Filename = file;
            int versionRead = data.PreLoad(false, false);
            if (versionRead >= 0)
            {
                ret.Add(data);  
            }
        }
        return ret.ToArray();
    }
}
