/*
 * Runs the main menu page: a backdrop scaled to the screen height, a title built from two stacks
 * of letter sprites, decorative bars, a subtitle, and buttons for starting, options and an
 * external show page. Each time the page enters the stage it hides the title and buttons, then
 * plays a timed intro. The letters fly in over four seconds, then the bars and subtitle grow over
 * one second, and then FinalizeIntroAnim reveals everything. A background press or any button
 * press jumps straight to that final state. After the intro, HandleUpdate blinks the start button,
 * and entering the stage may also merge older saves into the current stats once.
 */
using System;
using UnityEngine;

public class FPageLegendMainMenu : FUIPage
{
	/// <summary>
	/// Seconds that must pass before each flip of the start button's visibility.
	/// </summary>
	protected const float cTimeBetweenAlphaSwitch = 0.35f;

	protected FNode mUIContainer;

	protected FUICollider mBGCollider;

	protected FSprite mBGBackdrop;
	protected FSprite mBG;
	protected FSprite mBGStars;

	protected FLabel mCopyrightInfo;

	protected FUIButton mPlayButton;
	protected FUIButton mNewGameButton;

	protected FSprite mWatchOnText;
	protected FUIButton mWatchShowButton;

	protected FUIButton mOptionsButton;

	//These are the new labels/logo elements
	protected float mLastVisSwitch;
	protected FNodeStack mStrangerStack;
	protected FNodeStack mThingsStack;
	protected FSprite[] mStrangerSprites;
	protected FSprite[] mThingsSprites;
	protected FSprite mLeftBar;
	protected FSprite mRightBar;
	protected FSprite mTopBar;
	protected FLabel mSubtitle;
	/// <summary>
	/// Turns on the start-button blink and makes TryClearIntro return early. FinalizeIntroAnim sets
	/// it true, and DoIntroAnim sets it false at its start.
	/// </summary>
	protected bool mIntroFinished = false;

