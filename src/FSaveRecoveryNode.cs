/*
 * A button that represents one save file. It shows the number passed in as a large red title, with
 * two smaller wrapped lines below it giving completion percentages for the normal and classic save
 * types. SetSaveInfo stores the stats that the recovery page later reads through PlayerStats and
 * fills in both lines.
 */
using System;
using Random=UnityEngine.Random;

public class FSaveRecoveryNode : FUIButton
{
	protected FLabel mNormalSave;
	protected FLabel mClassicSave;

	protected FPlayerStats mPlayerStats;

	public FSaveRecoveryNode(string name, string titleText)
	: base(name)
	{
		SetText(titleText, "DefaultStyle", 48f);
		mLabel.Color = FUI.Colors.LegendRed;
		
		mNormalSave = new FLabel(Name + ".OtherInfo", "DefaultStyle", string.Empty, 24f);
		mNormalSave.Justify(Sides.LEFT, Sides.CENTER);
		mNormalSave.SetParent(this);
		mNormalSave.Wrap = true;

		mClassicSave = new FLabel(Name + ".OtherInfo", "DefaultStyle", string.Empty, 24f);
		mClassicSave.Justify(Sides.LEFT, Sides.CENTER);
		mClassicSave.SetParent(this);
		mClassicSave.Wrap = true;
	}

	public FPlayerStats PlayerStats
	{
		get
		{
			return mPlayerStats;
		}
	}

	public override void SelfResizeExtents()
	{
		base.SelfResizeExtents();

		float basePadding = 16f;
		float padding = basePadding*2;
		// The inner width is the extents minus 32 (16 on each side). The title sits 16 units below
		// the top, and each info line hangs directly under the one above it.
		float width = Extents.width - padding;

		mLabel.DockInside(this, InnerDock.TOP_CENTER, width, 48f, 0, -basePadding);
		mNormalSave.DockOutside(mLabel, OuterDock.BOTTOM_CENTER, width, 24f);
		mClassicSave.DockOutside(mNormalSave, OuterDock.BOTTOM_CENTER, width, 24f);
	}

	public void SetSaveInfo(FPlayerStats stats)
	{
		mPlayerStats = stats;

		// If the stats have no slot of a given type, that line keeps its earlier text, which is
		// empty after construction.
		if (stats.SwitchToFirstSaveSlotOfType((int)FPlayerStats.SaveTypes.NORMAL))
		{
			float percent = stats.GetPercentComplete();
			// A completion of zero or less leaves the line blank. Otherwise it is formatted to one
			// decimal place, so 42.37 becomes "…: 42.4%".
			if (percent > 0f)
			{
				mNormalSave.Text = string.Format("{0}: {1:0.0}%", FLoc.GetString("NormalButton"), percent);
			}
			else
			{
				mNormalSave.Text = string.Empty;
			}
		}
		if (stats.SwitchToFirstSaveSlotOfType((int)FPlayerStats.SaveTypes.CLASSIC))
		{
			float percent = stats.GetPercentComplete();
			if (percent > 0f)
			{
				mClassicSave.Text = string.Format("{0}: {1:0.0}%", FLoc.GetString("ClassicButton"), percent);
			}
			else
			{
				mClassicSave.Text = string.Empty;
			}
		}
	}
}
