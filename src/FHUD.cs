using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The page stack over the stage, the pages it holds, the dialogs and level loading. The stack is
/// the children of one layer node, bottom first: a page leaves it when it leaves the stage.
/// </summary>
public class FHUD
{
	protected FNode mPageLayer;
	protected FSprite mDarken;
	protected FPageLoadingScreen mPageLoadingScreen;

	public FHUD()
	{
		mPageLayer = new FNode("HUD.Pages");
		mPageLayer.SetParent(Futile.Instance.Stage);

		// Dims everything under the top-most page that asks for it.
		mDarken = new FSprite("HUD.Darken", "BlackSquare.png");
		mDarken.Color = new Color(0f, 0f, 0f, 0.6f);
		mDarken.DockInside(mPageLayer, InnerDock.Center, Futile.Screen.Size);

		PageLegendMainMenu = new FPageLegendMainMenu("PageLegendMainMenu");
		PageGameModeChoice = new FPageGameModeChoice("PageGameModeChoice");
		PagePregameOptions = new FPagePregameOptions("PagePregameOptions");
		PageSaveRecovery = new FPageSaveRecovery("PageSaveRecovery");
		PageAbout = new FPageAbout("PageAbout");
		PageDebug = new FPageDebug("PageDebug");
		PageLegendWorld = new FPageLegendWorld("PageLegendWorld");
		mPageLoadingScreen = new FPageLoadingScreen("PageLoadingScreen");
	}

	// ========================================================================
	//  Pages
	// ========================================================================
	public FPageLegendMainMenu PageLegendMainMenu { get; protected set; }
	public FPageGameModeChoice PageGameModeChoice { get; protected set; }
	public FPagePregameOptions PagePregameOptions { get; protected set; }
	public FPageSaveRecovery PageSaveRecovery { get; protected set; }
	public FPageAbout PageAbout { get; protected set; }
	public FPageDebug PageDebug { get; protected set; }
	public FPageLegendWorld PageLegendWorld { get; protected set; }

	/// <summary>Puts the page on top of the stack, and so on stage, below any page it opens as it joins.</summary>
	public void PushPage(FUIPage page)
	{
		if (page.HasParent)
		{
			page.MoveToTop();
		}
		page.SetParent(mPageLayer);
		UpdateDarken();
	}

	/// <summary>Closes the page wherever it is in the stack, the way the page closes.</summary>
	public void PopPage(FUIPage page)
	{
		if (page.HasParent)
		{
			page.TransitionOut();
		}
		UpdateDarken();
	}

	/// <summary>
	/// Gives the frame's input to the top page, then down the stack while it is not consumed and
	/// no modal page has been passed.
	/// </summary>
	public void HandleInput(float deltaTime)
	{
		for (int i = mPageLayer.Children.Count - 1; i >= 0; i--)
		{
			FUIPage page = mPageLayer.Children[i] as FUIPage;
			if (page == null)
			{
				continue;
			}
			if (page.HandleInput(deltaTime) || page.Modal)
			{
				break;
			}
		}
		UpdateDarken();
	}

	/// <summary>Keeps the dimming right under the top-most page that darkens what lies below.</summary>
	protected void UpdateDarken()
	{
		FUIPage darkener = null;
		foreach (FNode node in mPageLayer.Children)
		{
			FUIPage page = node as FUIPage;
			if (page != null && page.DarkenLower)
			{
				darkener = page;
			}
		}
		if (darkener == null)
		{
			mDarken.Unparent();
			return;
		}
		mDarken.SetParent(mPageLayer);
		bool above = false;
		foreach (FNode node in mPageLayer.Children.ToArray())
		{
			if (node == darkener)
			{
				mDarken.MoveToTop();
				above = true;
			}
			if (above && node != mDarken)
			{
				node.MoveToTop();
			}
		}
	}

	// ========================================================================
	//  Dialogs
	// ========================================================================
	public void OpenOkDialog(string title, string details)
	{
		FPageDialog dialog = new FPageDialog("DialogOk", title, details);
		dialog.AddAnswer(FLoc.GetString("OkButton"), null);
		PushPage(dialog);
	}

	/// <summary>
	/// Each answer closes the dialog, then runs its action if it has one; Return and Escape answer
	/// with onReturn and onEscape.
	/// </summary>
	public void OpenYesNoDialog(string title, string details, string yesText, Action onYes, string noText, Action onNo, Action onReturn = null, Action onEscape = null)
	{
		FPageDialog dialog = new FPageDialog("DialogYesNo", title, details);
		dialog.AddAnswer(yesText, onYes);
		dialog.AddAnswer(noText, onNo);
		dialog.SetKeyAnswers(onReturn, onEscape);
		PushPage(dialog);
	}

	// ========================================================================
	//  Levels
	// ========================================================================
	/// <summary>
	/// Shows the loading page, then next frame builds the world into the active slot and swaps the
	/// title page for the world page.
	/// </summary>
	public void LoadLevel(string worldName)
	{
		PushPage(mPageLoadingScreen);
		FGameUtil.ExecuteNextFrame(() =>
		{
			FApp.World = FApp.WorldManager.CreateWorld(worldName);
			FApp.PlayerStats.CurrentWorld = worldName;
			PopPage(PageLegendMainMenu);
			PushPage(PageLegendWorld);
			PopPage(mPageLoadingScreen);
			FApp.PlayerData.Save();
		});
	}
}