	public FPageLegendMainMenu(string name) : base(name)
	{
		mUIContainer = new FNode("UIContainer");
		mUIContainer.SetParent(this);
		mUIContainer.ExpandToFill(this);

		// This background press area is used only to skip the intro. HandleAddedToStage attaches
		// it, and FinalizeIntroAnim detaches it.
		mBGCollider = new FUICollider(Name + ".BGCollider", true);
		mBGCollider.ExpandToFill(this);
		mBGCollider.SetParent(mUIContainer);
		mBGCollider.AddSignalPress(HandlePress);

		mBGBackdrop = new FSprite("BlackSquare.png");
		mBGBackdrop.SetParent(mUIContainer);
		mBGBackdrop.ExpandToFill(mUIContainer);

		mBG = new FSprite("AppLoadHD.png");
		mBG.SetParent(mUIContainer);

		mBGStars = new FSprite("StaticStars.png");
		mBGStars.SetParent(mUIContainer);

		mStrangerStack = new FNodeStack(Name + ".StrangerStack", FNodeStack.Modes.AlignCenter);
		mStrangerStack.SetParent(mUIContainer);

		// The eight sprites load Letter01.png through Letter08.png. D2 pads the number to two
		// digits, so index 0 gives Letter01.png.
		mStrangerSprites = new FSprite[8];
		for(int i = 0; i < mStrangerSprites.Length; ++i)
		{
			mStrangerSprites[i] = new FSprite(Name + ".Stranger" + i, string.Format("Letter{0:D2}.png", i + 1));
		}

		// The six sprites continue the numbering with Letter09.png through Letter14.png.
		mThingsSprites = new FSprite[6];
		for(int i = 0; i < mThingsSprites.Length; ++i)
		{
			mThingsSprites[i] = new FSprite(Name + ".Things" + i, string.Format("Letter{0:D2}.png", i + 9));
		}

		mThingsStack = new FNodeStack(Name + ".ThingsStack", FNodeStack.Modes.AlignCenter);
		mThingsStack.SetParent(mUIContainer);

		mNewGameButton = new FUIButton(Name + ".NewGameButton");
		mNewGameButton.SetParent(mUIContainer);
		mNewGameButton.SetText(FLoc.GetString("StartButton"), "DefaultStyle", 48, 14);
		mNewGameButton.AddHandleRelease(HandleNewGameButton);

		mWatchShowButton = new FUIButton(Name + ".WatchShowButton");
		mWatchShowButton.SetParent(mUIContainer);
		mWatchShowButton.SetBackground("watchOnNetflix.png");
		mWatchShowButton.AddHandleRelease(HandleWatchShowButton);
		
		mWatchOnText = new FSprite(Name + ".WatchOnText", FLoc.GetImageName("watchOn"));
		mWatchOnText.SetParent(mWatchShowButton);

		mOptionsButton = new FUIButton(Name + ".OptionsButton");
		mOptionsButton.SetParent(mUIContainer);
		mOptionsButton.SetBackground("ButtonMenu.png");
		mOptionsButton.AddHandleRelease(HandleOptionsButton);

		mCopyrightInfo = new FLabel(Name + ".CopyrightInfo", "DefaultStyle", FLoc.GetString("CopyrightInfo"), 24f, true, true, false);
		mCopyrightInfo.Justify(FNode.Sides.Left, FNode.Sides.Bottom);
		mCopyrightInfo.Color = FUI.Colors.LegendRed;
		mCopyrightInfo.SetParent(mUIContainer);

		mSubtitle = new FLabel(Name + ".Subtitle", "DefaultStyle", FLoc.GetString("TheGame"), 32f, true, true, false);
		mSubtitle.Justify(FNode.Sides.Left, FNode.Sides.Bottom);
		mSubtitle.Color = FUI.Colors.LegendRed;
		mSubtitle.SetParent(mUIContainer);

		mLeftBar = new FSprite(Name + ".LeftBar", "SideBar.png");
		mLeftBar.SetParent(mUIContainer);
		mRightBar = new FSprite(Name + ".RightBar", "SideBar.png");
		mRightBar.SetParent(mUIContainer);
		mTopBar = new FSprite(Name + ".TopBar", "TopBar.png");
		mTopBar.SetParent(mUIContainer);
	}

	public override void LayoutPage()
	{
		base.LayoutPage();

		//Backdrop is 1920 x 1080
		float scale = Futile.Screen.Height / 1080f;
		// Scaling by screen height keeps the 1920 by 1080 proportions. A 720-high screen gives a
		// scale of 0.667 and a 1280 by 720 centered backdrop.
		mBG.DockInside(mUIContainer, InnerDock.Center, 1920 * scale, 1080 * scale, 0f, 0f);
		mBGStars.DockInside(mBG, InnerDock.Top, 844, 388, 0, 0);

		// The stacks are docked and refilled before the bars, top bar and subtitle, because those
		// dock against the stacks.
		mStrangerStack.DockInside(mUIContainer, InnerDock.Top, 1000, 200, 0, -96);
		StackStrangerSprites();
		mThingsStack.DockOutside(mStrangerStack, OuterDock.BottomCenter, 1000, 200, 0, 110);
		StackThingsSprites();

		// The side bars dock inside the lower stack, pushed 200 units in from its left and right
		// edges and 8 units up.
		mLeftBar.DockInside(mThingsStack, InnerDock.Left, 92, 12, 200, 8);
		mRightBar.DockInside(mThingsStack, InnerDock.Right, 92, 12, -200, 8);

		mTopBar.DockOutside(mStrangerStack, OuterDock.TopCenter, 592, 12, 0, -50);
		mSubtitle.DockOutside(mThingsStack, OuterDock.BottomCenter, 1000, 40, 0, 50);

		mNewGameButton.DockInside(mUIContainer, InnerDock.Center, 1000, 128, 0, -170);

		mWatchOnText.DockInside(mWatchShowButton, InnerDock.Top, 208, 34, 0, -12);
		mWatchShowButton.DockInside(mUIContainer, InnerDock.TopLeft, 256, 138, 16, -16);

		mCopyrightInfo.DockInside(mUIContainer, InnerDock.Bottom, Futile.Screen.Width, 72f, 0f, 8f);
		mOptionsButton.DockInside(mUIContainer, InnerDock.TopRight, 128, 128, -16, -16);
	}

