/*
 * Builds a dialog of a title, details and a centred row of answer buttons. AddAnswer only records
 * buttons; they go into the stack each time the page lays out, so answers added after the dialog
 * comes on stage show only at the next layout. Every route, a button release or the Return or
 * Escape key, goes through Answer, which closes the page before running the action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A message with answer buttons. Each answer closes the dialog, then runs its action if any.
/// </summary>
public class FPageDialog : FPageLegend
{
	protected FLabel mDetails;
	protected FNodeStack mAnswerStack;
	protected List<FUIButton> mAnswers = new List<FUIButton>();
	protected Action mOnReturn;
	protected Action mOnEscape;

	public FPageDialog(string name, string title, string details) : base(name)
	{
		mTitle.Text = title;

		mDetails = new FLabel(Name + ".Details", "DefaultStyle", details, 32f);
		mDetails.Wrap = true;
		mDetails.SetParent(mBackground);

		mAnswerStack = new FNodeStack(Name + ".Answers", FNodeStack.Modes.AlignCenter, 32f);
		mAnswerStack.SetParent(mBackground);
	}

	public void AddAnswer(string text, Action action)
	{
		FUIButton button = new FUIButton(Name + ".Answer" + mAnswers.Count);
		button.SetBackground("Button004.png");
		button.SetText(text, "DefaultStyle", 32f);
		button.AddHandleRelease((b, touch) => Answer(action));
		mAnswers.Add(button);
	}

	public void SetKeyAnswers(Action onReturn, Action onEscape)
	{
		mOnReturn = onReturn;
		mOnEscape = onEscape;
	}

	public override void LayoutPage()
	{
		base.LayoutPage();

		mDetails.DockOutside(mTitle, OuterDock.Bottom, mContentSize.x, mContentSize.y - 96f, 0f, -mBorderMargin);
		mAnswerStack.DockInside(mBackground, InnerDock.Bottom, mContentSize.x, 64f, 0f, mBorderMargin);
		// Clearing first keeps repeated layouts from stacking the same buttons twice; without
		// cleanup the buttons are only unparented and can be stacked again.
		mAnswerStack.ClearStack();
		foreach (FUIButton button in mAnswers)
		{
			mAnswerStack.StackChild(button, new Vector2(192f, 64f));
		}
	}

	public override bool HandleInput(float deltaTime)
	{
		if (Input.GetKeyDown(KeyCode.Return))
		{
			// Return with no action set still closes the dialog, since Answer skips only a null
			// action.
			Answer(mOnReturn);
			return true;
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Answer(mOnEscape);
			return true;
		}
		return false;
	}

	protected void Answer(Action action)
	{
		ClosePage();
		if (action != null)
		{
			action();
		}
	}
}
