/*
 * Builds a modal legend page: a full-screen press area, a centered panel with border overlays, a
 * title with an underline, and a close button. The constructor creates and parents every node
 * once. LayoutPage sizes and docks them from the current screen size each time it runs. A press on
 * the full-screen collider and a release of the close button both go through ClosePage, which pops
 * the page from the HUD. The world is paused while the page is on stage and unpaused when it
 * leaves.
 */
using UnityEngine;

public class FPageLegend : FUIPage
{
	protected FUICollider mDialogCollider;
	protected FNode mDialog;
	protected FSlicedSprite mBackground;
	protected FUICollider mBackgroundCollider;
	protected FSprite mBackgroundBorderLeft;
	protected FSprite mBackgroundBorderRight;
	protected FSprite mBackgroundBorderTop;
	protected FSprite mBackgroundBorderBottom;
	protected FLabel mTitle;
	protected FSprite mTitleLine;
	protected FUIButton mCloseButton;

    protected Vector2 mDialogSize = Vector2.zero;
	protected float mBorderMargin = 32.0f;
	protected Vector2 mBackgroundSize = Vector2.zero;
	protected Vector2 mTitleSize = Vector2.zero;
	protected Vector2 mContentSize = Vector2.zero;

	protected Vector2 mCloseButtonSize = Vector2.zero;

	public FPageLegend(string name) : base(name)
    {
        // A press anywhere on this full-screen collider closes the page, the same as the close
        // button.
        mDialogCollider = new FUICollider(Name + ".DialogCollider", false);
        mDialogCollider.SetParent(this);
        mDialogCollider.AddSignalPress(HandleDialogCollider);

        mDialog = new FNode(Name + ".Dialog");
        mDialog.SetParent(this);

        mBackground = new FSlicedSprite(Name + ".Background", "Dialog002.png", -1.0f);
        mBackground.SetParent(mDialog);

        mBackgroundCollider = new FUICollider(Name + ".BackgroundCollider", false);
        mBackgroundCollider.SetParent(mBackground);
        mBackgroundCollider.ExpandToFill(mBackground);

        mBackgroundBorderLeft = new FSprite(Name + ".BackgroundBorderLeft", "DialogBorderOverlayV002.png");
        mBackgroundBorderLeft.SetParent(mBackground);

        mBackgroundBorderRight = new FSprite(Name + ".BackgroundBorderRight", "DialogBorderOverlayV002.png");
        mBackgroundBorderRight.SetParent(mBackground);

        mBackgroundBorderTop = new FSprite(Name + ".BackgroundBorderTop", "DialogBorderOverlayH002.png");
        mBackgroundBorderTop.SetParent(mBackground);

        mBackgroundBorderBottom = new FSprite(Name + ".BackgroundBorderBottom", "DialogBorderOverlayH002.png");
        mBackgroundBorderBottom.SetParent(mBackground);

		// The title, title line, borders and close button are parented to mBackground, so their
		// docks are measured against the panel, not the screen.
		mTitle = new FLabel(Name + ".Title","DefaultStyle", "[Title]", 32.0f);
        mTitle.SetParent(mBackground);
		mTitle.Justify(FNode.Sides.Left,FNode.Sides.Bottom);

		mTitleLine = new FSprite(Name + ".TitleLine","TitleLine.png");
		mTitleLine.SetParent(mBackground);

		mCloseButton = new FUIButton(Name + ".CloseButton");
		mCloseButton.SetBackground("Button004.png");
		mCloseButton.SetForegroundColor(Color.red);
		mCloseButton.SetText(FLoc.GetString("CloseButton"), "DefaultStyle", 24, 0);
		mCloseButton.AddHandleRelease(HandleCloseButton);
		mCloseButton.SetParent(mBackground);

		TransitionStyle = TransitionStyles.Scale;

		DarkenLower = true;
    }

    public override void LayoutPage()
    {
        base.LayoutPage();

        // The dialog node and the dismiss collider both take the full screen size, so the collider
        // spans the whole screen.
        mDialogSize.x = Futile.Screen.Width;
        mDialogSize.y = Futile.Screen.Height;

        mDialog.DockInside(this, InnerDock.Center, mDialogSize, 0.0f, 0.0f);
        mDialogCollider.DockInside(mDialog, InnerDock.Center, mDialogSize, 0.0f, 0.0f);

		// The panel is 90% of the screen width and 80% of its height, so a 1920 by 1080 screen
		// gives 1728 by 864.
		mBackgroundSize = new Vector2(Futile.Screen.Width * 0.9f,Futile.Screen.Height * 0.8f);
		mBackground.DockInside(mDialog, InnerDock.Center,mBackgroundSize,0.0f,0.0f);

        // The border overlays use fixed sizes (15 by 256 on the sides, 512 by 15 on top and
        // bottom) and do not scale with the panel.
        mBackgroundBorderLeft.DockInside(mBackground, InnerDock.Left, 15.0f, 256.0f, 0.0f, 0.0f);
        mBackgroundBorderRight.DockInside(mBackground, InnerDock.Right, 15.0f, 256.0f, 0.0f, 0.0f);
        mBackgroundBorderTop.DockInside(mBackground, InnerDock.Top, 512.0f, 15.0f, 0.0f, 0.0f);
        mBackgroundBorderBottom.DockInside(mBackground, InnerDock.Bottom, 512.0f, 15.0f, 0.0f, 0.0f);

		// The title spans the panel width minus a margin on each side, so 1728 - 2 * 32 = 1664
		// wide and 48 high, docked one margin below the panel top.
		mTitleSize = new Vector2(mBackgroundSize.x - mBorderMargin * 2.0f,48.0f);
		mTitle.DockInside(mBackground,InnerDock.Top,mTitleSize,0.0f,-mBorderMargin);
		mTitleLine.DockOutside(mTitle,OuterDock.BottomCenter,768.0f,3.0f);

		// The content height leaves room for three margins and the title row, so 864 - 96 - 48 =
		// 720 for the example panel.
		mContentSize = new Vector2(mTitleSize.x,mBackgroundSize.y - (mBorderMargin * 3.0f) - mTitleSize.y);

		mCloseButtonSize = new Vector2(192,64);
		// The close button is inset one margin from both the right and bottom edges of the panel.
		mCloseButton.DockInside(mBackground, InnerDock.BottomRight, mCloseButtonSize, -mBorderMargin, mBorderMargin);


		MarkDirtyRecursive();
    }

    protected void HandleDialogCollider(FUICollider collider, FTouch touch)
    {
        ClosePage();
    }

    /// <summary>
    /// This is the shared close path for the collider and the button. By default it plays
    /// UIButtonClose and then pops this page. Overrides can change the sound set or the closing
    /// steps.
    /// </summary>
    protected virtual void ClosePage(string soundset = "UIButtonClose")
    {
	    FApp.SoundManager.PlaySoundSet(soundset);
	    FApp.HUD.PopPage(this);
    }

	protected void HandleCloseButton(FUIButton button, FTouch touch)
	{
		ClosePage();
	}

	public override void HandleAddedToStage()
	{
		base.HandleAddedToStage();

		// The null check lets the page open when there is no world. This pause pairs with the
		// UnPause in HandleRemovedFromStage.
		if(FApp.World != null)
		{
			FApp.World.Pause(true, true);
		}
	}

	public override void HandleRemovedFromStage()
	{
		base.HandleRemovedFromStage();

		if(FApp.World != null)
		{
			FApp.World.UnPause();
		}
	}

	protected override void HandleUpdate()
	{
		base.HandleUpdate();
	}
}