	protected void StackStrangerSprites()
	{
		// Each letter's size is its base dimensions times 4, so 23 by 26 becomes 92 by 104. The
		// third argument varies per letter, and the two 26-high letters get (0, -14).
		float scale = 4.0f;
		// The stack is cleared first because this runs on every LayoutPage, including the one
		// called from FinalizeIntroAnim.
		mStrangerStack.ClearStack();
		mStrangerStack.StackChild(mStrangerSprites[0], new Vector2(23, 26) * scale, new Vector2(0, -14));
		mStrangerStack.StackChild(mStrangerSprites[1], new Vector2(16, 19) * scale, new Vector2(-12, 0));
		mStrangerStack.StackChild(mStrangerSprites[2], new Vector2(21, 19) * scale, new Vector2(0, 0));
		mStrangerStack.StackChild(mStrangerSprites[3], new Vector2(18, 19) * scale, new Vector2(-12, 0));
		mStrangerStack.StackChild(mStrangerSprites[4], new Vector2(19, 19) * scale, new Vector2(-4, 0));
		mStrangerStack.StackChild(mStrangerSprites[5], new Vector2(20, 19) * scale, new Vector2(0, 0));
		mStrangerStack.StackChild(mStrangerSprites[6], new Vector2(17, 19) * scale, new Vector2(0, 0));
		mStrangerStack.StackChild(mStrangerSprites[7], new Vector2(27, 26) * scale, new Vector2(-6, -14));
	}

	protected void StackThingsSprites()
	{
		float scale = 4.0f;
		// The same times-4 sizing applies here, and letters 2 and 3 get a (4, 0) adjustment.
		mThingsStack.ClearStack();
		mThingsStack.StackChild(mThingsSprites[0], new Vector2(16, 19) * scale);
		mThingsStack.StackChild(mThingsSprites[1], new Vector2(20, 19) * scale);
		mThingsStack.StackChild(mThingsSprites[2], new Vector2(9, 19) * scale, new Vector2(4, 0));
		mThingsStack.StackChild(mThingsSprites[3], new Vector2(18, 19) * scale, new Vector2(4, 0));
		mThingsStack.StackChild(mThingsSprites[4], new Vector2(19, 19) * scale);
		mThingsStack.StackChild(mThingsSprites[5], new Vector2(17, 19) * scale);
	}

