using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where a node sits inside its dock target. The CamelCase and upper-case names of one place are
/// one value.
/// </summary>
public enum InnerDock
{
	Center,
	Top,
	Bottom,
	Left,
	Right,
	TopLeft,
	TopRight,
	BottomRight,
	MIDDLE_CENTER = Center,
	TOP_CENTER = Top,
	BOTTOM_CENTER = Bottom,
	RIGHT_CENTER = Right
}

/// <summary>
/// Where a node sits outside its dock target, touching its edge.
/// </summary>
public enum OuterDock
{
	Bottom,
	TopCenter,
	BottomCenter = Bottom,
	BOTTOM_CENTER = Bottom
}

/// <summary>
/// A node of the scene tree. Coordinates are points, y up; x and y are the node's centre in its
/// parent's frame. A docked node's position and size come from its dock target and are worked out
/// again whenever the target changes; x and y set by code are an offset on top of that.
/// </summary>
public class FNode
{
	public enum Sides
	{
		Left,
		Top,
		Bottom,
		Center,
		LEFT = Left,
		CENTER = Center
	}

	static List<FNode> sNodesWithActions = new List<FNode>();

	FNode mParent;
	List<FNode> mChildren = new List<FNode>();
	bool mOnStage;
	bool mStageHandlerPending;
	bool mVisible = true;
	Color mColor = Color.white;
	Vector2 mSize;
	float mBaseX;
	float mBaseY;
	float mUserX;
	float mUserY;
	float mScaleX = 1f;
	float mScaleY = 1f;

	FNode mDockTarget;
	Vector2 mDockAnchor;
	bool mDockOutside;
	bool mDockFill;
	Vector2 mDockSize;
	Vector2 mDockOffset;
	List<FNode> mDependents = new List<FNode>();

	List<FEntityAction> mActions = new List<FEntityAction>();

	public FNode()
	{
	}

	public FNode(string name)
	{
		Name = name;
	}

	// ========================================================================
	//  Tree and stage
	// ========================================================================
	public string Name { get; set; }

	/// <summary>Children in draw order: later ones are drawn on top.</summary>
	public IReadOnlyList<FNode> Children
	{
		get { return mChildren; }
	}

	public bool HasParent
	{
		get { return mParent != null; }
	}

	public bool OnStage
	{
		get { return mOnStage; }
	}

	/// <summary>Adds the node last (on top) under parent; nothing changes if it is already there.</summary>
	public void SetParent(FNode parent)
	{
		if (mParent == parent)
		{
			return;
		}
		Unparent();
		mParent = parent;
		parent.mChildren.Add(this);
		ApplyDock();
		if (parent.mOnStage)
		{
			SetOnStage(true);
		}
	}

	public void Unparent()
	{
		if (mParent == null)
		{
			return;
		}
		mParent.mChildren.Remove(this);
		mParent = null;
		if (mOnStage)
		{
			SetOnStage(false);
		}
	}

	public void MoveToTop()
	{
		mParent.mChildren.Remove(this);
		mParent.mChildren.Add(this);
	}

	internal void MoveToBottom()
	{
		mParent.mChildren.Remove(this);
		mParent.mChildren.Insert(0, this);
	}

	/// <summary>Runs for every node of a subtree that joins the stage.</summary>
	public virtual void HandleAddedToStage()
	{
	}

	/// <summary>Runs for every node of a subtree that leaves the stage.</summary>
	public virtual void HandleRemovedFromStage()
	{
	}

	protected virtual void HandleUpdate()
	{
	}

	/// <summary>Takes the node off its parent and stops everything it and its subtree run.</summary>
	public static void Cleanup(FNode node)
	{
		node.Unparent();
		node.Release();
	}

	void Release()
	{
		RemoveAllActions();
		Go.killAllAbstractTweensWithTarget(this);
		Undock();
		foreach (FNode child in mChildren)
		{
			child.Release();
		}
	}

	internal static FNode CreateStage(Vector2 size)
	{
		FNode stage = new FNode("Stage");
		stage.mOnStage = true;
		stage.mSize = size;
		return stage;
	}

	void SetOnStage(bool onStage)
	{
		// Every node is flagged first, so handlers see the whole subtree on (or off) stage. A node
		// that a handler moves on or off stage again gets its own handler there and not twice.
		List<FNode> subtree = new List<FNode>();
		CollectSubtree(subtree);
		foreach (FNode node in subtree)
		{
			node.mOnStage = onStage;
			node.mStageHandlerPending = true;
		}
		foreach (FNode node in subtree)
		{
			if (!node.mStageHandlerPending)
			{
				continue;
			}
			node.mStageHandlerPending = false;
			if (onStage)
			{
				node.HandleAddedToStage();
			}
			else
			{
				node.HandleRemovedFromStage();
			}
		}
	}

	/// <summary>The node and its descendants, in draw order.</summary>
	internal void CollectSubtree(List<FNode> nodes)
	{
		nodes.Add(this);
		foreach (FNode child in mChildren)
		{
			child.CollectSubtree(nodes);
		}
	}

