using System;
using UnityEngine;

/// <summary>
/// A button: a background sprite, a label and a collider, all filling the button. A release on
/// it calls the release handlers with the button and the touch.
/// </summary>
public class FUIButton : FNode
{
	const string cDefaultBackground = "Button002.png";

	protected FLabel mLabel;
	FSprite mBackground;
	FUICollider mCollider;
	float mMargin;
	Action<FUIButton, FTouch> mRelease;

	public FUIButton(string name)
	: base(name)
	{
		mBackground = new FSprite(Name + ".Background", cDefaultBackground);
		mBackground.SetParent(this);
		mBackground.ExpandToFill(this);

		mLabel = new FLabel(Name + ".Label", "DefaultStyle", string.Empty, 32f);
		mLabel.SetParent(this);
		LayoutLabel();

		mCollider = new FUICollider(Name + ".Collider");
		mCollider.SetParent(this);
		mCollider.ExpandToFill(this);
		mCollider.AddSignalRelease(HandleRelease);
	}

	/// <summary>The background's tint.</summary>
	public override Color Color
	{
		get { return mBackground.Color; }
		set { mBackground.Color = value; }
	}

	public void SetText(string text)
	{
		mLabel.Text = text;
	}

	/// <summary>Sets the text and keeps the label margin points in from each edge.</summary>
	public void SetText(string text, string fontStyleName, float pointSize, float margin = 0f)
	{
		mLabel.Text = text;
		mMargin = margin;
		LayoutLabel();
	}

	public void SetBackground(string element)
	{
		mBackground.SetSprite(element);
	}

	/// <summary>The label's colour.</summary>
	public void SetForegroundColor(Color color)
	{
		mLabel.Color = color;
	}

	public void AddHandleRelease(Action<FUIButton, FTouch> handler)
	{
		mRelease += handler;
	}

	public override void SelfResizeExtents()
	{
		base.SelfResizeExtents();
		LayoutLabel();
	}

	void LayoutLabel()
	{
		mLabel.DockInside(this, InnerDock.Center, Math.Max(0f, Width - mMargin * 2f), Math.Max(0f, Height - mMargin * 2f));
	}

	void HandleRelease(FUICollider collider, FTouch touch)
	{
		if (mRelease != null)
		{
			mRelease(this, touch);
		}
	}
}
