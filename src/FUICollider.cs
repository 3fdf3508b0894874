using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One touch, at a point on the stage (points, (0,0) at the screen centre, y up).
/// </summary>
public class FTouch
{
	internal FTouch(Vector2 position)
	{
		Position = position;
	}

	public Vector2 Position { get; private set; }
}

/// <summary>
/// A touch area the size of its box. A touch goes to the top-most collider under it that is drawn
/// and inside its container collider (a scroll list's items get the list's), and stops there.
/// </summary>
public class FUICollider : FNode
{
	Action<FUICollider, FTouch> mPress;
	Action<FUICollider, FTouch> mRelease;
	FUICollider mContainer;

	/// <summary>The scroll list this collider belongs to (set on a list's own collider).</summary>
	internal FUIScrollList mScrollList;

	/// <summary>Runs when a press ends without a release (the touch became a scroll-list drag).</summary>
	internal Action mCancel;

	/// <summary>debugDraw would outline the area in a debug build; nothing is rendered here.</summary>
	public FUICollider(string name, bool debugDraw = false)
	: base(name)
	{
	}

	public void AddSignalPress(Action<FUICollider, FTouch> handler)
	{
		mPress += handler;
	}

	public void AddSignalRelease(Action<FUICollider, FTouch> handler)
	{
		mRelease += handler;
	}

	/// <summary>Touches outside the container's box are ignored by this collider.</summary>
	public void SetParentContainerCollider(FUICollider container)
	{
		mContainer = container;
	}

	/// <summary>The scroll list a drag that starts on this collider scrolls, or null.</summary>
	internal FUIScrollList ScrollList
	{
		get { return mScrollList != null ? mScrollList : (mContainer != null ? mContainer.mScrollList : null); }
	}

	internal void Press(FTouch touch)
	{
		if (mPress != null)
		{
			mPress(this, touch);
		}
	}

	internal void Release(FTouch touch)
	{
		if (mRelease != null)
		{
			mRelease(this, touch);
		}
	}

	internal void Cancel()
	{
		if (mCancel != null)
		{
			mCancel();
		}
	}

	/// <summary>The top-most collider under the point, in draw order under root, or null.</summary>
	internal static FUICollider FindTopmost(FNode root, Vector2 point)
	{
		List<FNode> nodes = new List<FNode>();
		root.CollectSubtree(nodes);
		for (int i = nodes.Count - 1; i >= 0; i--)
		{
			FUICollider collider = nodes[i] as FUICollider;
			if (collider != null && collider.TakesTouchAt(point))
			{
				return collider;
			}
		}
		return null;
	}

	bool TakesTouchAt(Vector2 point)
	{
		return IsShown(false) && Contains(StageRect, point) && (mContainer == null || Contains(mContainer.StageRect, point));
	}
}