	// ========================================================================
	//  Look
	// ========================================================================
	public bool Visible
	{
		get { return mVisible; }
		set { mVisible = value; }
	}

	public void SetVisibleRecursive(bool visible)
	{
		mVisible = visible;
		foreach (FNode child in mChildren)
		{
			child.SetVisibleRecursive(visible);
		}
	}

	public virtual Color Color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	/// <summary>True while the node is on stage, visible up the tree and not clipped away.</summary>
	public bool IsDrawn
	{
		get { return IsShown(true); }
	}

	/// <summary>
	/// On stage, not clipped away, and visible itself (and up the tree too, with upTheTree). A
	/// collider takes touches while its own flag is set: hiding only a parent does not block it.
	/// </summary>
	internal bool IsShown(bool upTheTree)
	{
		if (!mOnStage)
		{
			return false;
		}
		Rect rect = StageRect;
		for (FNode node = this; node != null; node = node.mParent)
		{
			if (!node.mVisible && (upTheTree || node == this))
			{
				return false;
			}
			if (node != this && node.ClipsContents && !Overlaps(node.StageRect, rect))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>True for a node that clips what lies under it to its own rect.</summary>
	internal virtual bool ClipsContents
	{
		get { return false; }
	}

	internal static bool Contains(Rect rect, Vector2 point)
	{
		return point.x >= rect.x && point.x <= rect.x + rect.width && point.y >= rect.y && point.y <= rect.y + rect.height;
	}

	static bool Overlaps(Rect a, Rect b)
	{
		return a.x < b.x + b.width && b.x < a.x + a.width && a.y < b.y + b.height && b.y < a.y + a.height;
	}

	// ========================================================================
	//  Position, scale and size
	// ========================================================================
	public float x
	{
		get { return mBaseX + mUserX; }
		set
		{
			mUserX = value - mBaseX;
			RefreshDependents();
		}
	}

	public float y
	{
		get { return mBaseY + mUserY; }
		set
		{
			mUserY = value - mBaseY;
			RefreshDependents();
		}
	}

	public float ScaleX
	{
		get { return mScaleX; }
		set
		{
			mScaleX = value;
			RefreshDependents();
		}
	}

	public float ScaleY
	{
		get { return mScaleY; }
		set
		{
			mScaleY = value;
			RefreshDependents();
		}
	}

	public float Width
	{
		get { return mSize.x; }
	}

	public float Height
	{
		get { return mSize.y; }
	}

	/// <summary>The node's own box, centred on its position, unscaled.</summary>
	public Rect Extents
	{
		get { return new Rect(-mSize.x / 2f, -mSize.y / 2f, mSize.x, mSize.y); }
	}

	/// <summary>The node's box on the stage in points, scales applied; x and y are its bottom left.</summary>
	public Rect StageRect
	{
		get
		{
			Vector2 a = LocalToStage(new Vector2(-mSize.x / 2f, -mSize.y / 2f));
			Vector2 b = LocalToStage(new Vector2(mSize.x / 2f, mSize.y / 2f));
			return new Rect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Abs(b.x - a.x), Math.Abs(b.y - a.y));
		}
	}

	/// <summary>Runs when the node's size changes.</summary>
	public virtual void SelfResizeExtents()
	{
	}

	/// <summary>Drops the offset that code or tweens put on top of the docked position.</summary>
	public void ClearUserPosition()
	{
		mUserX = 0f;
		mUserY = 0f;
		RefreshDependents();
	}

	internal void SetSize(Vector2 size)
	{
		Place(new Vector2(mBaseX, mBaseY), size);
	}

	/// <summary>Places the node for a container that lays it out (a stack or list), without a dock.</summary>
	internal void PlaceUndocked(Vector2 position, Vector2 size)
	{
		Undock();
		Place(position, size);
	}

	void Place(Vector2 position, Vector2 size)
	{
		bool moved = position.x != mBaseX || position.y != mBaseY;
		mBaseX = position.x;
		mBaseY = position.y;
		if (size.x != mSize.x || size.y != mSize.y)
		{
			mSize = size;
			SelfResizeExtents();
			RefreshDependents();
		}
		else if (moved)
		{
			RefreshDependents();
		}
	}

	Vector2 LocalToStage(Vector2 point)
	{
		Vector2 inParent = new Vector2(x + point.x * mScaleX, y + point.y * mScaleY);
		return mParent == null ? inParent : mParent.LocalToStage(inParent);
	}

	Vector2 StageToLocal(Vector2 point)
	{
		Vector2 inParent = mParent == null ? point : mParent.StageToLocal(point);
		return new Vector2((inParent.x - x) / mScaleX, (inParent.y - y) / mScaleY);
	}

	// ========================================================================
	//  Docking
	// ========================================================================
	public void DockInside(FNode target, InnerDock dock, Vector2 size, float offsetX = 0f, float offsetY = 0f)
	{
		Dock(target, InnerAnchor(dock), false, false, size, new Vector2(offsetX, offsetY));
	}

	public void DockInside(FNode target, InnerDock dock, float width, float height, float offsetX = 0f, float offsetY = 0f)
	{
		DockInside(target, dock, new Vector2(width, height), offsetX, offsetY);
	}

	public void DockOutside(FNode target, OuterDock dock, Vector2 size, float offsetX = 0f, float offsetY = 0f)
	{
		Dock(target, new Vector2(0f, dock == OuterDock.TopCenter ? 1f : -1f), true, false, size, new Vector2(offsetX, offsetY));
	}

	public void DockOutside(FNode target, OuterDock dock, float width, float height, float offsetX = 0f, float offsetY = 0f)
	{
		DockOutside(target, dock, new Vector2(width, height), offsetX, offsetY);
	}

	/// <summary>Keeps the node on the target and the target's size, also when the target changes later.</summary>
	public void ExpandToFill(FNode target)
	{
		Dock(target, Vector2.zero, false, true, Vector2.zero, Vector2.zero);
	}

	/// <summary>Applies the docks of this node and its whole subtree again.</summary>
	public void MarkDirtyRecursive()
	{
		ApplyDock();
		foreach (FNode child in mChildren.ToArray())
		{
			child.MarkDirtyRecursive();
		}
	}

	static Vector2 InnerAnchor(InnerDock dock)
	{
		switch (dock)
		{
			case InnerDock.Top:
				return new Vector2(0f, 1f);
			case InnerDock.Bottom:
				return new Vector2(0f, -1f);
			case InnerDock.Left:
				return new Vector2(-1f, 0f);
			case InnerDock.Right:
				return new Vector2(1f, 0f);
			case InnerDock.TopLeft:
				return new Vector2(-1f, 1f);
			case InnerDock.TopRight:
				return new Vector2(1f, 1f);
			case InnerDock.BottomRight:
				return new Vector2(1f, -1f);
			default:
				return Vector2.zero;
		}
	}

	void Dock(FNode target, Vector2 anchor, bool outside, bool fill, Vector2 size, Vector2 offset)
	{
		Undock();
		mDockTarget = target;
		mDockAnchor = anchor;
		mDockOutside = outside;
		mDockFill = fill;
		mDockSize = size;
		mDockOffset = offset;
		target.mDependents.Add(this);
		ApplyDock();
	}

	void Undock()
	{
		if (mDockTarget != null)
		{
			mDockTarget.mDependents.Remove(this);
			mDockTarget = null;
		}
	}

	void ApplyDock()
	{
		if (mDockTarget == null)
		{
			return;
		}
		// The anchor picks the side: inside, the node's edge meets the target's edge from within;
		// outside, from beyond it.
		Vector2 targetSize = mDockTarget.mSize;
		Vector2 size = mDockFill ? targetSize : mDockSize;
		float side = mDockOutside ? 1f : -1f;
		Vector2 inTarget = new Vector2(mDockAnchor.x * (targetSize.x + side * size.x) / 2f + mDockOffset.x, mDockAnchor.y * (targetSize.y + side * size.y) / 2f + mDockOffset.y);
		Place(TargetToParentFrame(inTarget), size);
	}

	Vector2 TargetToParentFrame(Vector2 point)
	{
		FNode target = mDockTarget;
		if (target == mParent)
		{
			return point;
		}
		Vector2 inTargetParent = new Vector2(target.x + point.x * target.mScaleX, target.y + point.y * target.mScaleY);
		if (target.mParent == mParent)
		{
			return inTargetParent;
		}
		Vector2 onStage = target.mParent == null ? inTargetParent : target.mParent.LocalToStage(inTargetParent);
		return mParent == null ? onStage : mParent.StageToLocal(onStage);
	}

	void RefreshDependents()
	{
		foreach (FNode node in mDependents.ToArray())
		{
			node.ApplyDock();
		}
	}

	// ========================================================================
	//  Actions
	// ========================================================================
	/// <summary>Runs the action from the next frame on, beside any others the node runs.</summary>
	public void AddAction(FEntityAction action)
	{
		mActions.Add(action);
		if (!sNodesWithActions.Contains(this))
		{
			sNodesWithActions.Add(this);
		}
	}

	public void RemoveAllActions()
	{
		mActions.Clear();
		sNodesWithActions.Remove(this);
	}

	internal static void AdvanceActions(float deltaTime)
	{
		foreach (FNode node in sNodesWithActions.ToArray())
		{
			// An action may remove the node's actions (its own included) while they run.
			foreach (FEntityAction action in node.mActions.ToArray())
			{
				float time = deltaTime;
				if (node.mActions.Contains(action) && action.Advance(node, ref time))
				{
					node.mActions.Remove(action);
				}
			}
			if (node.mActions.Count == 0)
			{
				sNodesWithActions.Remove(node);
			}
		}
	}
}
