/*
 * Full-page loading screen. A container fills the page and holds a black backdrop sprite and a
 * drop-shadowed, localized "Loading" label. Each time the page is added to the stage, the backdrop
 * is detached if the world page is on stage, and reattached otherwise.
 */
using UnityEngine;

public class FPageLoadingScreen : FUIPage
{

	protected FNode mUIContainer;

	protected FSprite mBGBackdrop;

	protected FLabelDropshadow mLoadingLabel;

	protected bool mIntroFinished = false;

	public FPageLoadingScreen(string name)
	: base(name)
	{

		mUIContainer = new FNode("UIContainer");
		mUIContainer.SetParent(this);
		// Both the backdrop and the label are positioned relative to this container, so it must
		// fill the page first.
		mUIContainer.ExpandToFill(this);

		mBGBackdrop = new FSprite("BlackSquare.png");
		mBGBackdrop.SetParent(mUIContainer);
		mBGBackdrop.ExpandToFill(mUIContainer);

		mLoadingLabel = new FLabelDropshadow(Name + ".Subtitle", "DefaultStyle", FLoc.GetString("Loading"), 48f, true);
		mLoadingLabel.SetTextColor(Color.white, FUI.Colors.LegendRed);
		mLoadingLabel.Justify(Sides.LEFT, Sides.CENTER);
		mLoadingLabel.SetParent(mUIContainer);
	}
	public override void LayoutPage()
	{
		base.LayoutPage();

		// The label box is a fixed 1000 by 72, centered in the container.
		mLoadingLabel.DockInside(mUIContainer, InnerDock.MIDDLE_CENTER, 1000, 72f, 0, 0);
	}

	public override void HandleAddedToStage()
	{
		base.HandleAddedToStage();

		if (FApp.HUD.PageLegendWorld.OnStage)
		{
			// The backdrop is unparented rather than hidden. The HasParent checks on both branches
			// stop it from being detached or parented twice across repeated stage additions.
			if (mBGBackdrop.HasParent)
			{
				mBGBackdrop.Unparent();
			}
		}
		else if (!mBGBackdrop.HasParent)
		{
			mBGBackdrop.SetParent(mUIContainer);
		}
	}
}
