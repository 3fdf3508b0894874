/*
 * Shows the messages passed to FConsoleCore.Error as wrapped text over a black full-screen
 * background, and toggles itself on and off the HUD page stack. The text is copied only when the
 * page lays out on coming on stage.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The developer console: the messages given to FConsoleCore.Error.
/// </summary>
public class FPageDebug : FUIPage
{
	protected FSprite mBackground;
	protected FLabel mMessages;

	public FPageDebug(string name) : base(name)
	{
		mBackground = new FSprite(Name + ".Background", "BlackSquare.png");
		mBackground.ExpandToFill(this);
		mBackground.SetParent(this);

		mMessages = new FLabel(Name + ".Messages", "DefaultStyle", string.Empty, 24f);
		mMessages.Justify(Sides.Left, Sides.Top);
		mMessages.Wrap = true;
		mMessages.SetParent(this);
	}

	public override void LayoutPage()
	{
		base.LayoutPage();

		mMessages.DockInside(this, InnerDock.TopLeft, Futile.Screen.Width - 32f, Futile.Screen.Height - 32f, 16f, -16f);
		mMessages.Text = string.Join("\n", FConsoleCore.Messages);
	}

	public void ToggleConsole()
	{
		// OnStage tells whether the page is on the HUD stack, so a second call pops what the first
		// pushed.
		if (OnStage)
		{
			FApp.HUD.PopPage(this);
		}
		else
		{
			FApp.HUD.PushPage(this);
		}
	}
}

public static class FConsoleCore
{
	public static List<string> Messages { get; } = new List<string>();

	public static void Error(string message)
	{
		Messages.Add(message);
		FLog.Error(message);
	}
}
