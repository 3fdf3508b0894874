/*
 * Draws text with a drop shadow by keeping two FLabel children built from the same font, text,
 * size and options, one acting as the shadow. The text, color, wrap, justification and shrink
 * setters write to both labels so they stay matched. Whenever the node's extents are recomputed,
 * Layout docks both labels into the full extents, with the shadow shifted by 2 and -2.
 */
using UnityEngine;

public class FLabelDropshadow : FNode
{
	protected FLabel mLabel;
	protected FLabel mDropShadow;

	public FLabelDropshadow(string name, string fontStyleName, string text, float pointSize, bool shrinkToFitContainer = true, bool usesMarkup = true, bool convertToEllipses = false)
	: base(name)
	{
		// The shadow is created and parented before the main label. It starts blue until
		// SetTextColor gives it another color.
		mDropShadow = new FLabel(Name + ".DropShadow", fontStyleName, text, pointSize, shrinkToFitContainer, usesMarkup, convertToEllipses);
		mDropShadow.Color = Color.blue;
		mDropShadow.SetParent(this);

		mLabel = new FLabel(Name + ".Label", fontStyleName, text, pointSize, shrinkToFitContainer, usesMarkup, convertToEllipses);
		mLabel.SetParent(this);
	}

	public string Text
	{
		// Only the main label is read, because the setter keeps both texts identical.
		get { return mLabel.Text; }
		set{ mLabel.Text = value; mDropShadow.Text = value;}
	}

	public void SetTextColor(Color color, Color dropShadowColor)
	{
		mLabel.Color = color;
		mDropShadow.Color = dropShadowColor;
	}


	public void Wrap(bool wrap)
	{
		mLabel.Wrap = wrap;
		mDropShadow.Wrap = wrap;
	}
	public void Justify(Sides jx, Sides jy = Sides.CENTER)
	{
		mDropShadow.Justify(jx, jy);
		mLabel.Justify(jx, jy);
	}

	public override void SelfResizeExtents()
	{
		base.SelfResizeExtents();
		Layout();
	}
	protected void Layout()
	{
		// Both labels get the same size and dock point, so the only difference between them is
		// this 2, -2 offset.
		mDropShadow.DockInside(this, InnerDock.MIDDLE_CENTER, Extents.size, 2f, -2);
		mLabel.DockInside(this, InnerDock.MIDDLE_CENTER, Extents.size, 0, 0);
	}
	public void ShrinkToFitContainer(bool shrink = true)
	{
		mDropShadow.ShrinkToFitContainer(shrink);
		mLabel.ShrinkToFitContainer(shrink);
	}

}
