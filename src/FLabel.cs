/// <summary>
/// A node that shows a line or block of text in its box, tinted by Color. There are no fonts here:
/// the style, point size, markup and ellipses settings are taken for the callers and the text is
/// kept as given.
/// </summary>
public class FLabel : FNode
{
	bool mShrinkToFit;

	public FLabel(string name, string fontStyleName, string text, float pointSize, bool shrinkToFitContainer = true, bool usesMarkup = true, bool convertToEllipses = false)
	: base(name)
	{
		Text = text;
		mShrinkToFit = shrinkToFitContainer;
		JustifyX = Sides.Center;
		JustifyY = Sides.Center;
	}

	public string Text { get; set; }

	public bool Wrap { get; set; }

	public Sides JustifyX { get; private set; }

	public Sides JustifyY { get; private set; }

	/// <summary>Where the text sits in the box, across and up/down.</summary>
	public void Justify(Sides justifyX, Sides justifyY)
	{
		JustifyX = justifyX;
		JustifyY = justifyY;
	}

	/// <summary>Whether the text shrinks to fit the box instead of spilling out of it.</summary>
	public void ShrinkToFitContainer(bool shrink = true)
	{
		mShrinkToFit = shrink;
	}
}
