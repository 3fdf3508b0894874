/*
 * Modal options dialog opened with a scale transition. It holds a stack of six text buttons:
 * achievements, leaderboards, about, sound effects, music and save reset. The handlers toggle
 * volumes, open platform social screens, push the About page, or confirm and run a full save wipe.
 * The sound and music labels are refreshed from the sound manager every time the page enters the
 * stage. A press on the full-screen collider closes the dialog, and Escape closes the pause menu
 * through the world page.
 */
using UnityEngine;

public class FPagePregameOptions : FUIPage
{
	public static readonly Vector2 cSize = new Vector2(600, 700);
	public static readonly Vector2 cTextButtonSize = new Vector2(500, 72);

	protected FUICollider mCollider;
	protected FNode mDialog;
	protected FSlicedSprite mBackground;
	protected FLabel mTitleText;
	protected FNodeStack mButtonStack;

	protected FUIButton mSoundFXButton;
	protected FUIButton mMusicButton;
	protected FUIButton mAboutButton;
	protected FUIButton mAchievementsButton;
	protected FUIButton mLeaderboardButton;

	protected FUIButton mConsoleButton;
	protected FUIButton mResetSaveButton;

	/// <summary>
	/// Badge sprites shown at the right edge of the leaderboard and achievements buttons.
	/// </summary>
	protected FSprite mPGSIcon_Leaderboards;
	protected FSprite mPGSIcon_Achievements;

	public FPagePregameOptions(string name)
	: base(name)
	{
		Modal = true;
		// Modal and DarkenLower are set before any children are built, so they apply from the
		// page's first display.
		DarkenLower = true;
		TransitionStyle = TransitionStyles.Scale;

		mCollider = new FUICollider("Pause");
		mCollider.AddSignalPress(HandleScreenCollider);
		mCollider.SetParent(this);

		mDialog = new FNode("DialogPause");
		mDialog.SetParent(this);

		mBackground = new FSlicedSprite(Name + ".Background", "Dialog003.png");
		mBackground.SetParent(mDialog);

		mTitleText = new FLabel(Name + ".Title", "DefaultStyle", FLoc.GetString("Options"), 64f);
		mTitleText.Color = Color.red;
		mTitleText.SetParent(mBackground);

		mButtonStack = new FNodeStack(Name + ".PauseButtons");
		mButtonStack.SetParent(mBackground);

		mAboutButton = new FUIButton(Name + ".AboutButton");
		mAboutButton.SetText(FLoc.GetString("AboutButton"), "DefaultStyle", 32f);
		mAboutButton.AddHandleRelease(HandleAboutButton);

		mLeaderboardButton = new FUIButton(Name + ".LeaderboardButton");
		mLeaderboardButton.SetText(FLoc.GetString("LeaderboardButton"), "DefaultStyle", 32f);
		mLeaderboardButton.AddHandleRelease(HandleLeaderboardButton);

		mAchievementsButton = new FUIButton(Name + ".AchievementsButton");
		mAchievementsButton.SetText(FLoc.GetString("AchievementsButton"), "DefaultStyle", 32f);
		mAchievementsButton.AddHandleRelease(HandleAchievementsButton);

		// Each icon is parented to its button, so it moves with the button when the stack
		// repositions it.
		mPGSIcon_Leaderboards = new FSprite(Name + ".PGSIcon_Leaderboards", "PGS_Icon.png");
		mPGSIcon_Leaderboards.SetParent(mLeaderboardButton);

		mPGSIcon_Achievements = new FSprite(Name + ".PGSIcon_Achievements", "PGS_Icon.png");
		mPGSIcon_Achievements.SetParent(mAchievementsButton);

		mSoundFXButton = new FUIButton(Name + ".SoundFXButton");
		// This initial "On" text is only a placeholder. SyncButtonText replaces it with the real
		// state when the page is added to the stage.
		mSoundFXButton.SetText(FLoc.GetString("SoundFXButtonOn"), "DefaultStyle", 32f);
		mSoundFXButton.AddHandleRelease(HandleSoundFXButton);

		mMusicButton = new FUIButton(Name + ".MusicButton");
		mMusicButton.SetText(FLoc.GetString("MusicButtonOn"), "DefaultStyle", 32f);
		mMusicButton.AddHandleRelease(HandleMusicButton);

		mResetSaveButton = new FUIButton(Name + ".ResetSaveButton");
		mResetSaveButton.SetText(FLoc.GetString("ResetSaveButton"), "DefaultStyle", 32f);
		mResetSaveButton.Color = FColorNames.Get("LegendRed");
		mResetSaveButton.AddHandleRelease(HandleResetSaveButton);
	}