	public override void HandleAddedToStage()
	{
		base.HandleAddedToStage();
		if(FApp.SoundManager != null)
		{
			FApp.SoundManager.PlayMusic("MenuTheme", 0.25f, 0.25f, true);
		}

		// The blink timer restarts here. The blink itself waits until the intro has finished.
		mNewGameButton.Visible = false;
		mLastVisSwitch = Time.time;

		// The out-of-date flag is cleared before the dialog opens, so the notice shows once per
		// flag.
		if(FApp.PlayerStats != null && FApp.PlayerStats.HadOutOfDateSaves)
		{
			FApp.PlayerStats.HadOutOfDateSaves = false;
			FApp.HUD.OpenOkDialog(FLoc.GetString("SaveOutOfDate.Title"), FLoc.GetString("SaveOutOfDate.Details"));
		}

		// FinalizeIntroAnim runs first to cancel leftover actions and lay the page out again,
		// which also detaches the background collider. The hiding and re-attaching below must come
		// after it, or it would undo them.
		FinalizeIntroAnim();
		mStrangerStack.SetVisibleRecursive(false);
		mThingsStack.SetVisibleRecursive(false);
		mSubtitle.SetVisibleRecursive(false);
		mNewGameButton.SetVisibleRecursive(false);
		mOptionsButton.SetVisibleRecursive(false);
		mWatchShowButton.SetVisibleRecursive(false);
		mCopyrightInfo.SetVisibleRecursive(false);
		mLeftBar.SetVisibleRecursive(false);
		mRightBar.SetVisibleRecursive(false);
		mTopBar.SetVisibleRecursive(false);

		// The collider is re-attached for the length of the intro so that a background press can
		// skip it.
		mBGCollider.SetParent(mUIContainer);

		// DoIntroAnim runs on the next frame rather than now, and it offsets the letters from
		// whatever positions they hold at that point.
		FGameUtil.ExecuteNextFrame(DoIntroAnim);

		//CheckForLostSaves
		if(FApp.PlayerData != null)
		{
			// A corrupted-save flag is only cleared here, with no further handling.
			if(FApp.PlayerData.HadCorruptedSaveData)
			{
				FApp.PlayerData.HadCorruptedSaveData = false;
			}

			if(FApp.PlayerData.HasCheckedForLostSaves)
			{
				FLog.Log("Player has previously checked for lost saves, skipping step.");
			}
			else
			{
				Silent_CheckForLostSaves();
			}
		}
	}

	protected void DoIntroAnim()
	{
		mIntroFinished = false;
		mStrangerStack.SetVisibleRecursive(true);
		mThingsStack.SetVisibleRecursive(true);

		//Move in stranger sprites
		float duration = 4.0f;
		// Each letter is displaced along one random axis by 800 to 1500 units in a random
		// direction, then tweened back by the same amount. For example, with x = -1200 it jumps
		// 1200 left and then tweens +1200 back to its laid-out spot.
		foreach(var sprite in mStrangerSprites)
		{
			Vector2 startMove = Vector2.zero;
			if(FRandom.Generic.RandBool())
			{
				startMove.x += (FRandom.Generic.RandBool() ? -1 : 1) * FRandom.Generic.RangeFloat(800, 1500);
			}
			else
			{
				startMove.y += (FRandom.Generic.RandBool() ? -1 : 1) * FRandom.Generic.RangeFloat(800, 1500);
			}

			sprite.x += startMove.x;
			sprite.y += startMove.y;

			// Spawn runs the x and y tweens together, and one of them always moves by zero.
			var spawnAction = new FEntityActionSpawn(
				new FEntityActionTweenPropertyByFloat(duration, "x", -startMove.x, GoEaseType.CircOut),
				new FEntityActionTweenPropertyByFloat(duration, "y", -startMove.y, GoEaseType.CircOut)
			);
			sprite.AddAction(spawnAction);
		}

		// The lower stack's letters get the same fly-in with the same duration, so both stacks
		// land together.
		foreach(var sprite in mThingsSprites)
		{
			Vector2 startMove = Vector2.zero;
			if(FRandom.Generic.RandBool())
			{
				startMove.x += (FRandom.Generic.RandBool() ? -1 : 1) * FRandom.Generic.RangeFloat(800, 1500);
			}
			else
			{
				startMove.y += (FRandom.Generic.RandBool() ? -1 : 1) * FRandom.Generic.RangeFloat(800, 1500);
			}

			sprite.x += startMove.x;
			sprite.y += startMove.y;

			var spawnAction = new FEntityActionSpawn(
				new FEntityActionTweenPropertyByFloat(duration, "x", -startMove.x, GoEaseType.CircOut),
				new FEntityActionTweenPropertyByFloat(duration, "y", -startMove.y, GoEaseType.CircOut)
			);
			sprite.AddAction(spawnAction);
		}

		// This waits out the fly-in before starting the second stage. FinalizeIntroAnim removes
		// the pending sequence if the intro is skipped.
		var sequence = new FEntityActionSequence(
			new FEntityActionDelay(duration),
			new FEntityActionCallMethod(DoSecondaryIntroAnim)
		);
		this.AddAction(sequence);
	}

