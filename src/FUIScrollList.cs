using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An entry of a scroll list. Subclasses hand the list's collider on to their own colliders so
/// touches outside the list are ignored.
/// </summary>
public class FUIScrollListItem : FNode
{
	public FUIScrollListItem()
	{
	}

	public virtual void SetParentContainerCollider(FUICollider parentCollider)
	{
	}

	public virtual void Select(bool v, bool force = false)
	{
	}
}

/// <summary>
/// A list entry that is a button: a background (its pressed element while held) under a collider,
/// both filling the item. A release calls back with the item's index.
/// </summary>
public class FUIScrollListItemButton : FUIScrollListItem
{
	FUICollider mCollider;
	FSprite mBackground;
	string mBackgroundElement;
	string mPressedElement;
	int mIndex;
	Action<int, FTouch> mOnRelease;

	public FUIScrollListItemButton(string name)
	{
		Name = name;
		mCollider = new FUICollider(Name + ".Collider");
		mCollider.SetParent(this);
		mCollider.ExpandToFill(this);
		mCollider.AddSignalPress(HandlePress);
		mCollider.AddSignalRelease(HandleRelease);
		mCollider.mCancel = ShowReleased;
	}

	public Vector2 ItemSize { get; private set; }

	/// <summary>Sizes the item to size and moves it by offset from its place in the list.</summary>
	public void Initialize(int index, Vector2 size, Vector2 offset, string background, string backgroundPressed, Action<int, FTouch> onRelease)
	{
		mIndex = index;
		mBackgroundElement = background;
		mPressedElement = backgroundPressed;
		mOnRelease = onRelease;

		// The background goes beneath whatever a subclass has added already.
		mBackground = new FSprite(Name + ".Background", background);
		mBackground.SetParent(this);
		mBackground.MoveToBottom();
		mBackground.ExpandToFill(this);

		x = offset.x;
		y = offset.y;
		ItemSize = size;
		SetSize(size);
	}

	public override void SetParentContainerCollider(FUICollider parentCollider)
	{
		mCollider.SetParentContainerCollider(parentCollider);
	}

	void HandlePress(FUICollider collider, FTouch touch)
	{
		mBackground.SetSprite(mPressedElement);
	}

	void HandleRelease(FUICollider collider, FTouch touch)
	{
		ShowReleased();
		mOnRelease(mIndex, touch);
	}

	void ShowReleased()
	{
		mBackground.SetSprite(mBackgroundElement);
	}
}

/// <summary>
/// Items on a contents node that a vertical drag scrolls, between the top of the contents and
/// its end. With ClipToExtents, items outside the list are neither drawn nor touchable.
/// </summary>
public abstract class FUIScrollList : FNode
{
	protected List<FUIScrollListItem> mItems = new List<FUIScrollListItem>();
	FUICollider mCollider;
	FNode mContents;
	float mScroll;
	float mContentHeight;

	/// <summary>debugDraw would outline the list in a debug build; nothing is rendered here.</summary>
	protected FUIScrollList(string name, Vector2 size, bool debugDraw)
	: base(name)
	{
		mCollider = new FUICollider(Name + ".Collider");
		mCollider.mScrollList = this;
		mCollider.SetParent(this);
		mCollider.ExpandToFill(this);

		mContents = new FNode(Name + ".Contents");
		mContents.SetParent(this);

		SetSize(size);
	}

	public bool ClipToExtents { get; set; }

	internal override bool ClipsContents
	{
		get { return ClipToExtents; }
	}

	public void AddItem(FUIScrollListItem item)
	{
		mItems.Add(item);
		item.SetParent(mContents);
		item.SetParentContainerCollider(mCollider);
	}

	/// <summary>Takes every item off the list; with cleanup they are cleaned up too.</summary>
	public void RemoveItems(bool cleanup = false)
	{
		foreach (FUIScrollListItem item in mItems)
		{
			if (cleanup)
			{
				Cleanup(item);
			}
			else
			{
				item.Unparent();
			}
		}
		mItems.Clear();
	}

	public void LayoutListContents()
	{
		mContentHeight = PlaceItems();
		ScrollBy(0f);
	}

	public void ScrollToTop()
	{
		mScroll = 0f;
		mContents.y = 0f;
	}

	public override void SelfResizeExtents()
	{
		base.SelfResizeExtents();
		LayoutListContents();
	}

	/// <summary>Moves the contents up by distance (down when negative), kept within their length.</summary>
	internal void ScrollBy(float distance)
	{
		mScroll = Math.Clamp(mScroll + distance, 0f, Math.Max(0f, mContentHeight - Height));
		mContents.y = mScroll;
	}

	/// <summary>Places the items from the top of the list down; returns the contents' height.</summary>
	protected abstract float PlaceItems();
}

/// <summary>
/// One item a row, each row rowHeight tall, items keeping their own size.
/// </summary>
public class FUIScrollListVertical : FUIScrollList
{
	float mRowHeight;

	public FUIScrollListVertical(string name, Vector2 size, float rowHeight, bool debugDraw)
	: base(name, size, debugDraw)
	{
		mRowHeight = rowHeight;
	}

	protected override float PlaceItems()
	{
		for (int i = 0; i < mItems.Count; i++)
		{
			mItems[i].PlaceUndocked(new Vector2(0f, Height / 2f - mRowHeight * (i + 0.5f)), mItems[i].Extents.size);
		}
		return mItems.Count * mRowHeight;
	}
}

/// <summary>
/// Items sized itemSize, as many to a row as fit across, the rows centred, filled left to right.
/// </summary>
public class FUIScrollListGrid : FUIScrollList
{
	Vector2 mItemSize;

	public FUIScrollListGrid(string name, Vector2 size, Vector2 itemSize, bool debugDraw)
	: base(name, size, debugDraw)
	{
		mItemSize = itemSize;
	}

	public void UpdateSizes(Vector2 size, Vector2 itemSize)
	{
		mItemSize = itemSize;
		SetSize(size);
	}

	protected override float PlaceItems()
	{
		int columns = mItemSize.x > 0f ? Math.Max(1, (int)(Width / mItemSize.x)) : 1;
		for (int i = 0; i < mItems.Count; i++)
		{
			float column = i % columns;
			float row = i / columns;
			Vector2 position = new Vector2(mItemSize.x * (column + 0.5f - columns / 2f), Height / 2f - mItemSize.y * (row + 0.5f));
			mItems[i].PlaceUndocked(position, mItemSize);
		}
		return (mItems.Count + columns - 1) / columns * mItemSize.y;
	}
}
