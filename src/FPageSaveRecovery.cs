/*
 * Modal picker for recovering a save. UpdateSaves receives candidate player-data files and builds
 * one numbered FSaveRecoveryNode button per file that has a loaded XML document, then lays them
 * out. Picking a button makes that button's deserialized stats the app's PlayerStats and pops the
 * page. Escape or a press on the full-screen collider pops the page without changing anything.
 */
using System.Collections.Generic;
using UnityEngine;

public class FPageSaveRecovery : FUIPage
{
	public static readonly Vector2 cSize = new Vector2(600, 700);
	public static readonly Vector2 cTextButtonSize = new Vector2(500, 128);

	protected FUICollider mCollider;
	protected FNode mDialog;
	protected FSlicedSprite mBackground;
	protected FLabel mTitleText;
	protected FLabel mWarningText;
	protected FNodeStack mButtonStack;

	protected List<FSaveRecoveryNode> mButtons = new List<FSaveRecoveryNode>();

	public FPageSaveRecovery(string name)
	: base(name)
	{
		Modal = true;
		DarkenLower = true;
		TransitionStyle = TransitionStyles.Scale;

		mCollider = new FUICollider("Pause");
		mCollider.AddSignalPress(HandleScreenCollider);
		mCollider.SetParent(this);

		mDialog = new FNode("DialogGameModeChoice");
		mDialog.SetParent(this);

		mBackground = new FSlicedSprite(Name + ".Background", "Dialog003.png");
		mBackground.SetParent(mDialog);

		mTitleText = new FLabel(Name + ".Title", "DefaultStyle", FLoc.GetString("SaveRecovery.Title"), 64f);
		mTitleText.Color = Color.red;
		mTitleText.SetParent(mBackground);

		// In TopDownDescending mode, buttons are listed downward in the order they were added to
		// mButtons.
		mButtonStack = new FNodeStack(Name + ".SaveButtons", FNodeStack.Modes.TopDownDescending);
		mButtonStack.SetParent(mBackground);

		mWarningText = new FLabel(Name + ".Reset", "DefaultStyle", FLoc.GetString("SaveRecovery.Warning"), 32);
		mWarningText.Color = Color.grey;
		mWarningText.SetParent(mBackground);
	}
	public override void LayoutPage()
	{
		base.LayoutPage();

		mCollider.DockInside(this, InnerDock.MIDDLE_CENTER, Futile.Screen.Size, 0f, 0f);

		mDialog.DockInside(this, InnerDock.MIDDLE_CENTER, Futile.Screen.Size);
		mBackground.DockInside(mDialog, InnerDock.MIDDLE_CENTER, cSize);

		float padding = 24f;
		Vector2 titleSize = new Vector2(cSize.x - padding*2, 64);
		mTitleText.DockInside(mBackground, InnerDock.TOP_CENTER, titleSize, 0, -padding);

		// The warning is pinned 16 units above the bottom edge, in a box 568 by 48.
		mWarningText.DockInside(mBackground, InnerDock.BOTTOM_CENTER, cSize.x - 32f, 48, 0, 16f);

		Vector2 stackSize = new Vector2(cSize.x - padding*2, cSize.y - padding*3 - titleSize.y);
		// The stack hangs 24 units below the title instead of being docked inside the background.
		// Its 552 by 564 size comes from the same sum used in the options page.
		mButtonStack.DockOutside(mTitleText, OuterDock.BOTTOM_CENTER, stackSize, 0f, -padding);
		mButtonStack.ClearStack();
		foreach (FSaveRecoveryNode button in mButtons)
		{
			mButtonStack.StackChild(button, cTextButtonSize);
		}

		MarkDirtyRecursive();
	}

	public override void TransitionOut()
	{
		TransitionOut(mDialog);
	}

	public override void HandleAddedToStage()
	{
		base.HandleAddedToStage();

		// The page is laid out again on every entry, because UpdateSaves may have replaced the
		// buttons since the last layout.
		LayoutPage();
		TransitionIn(mDialog);
	}

	public void UpdateSaves(FPlayerData[] datas)
	{
		// With no data, or only one save, there is nothing to choose between, so the page closes
		// at once.
		if (datas == null || datas.Length <= 1)
		{
			Exit();
			return;
		}

		// Numbers count only the saves that become buttons. For example, with three files where
		// the second has no XML, the buttons are labeled "1" and "2".
		int numSoFar = 1;
		foreach (var node in mButtons)
		{
			// Buttons from an earlier call are cleaned up before the list is rebuilt.
			FNode.Cleanup(node);
		}
		mButtons.Clear();
		foreach(var data in datas)
		{
			if (data.LoadedXmlDoc == null)
			{
				continue;
			}

			FPlayerStats stats = new FPlayerStats();
			var root = data.LoadedXmlDoc.DocumentElement;
			// If SavedState is missing, an empty string is passed to Deserialize.
			stats.Deserialize(root.GetChildValue("SavedState", string.Empty));

			FSaveRecoveryNode button = new FSaveRecoveryNode(Name + ".Button_" + data.Filename, numSoFar.ToString());
			button.SetBackground("Button002.png");
			button.AddHandleRelease(HandleSaveButton);
			button.SetParent(mBackground);

			button.SetSaveInfo(stats);

			mButtons.Add(button);
			numSoFar++;
		}

		LayoutPage();
	}

	public override void HandleRemovedFromStage()
	{
		base.HandleRemovedFromStage();
	}

	public override bool HandleInput(float deltaTime)
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Exit();
			return true;
		}

		return false;
	}

	protected void HandleSaveButton(FUIButton button, FTouch touch)
	{
		// Only FSaveRecoveryNode buttons carry stats. Any other button type is ignored.
		FSaveRecoveryNode saveButton = button as FSaveRecoveryNode;
		if (saveButton == null)
		{
			return;
		}

		FApp.PlayerStats = saveButton.PlayerStats;
		Exit();
	}

	protected void Exit()
	{
		FApp.HUD.PopPage(this);
	}

	public void HandleScreenCollider(FUICollider collider, FTouch touch)
	{
		Exit();
	}
}