	protected void DoSecondaryIntroAnim()
	{
		mSubtitle.SetVisibleRecursive(true);
		mLeftBar.SetVisibleRecursive(true);
		mRightBar.SetVisibleRecursive(true);
		mTopBar.SetVisibleRecursive(true);

		float duration = 1.0f;
		// The bars start at zero width and tween to full width over one second.
		mLeftBar.ScaleX = 0.0f;
		mRightBar.ScaleX = 0.0f;
		mTopBar.ScaleX = 0.0f;

		// The left bar also slides in from half its width to the right. The right bar mirrors this
		// from half its width to the left.
		FEntityAction action = new FEntityActionSpawn(
			new FEntityActionTweenPropertyToFloat(duration, "ScaleX", 0.0f, 1.0f, GoEaseType.CircOut),
			new FEntityActionTweenPropertyToFloat(duration, "x", mLeftBar.x + mLeftBar.Width / 2.0f, mLeftBar.x, GoEaseType.CircOut)
		);
		mLeftBar.AddAction(action);

		// The top bar only scales and does not move.
		action = new FEntityActionTweenPropertyToFloat(duration, "ScaleX", 0.0f, 1.0f, GoEaseType.CircOut);
		mTopBar.AddAction(action);

		action = new FEntityActionSpawn(
			new FEntityActionTweenPropertyToFloat(duration, "ScaleX", 0.0f, 1.0f, GoEaseType.CircOut),
			new FEntityActionTweenPropertyToFloat(duration, "x", mRightBar.x - mRightBar.Width / 2.0f, mRightBar.x, GoEaseType.CircOut)
		);
		mRightBar.AddAction(action);

		// The subtitle grows vertically while sliding down from half its height above its resting
		// position.
		mSubtitle.ScaleY = 0.0f;
		action = new FEntityActionSpawn(
			new FEntityActionTweenPropertyToFloat(duration, "ScaleY", 0.0f, 1.0f, GoEaseType.CircOut),
			new FEntityActionTweenPropertyToFloat(duration, "y", mSubtitle.y + mSubtitle.Height / 2.0f, mSubtitle.y, GoEaseType.CircOut)
		);
		mSubtitle.AddAction(action);

		// Finalizing after the one-second growth shows the buttons and starts the blink.
		action = new FEntityActionSequence(
			new FEntityActionDelay(duration),
			new FEntityActionCallMethod(FinalizeIntroAnim)
		);
		this.AddAction(action);
	}

	protected void FinalizeIntroAnim()
	{
		mIntroFinished = true;
		// Removing the page's own actions cancels any pending sequence, so a skipped intro does
		// not later run DoSecondaryIntroAnim or finalize a second time.
		this.RemoveAllActions();

		foreach(var sprite in mStrangerSprites)
		{
			sprite.RemoveAllActions();
			// Clearing user positions and resetting scales, followed by the LayoutPage call below,
			// returns every node to its laid-out place however far a tween had moved it.
			sprite.ClearUserPosition();
		}
		foreach(var sprite in mThingsSprites)
		{
			sprite.RemoveAllActions();
			sprite.ClearUserPosition();
		}
		mSubtitle.RemoveAllActions();
		mTopBar.RemoveAllActions();
		mRightBar.RemoveAllActions();
		mLeftBar.RemoveAllActions();

		mSubtitle.ClearUserPosition();
		mRightBar.ClearUserPosition();
		mLeftBar.ClearUserPosition();

		mSubtitle.ScaleY = 1.0f;

		mTopBar.ScaleX = 1.0f;
		mRightBar.ScaleX = 1.0f;
		mLeftBar.ScaleX = 1.0f;

		mSubtitle.SetVisibleRecursive(true);
		mNewGameButton.SetVisibleRecursive(true);
		mOptionsButton.SetVisibleRecursive(true);
		mWatchShowButton.SetVisibleRecursive(true);
		mCopyrightInfo.SetVisibleRecursive(true);

		mLeftBar.SetVisibleRecursive(true);
		mRightBar.SetVisibleRecursive(true);
		mTopBar.SetVisibleRecursive(true);

		// Once the intro is over the collider is detached, so background presses no longer reach
		// HandlePress.
		mBGCollider.Unparent();
		LayoutPage();
		MarkDirtyRecursive();
	}