	public override void LayoutPage()
	{
		base.LayoutPage();

		mCollider.DockInside(this, InnerDock.MIDDLE_CENTER, Futile.Screen.Size, 0f, 0f);

		mDialog.DockInside(this, InnerDock.MIDDLE_CENTER, Futile.Screen.Size);
		mBackground.DockInside(mDialog, InnerDock.MIDDLE_CENTER, cSize);

		// With a 600 by 700 dialog and 24 padding, the title box is 552 by 64. The stack gets 552
		// by 564 (700 - 72 - 64), which leaves room for six 72-high buttons (432 in total).
		float padding = 24f;
		Vector2 titleSize = new Vector2(cSize.x - padding*2, 64);
		mTitleText.DockInside(mBackground, InnerDock.TOP_CENTER, titleSize, 0, -padding);

		Vector2 stackSize = new Vector2(cSize.x - padding*2, cSize.y - padding*3 - titleSize.y);
		mButtonStack.DockInside(mBackground, InnerDock.BOTTOM_CENTER, stackSize, 0f, padding);
		// The stack is cleared before re-adding, so repeated layouts never add the same button
		// twice. The order of the StackChild calls sets the on-screen order.
		mButtonStack.ClearStack();
		mButtonStack.StackChild(mAchievementsButton, cTextButtonSize);
		mButtonStack.StackChild(mLeaderboardButton, cTextButtonSize);
		mButtonStack.StackChild(mAboutButton, cTextButtonSize);
		mButtonStack.StackChild(mSoundFXButton, cTextButtonSize);
		mButtonStack.StackChild(mMusicButton, cTextButtonSize);
		mButtonStack.StackChild(mResetSaveButton, cTextButtonSize);
		

		int pgsIconSize = 64;
		mPGSIcon_Leaderboards.DockInside(mLeaderboardButton, InnerDock.RIGHT_CENTER, pgsIconSize, pgsIconSize, 0f, 0f);
		// The achievements icon is pulled 20 units in from the right edge. The leaderboard icon
		// sits flush against it.
		mPGSIcon_Achievements.DockInside(mAchievementsButton, InnerDock.RIGHT_CENTER, pgsIconSize, pgsIconSize, -20f, 0f);

		MarkDirtyRecursive();
	}

	public override void TransitionOut()
	{
		TransitionOut(mDialog);
	}

	public override void HandleAddedToStage()
	{
		base.HandleAddedToStage();

		// Any tweens still running on the dialog from a previous open or close are stopped before
		// the new transition starts, so they cannot fight over its scale.
		Go.killAllAbstractTweensWithTarget(mDialog);
		TransitionIn(mDialog);

		SyncButtonText();
	}

	public override void HandleRemovedFromStage()
	{
		base.HandleRemovedFromStage();

		Go.killAllAbstractTweensWithTarget(mDialog);
	}

	protected void SyncButtonText()
	{
		// A volume above zero shows the "On" text. Exactly zero shows "Off", which matches the
		// toggle rule in the two volume handlers.
		if (mSoundFXButton != null)
		{
			if (FApp.SoundManager.EffectVolume > 0f)
			{
				mSoundFXButton.SetText(FLoc.GetString("SoundFXButtonOn"));
			}
			else
			{
				mSoundFXButton.SetText(FLoc.GetString("SoundFXButtonOff"));
			}
		}

		if (mMusicButton != null)
		{
			if (FApp.SoundManager.MusicVolume > 0f)
			{
				mMusicButton.SetText(FLoc.GetString("MusicButtonOn"));
			}
			else
			{
				mMusicButton.SetText(FLoc.GetString("MusicButtonOff"));
			}
		}


		
	}

