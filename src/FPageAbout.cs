/// <summary>
/// What the game is, and its version.
/// </summary>
public class FPageAbout : FPageLegend
{
	protected FLabel mDetails;

	public FPageAbout(string name) : base(name)
	{
		mTitle.Text = FLoc.GetString("About.Title");

		// Localized About.Details text formatted with the core build number; it wraps and hangs
		// off the background.
		mDetails = new FLabel(Name + ".Details", "DefaultStyle", FLoc.Format("About.Details", FVersionInfo.CoreBuildNumber), 32f);
		mDetails.Wrap = true;
		mDetails.SetParent(mBackground);
	}

	public override void LayoutPage()
	{
		base.LayoutPage();

		// Hangs below the title at the content size, one border margin lower.
		mDetails.DockOutside(mTitle, OuterDock.Bottom, mContentSize, 0f, -mBorderMargin);
	}
}