	public override void HandleRemovedFromStage()
	{
		base.HandleRemovedFromStage();

		if(FApp.SoundManager != null)
		{
			FApp.SoundManager.FadeOutMusic(0.1f);
		}
	}

	protected override void HandleUpdate()
	{
		base.HandleUpdate();

		// The start button blinks only once the intro has finished and shown it.
		if(mIntroFinished && Time.time - mLastVisSwitch > cTimeBetweenAlphaSwitch)
		{
			// With the 0.35 second gap, one hide-and-show cycle of the button takes about 0.7
			// seconds.
			mNewGameButton.Visible = !mNewGameButton.Visible;
			mLastVisSwitch = Time.time;
		}
	}

	protected void HandlePress(FUICollider coll, FTouch touch)
	{
		TryClearIntro();
	}

	protected void TryClearIntro()
	{
		// After the intro this returns at once, so button presses do not reset the layout.
		if(mIntroFinished)
		{
			return;
		}
		FinalizeIntroAnim();
	}

	protected void HandleNewGameButton(FUIButton button, FTouch touch)
	{
		TryClearIntro();

		// The sound and navigation run whether or not this press also skipped the intro.
		FApp.SoundManager.PlaySoundSet("UISuccess");

		FApp.HUD.PushPage(FApp.HUD.PageGameModeChoice);
	}

	protected void HandleWatchShowButton(FUIButton button, FTouch touch)
	{
		TryClearIntro();

		FApp.SoundManager.PlaySoundSet("UISuccess");

		// Opens an external web page, then records an analytics event for it.
		Application.OpenURL("https://www.netflix.com/title/80057281");

		FAnalytics.SendCustomDesignEvent("Social:WatchOnNetflix");
	}

	protected void HandleOptionsButton(FUIButton button, FTouch touch)
	{
		TryClearIntro();

		FApp.SoundManager.PlaySoundSet("UISuccess");

		FApp.HUD.PushPage(FApp.HUD.PagePregameOptions);
	}

	//hidden for certain call and responses
	public void ShowNetflixButton(bool show)
	{
		// OnStage is checked before parenting or unparenting, so repeated calls with the same
		// value leave the button as it is.
		if(show)
		{
			if(!mWatchShowButton.OnStage)
			{
				mWatchShowButton.SetParent(mUIContainer);
			}
		}
		else
		{
			if(mWatchShowButton.OnStage)
			{
				mWatchShowButton.Unparent();
			}
		}
	}

	//hidden for certain call and responses
	public void ShowMenuButton(bool show)
	{
		if(show)
		{
			// This follows the same OnStage guard as ShowNetflixButton, applied to the options
			// button.
			if(!mOptionsButton.OnStage)
			{
				mOptionsButton.SetParent(mUIContainer);
			}
		}
		else
		{
			if(mOptionsButton.OnStage)
			{
				mOptionsButton.Unparent();
			}
		}
	}

