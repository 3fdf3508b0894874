using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays its stacked children out in order inside its extents: top-down (the default), left to
/// right, right to left, or as a row centred as a whole. Each child gets the size it was stacked
/// with; its offset moves it alone.
/// </summary>
public class FNodeStack : FNode
{
	public enum Modes
	{
		AlignCenter,
		LeftToRight,
		RightToLeft,
		TopDownDescending
	}

	class Entry
	{
		public FNode Node;
		public Vector2 Size;
		public Vector2 Offset;
	}

	Modes mMode;
	float mSpacing;
	List<Entry> mEntries = new List<Entry>();

	public FNodeStack(string name, Modes mode = Modes.TopDownDescending, float spacing = 0f)
	: base(name)
	{
		mMode = mode;
		mSpacing = spacing;
	}

	public void StackChild(FNode node, Vector2 size)
	{
		StackChild(node, size, Vector2.zero);
	}

	public void StackChild(FNode node, Vector2 size, Vector2 offset)
	{
		mEntries.Add(new Entry { Node = node, Size = size, Offset = offset });
		node.SetParent(this);
		LayoutStack();
	}

	/// <summary>Takes every stacked child off the stack; with cleanup they are cleaned up too.</summary>
	public void ClearStack(bool cleanup = false)
	{
		foreach (Entry entry in mEntries)
		{
			if (cleanup)
			{
				Cleanup(entry.Node);
			}
			else
			{
				entry.Node.Unparent();
			}
		}
		mEntries.Clear();
	}

	public override void SelfResizeExtents()
	{
		base.SelfResizeExtents();
		LayoutStack();
	}

	void LayoutStack()
	{
		bool across = mMode != Modes.TopDownDescending;
		float total = mSpacing * (mEntries.Count - 1);
		foreach (Entry entry in mEntries)
		{
			total += across ? entry.Size.x : entry.Size.y;
		}

		float cursor;
		float direction = 1f;
		switch (mMode)
		{
			case Modes.LeftToRight:
				cursor = -Width / 2f;
				break;
			case Modes.RightToLeft:
				cursor = Width / 2f;
				direction = -1f;
				break;
			case Modes.AlignCenter:
				cursor = -total / 2f;
				break;
			default:
				cursor = Height / 2f;
				direction = -1f;
				break;
		}

		foreach (Entry entry in mEntries)
		{
			float length = across ? entry.Size.x : entry.Size.y;
			float centre = cursor + direction * length / 2f;
			cursor += direction * (length + mSpacing);
			Vector2 position = across ? new Vector2(centre, 0f) : new Vector2(0f, centre);
			entry.Node.PlaceUndocked(position + entry.Offset, entry.Size);
		}
	}
}
