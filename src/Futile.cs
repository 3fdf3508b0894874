using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An element of the atlas (a named image).
/// </summary>
public class FAtlasElement
{
	internal FAtlasElement(string name)
	{
		Name = name;
	}

	public string Name { get; private set; }
}

/// <summary>
/// The framework's engine behaviour. Awake makes the stage; each frame Update turns the engine's
/// mouse into a touch and dispatches it, runs the update signals, then advances nodes' actions.
/// </summary>
public class Futile : MonoBehaviour
{
	/// <summary>A vertical drag further than this, in points, scrolls a list.</summary>
	const float cDragThreshold = 8f;

	List<Action> mUpdateSignals = new List<Action>();
	FUICollider mPressed;
	bool mDragging;
	Vector2 mTouchStart;
	Vector2 mTouchLast;

	public static Futile Instance { get; private set; }

	/// <summary>The root node: on stage, at the screen centre, screen-sized.</summary>
	public FNode Stage { get; private set; }

	void Awake()
	{
		Instance = this;
		Stage = FNode.CreateStage(Screen.Size);
	}

	void Update()
	{
		UpdateTouch();
		foreach (Action signal in mUpdateSignals.ToArray())
		{
			if (mUpdateSignals.Contains(signal))
			{
				signal();
			}
		}
		FNode.AdvanceActions(Time.deltaTime);
	}

	public void AddSignalUpdate(Action handler)
	{
		mUpdateSignals.Add(handler);
	}

	public void RemoveSignalUpdate(Action handler)
	{
		mUpdateSignals.Remove(handler);
	}

	// ========================================================================
	//  Touches
	// ========================================================================
	void UpdateTouch()
	{
		FTouch touch = new FTouch(Input.mousePosition - Screen.Size * 0.5f);
		if (Input.GetMouseButtonDown(0))
		{
			mDragging = false;
			mTouchStart = touch.Position;
			mTouchLast = touch.Position;
			mPressed = FUICollider.FindTopmost(Stage, touch.Position);
			if (mPressed != null)
			{
				mPressed.Press(touch);
			}
		}
		else if (Input.GetMouseButton(0))
		{
			HandleTouchMoved(touch);
		}
		else if (Input.GetMouseButtonUp(0))
		{
			if (mPressed != null && !mDragging)
			{
				mPressed.Release(touch);
			}
			mPressed = null;
		}
	}

	void HandleTouchMoved(FTouch touch)
	{
		FUIScrollList list = mPressed != null ? mPressed.ScrollList : null;
		if (list == null)
		{
			return;
		}
		if (!mDragging)
		{
			if (Math.Abs(touch.Position.y - mTouchStart.y) <= cDragThreshold)
			{
				return;
			}
			// The touch becomes a drag: the press is let go without a release.
			mDragging = true;
			mPressed.Cancel();
		}
		list.ScrollBy(touch.Position.y - mTouchLast.y);
		mTouchLast = touch.Position;
	}

	// ========================================================================
	//  Screen and atlas
	// ========================================================================
	/// <summary>The engine's screen, in points (one point a pixel).</summary>
	public static class Screen
	{
		public static float Width
		{
			get { return UnityEngine.Screen.width; }
		}

		public static float Height
		{
			get { return UnityEngine.Screen.height; }
		}

		public static Vector2 Size
		{
			get { return new Vector2(Width, Height); }
		}

		public static bool IsWidescreen
		{
			get { return Width > Height; }
		}
	}

	/// <summary>The element names of the atlas, read once from Resources "Atlas", one a line.</summary>
	public static class AtlasManager
	{
		static Dictionary<string, FAtlasElement> sElements;

		/// <summary>The element, or null for a name not in the atlas.</summary>
		public static FAtlasElement GetElementWithName(string name)
		{
			if (sElements == null)
			{
				sElements = new Dictionary<string, FAtlasElement>();
				foreach (string line in Resources.Load<TextAsset>("Atlas").text.Split('\n'))
				{
					string element = line.Trim();
					if (element.Length > 0)
					{
						sElements[element] = new FAtlasElement(element);
					}
				}
			}
			FAtlasElement found;
			sElements.TryGetValue(name, out found);
			return found;
		}
	}
}