	/// <summary>
	/// Adds the first normal and first classic slot of every save found to the current stats, plus
	/// the permanent unlocks stored in each save. The flag is set first, so this never repeats,
	/// even when nothing loads.
	/// </summary>
	protected void Silent_CheckForLostSaves()
	{
		FLog.Warning("SAVEDATALOGGING: Player has not checked for lost saves yet. Checking and adding to current playerstats");

		FApp.PlayerData.HasCheckedForLostSaves = true;
		FPlayerData[] totalDatas = FPlayerData.DebugLoadAllSavedPlayerData(false);
		if (totalDatas == null || totalDatas.Length == 0)
		{
			return; //this shouldn't really happen
		}

		foreach(var data in totalDatas)
		{
			// Saves without a loaded XML document are skipped.
			if(data.LoadedXmlDoc == null)
			{
				continue;
			}

			var playerStats = new FPlayerStats();
			var root = data.LoadedXmlDoc.DocumentElement;
			// Each save is read into a fresh FPlayerStats, and a missing SavedState element passes
			// an empty string.
			playerStats.Deserialize(root.GetChildValue("SavedState", string.Empty));

			//Add the normal and classic saves in
			if(playerStats.SwitchToFirstSaveSlotOfType((int)FPlayerStats.SaveTypes.NORMAL))
			{
				// The first normal slot's state is appended to the current saved states, then the
				// first classic slot's, so a save with both slots adds two entries.
				FApp.PlayerStats.SavedPlayerStates.Add(playerStats.CurrentPlayerState);
			}
			if(playerStats.SwitchToFirstSaveSlotOfType((int)FPlayerStats.SaveTypes.CLASSIC))
			{
				FApp.PlayerStats.SavedPlayerStates.Add(playerStats.CurrentPlayerState);
			}

			// Unlocks are stored pipe-separated, so "A|B" gives two AddPermanentUnlock calls.
			string allPermanentUnlocks = root.GetChildValue("PermanentUnlocks", string.Empty);
			string[] permanentUnlocks = null;
			if(FCoreUtil.Valid(allPermanentUnlocks))
			{
				permanentUnlocks = allPermanentUnlocks.Split('|');
			}

			if(permanentUnlocks != null && permanentUnlocks.Length > 0)
			{
				foreach(var unlock in permanentUnlocks)
				{
					FApp.PlayerData.AddPermanentUnlock(unlock);
				}
			}
		}
	}

	/// <summary>
	/// Offers recovery only when at least two saves show progress above zero in their normal or
	/// classic slot. Example: three saves, one with progress, means no prompt.
	/// </summary>
	public void CheckForLostSaves()
	{
		FPlayerData[] totalDatas = FPlayerData.DebugLoadAllSavedPlayerData(true);
		if (totalDatas == null || totalDatas.Length <= 1) //implies no duplicates
		{
			return;
		}

		//storing all saved states
		int numberWithProgress = 0;
		foreach(var data in totalDatas)
		{
			if(data.LoadedXmlDoc == null)
			{
				continue;
			}

			var playerStats = new FPlayerStats();
			var root = data.LoadedXmlDoc.DocumentElement;
			playerStats.Deserialize(root.GetChildValue("SavedState", string.Empty));

			// A save is counted once even when both its normal and classic slots show progress.
			bool hasProgress = false;
			if(playerStats.SwitchToFirstSaveSlotOfType((int)FPlayerStats.SaveTypes.NORMAL))
			{
				if(playerStats.GetPercentComplete() > 0.0f)
				{
					hasProgress = true;
				}
			}

			if(playerStats.SwitchToFirstSaveSlotOfType((int)FPlayerStats.SaveTypes.CLASSIC))
			{
				if(playerStats.GetPercentComplete() > 0.0f)
				{
					hasProgress = true;
				}
			}

			if(hasProgress)
			{
				++numberWithProgress;
			}
		}

		if(numberWithProgress <= 1)
		{
			return; //only one path with progress, nothing to do here
		}

		//have duplicates, prompt player to transfer progress
		Action DoTransfer = () =>
		{
			FApp.HUD.PushPage(FApp.HUD.PageSaveRecovery);
			FApp.HUD.PageSaveRecovery.UpdateSaves(totalDatas);
		};

		// DoTransfer is passed both for Yes and for the Return key.
		FApp.HUD.OpenYesNoDialog(FLoc.GetString("SaveRecovery.Prompt.Title"), FLoc.GetString("SaveRecovery.Prompt.Desc"),
			FLoc.GetString("YesButton"), DoTransfer,
			FLoc.GetString("NoButton"), null,
			DoTransfer, null);
	}
}