	public override bool HandleInput(float deltaTime)
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// The key press is reported as handled even when there is no world page to close.
			if (FApp.HUD.PageLegendWorld != null)
			{
				FApp.HUD.PageLegendWorld.HidePauseMenu();
			}
			return true;
		}

		return false;
	}

	protected void HandleSoundFXButton(FUIButton button, FTouch touch)
	{
		// This toggle works in two directions. Any volume above zero goes to 0, and a volume of 0
		// goes back to the player-data default rather than to the previous level. The new value is
		// written to both the live sound manager and the saved player data.
		float newVol = FPlayerData.DefaultEffectVolume;
		if (FApp.SoundManager.EffectVolume > 0f)
		{
			newVol = 0f;
		}
		FApp.SoundManager.EffectVolume = newVol;
		FApp.PlayerData.EffectVolume = newVol;


		// The click sound plays after the new volume has been applied.
		FApp.SoundManager.PlaySoundSet("UIButton");
		SyncButtonText();
	}

	protected void HandleMusicButton(FUIButton button, FTouch touch)
	{
		float newVol = FPlayerData.DefaultMusicVolume;
		if (FApp.SoundManager.MusicVolume > 0f)
		{
			newVol = 0f;
		}

		FApp.SoundManager.MusicVolume = newVol;
		FApp.PlayerData.MusicVolume = newVol;

		FApp.SoundManager.PlaySoundSet("UIButton");
		SyncButtonText();
	}

	protected void HandleConsoleButton(FUIButton button, FTouch touch)
	{
		FApp.SoundManager.PlaySoundSet("UIButton");
		FApp.HUD.PageDebug.ToggleConsole();
	}

	protected void HandleBugButton(FUIButton button, FTouch touch)
	{
		FPluginRelay.ReportBug();
	}

	protected void HandleAboutButton(FUIButton button, FTouch touch)
	{
		FApp.SoundManager.PlaySoundSet("UIButton");
		FApp.HUD.PushPage(FApp.HUD.PageAbout);
	}

	protected void HandleLeaderboardButton(FUIButton button, FTouch touch)
	{
		// Both social screens require an authenticated local user from Unity's Social API.
		// Otherwise only the fail sound plays.
		if (!UnityEngine.Social.localUser.authenticated)
		{
			FApp.SoundManager.PlaySoundSet("UIFail");
			return;
		}

		FApp.SoundManager.PlaySoundSet("UIButton");
		FLeaderboardManager.ShowLeaderboardUI();
	}

	protected void HandleAchievementsButton(FUIButton button, FTouch touch)
	{
		if (!UnityEngine.Social.localUser.authenticated)
		{
			FApp.SoundManager.PlaySoundSet("UIFail");
			return;
		}

		FApp.SoundManager.PlaySoundSet("UIButton");
		FAchievementManager.ShowAchievementsUI();
	}

	protected void HandleResetSaveButton(FUIButton button, FTouch touch)
	{
		// Without stats or player data there is nothing to wipe, so the press is ignored without
		// any sound.
		if (FApp.PlayerStats == null || FApp.PlayerData == null)
		{
			return;
		}

		// A world exists while a game is in progress, so a reset is refused with a fail sound and
		// a console error.
		if (FApp.World != null)
		{
			FApp.SoundManager.PlaySoundSet("UIFail");
			FConsoleCore.Error("Reset Save cannot be done while you are in a game. Quit to the Main Menu.");
			return;
		}

		// The reset itself only happens through ConfirmResetSave, when the player answers yes in
		// the dialog.
		FApp.HUD.OpenYesNoDialog(FLoc.GetString("ResetSave.Title"), FLoc.GetString("ResetSave.Details"), FLoc.GetString("YesButton"), ConfirmResetSave, FLoc.GetString("NoButton"), null, ConfirmResetSave);
	}
	protected void ConfirmResetSave()
	{
		FApp.SoundManager.PlaySoundSet("UIButton");
		FApp.PlayerStats.FullWipePlayerState();

		// After the wipe, the main menu re-checks for lost saves, but only when it is currently on
		// stage.
		if (FApp.HUD.PageLegendMainMenu != null && FApp.HUD.PageLegendMainMenu.OnStage)
		{
			FApp.HUD.PageLegendMainMenu.CheckForLostSaves();
		}
	}

	public void HandleScreenCollider(FUICollider collider, FTouch touch)
	{
		TransitionOut(mDialog);
	}

	public void ScreenShotOn()
	{
		// The dialog is hidden only while the page is on stage. Off stage, calling either method
		// does nothing.
		if (OnStage)
		{
			mDialog.Visible = false;
		}
	}
	public void ScreenShotOff()
	{
		if (OnStage)
		{
			mDialog.Visible = true;
		}
	}
}
