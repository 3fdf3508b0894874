// Stand-in for the Unity engine's Input: keys and the mouse (one touch). The example and the tests
// queue what the player does; each frame takes all queued keys and one queued mouse state.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None,
		Backspace,
		Tab,
		Return,
		Escape,
		Space,
		UpArrow,
		DownArrow,
		RightArrow,
		LeftArrow,
		BackQuote
	}

	public static class Input
	{
		static List<KeyCode> sQueuedKeys = new List<KeyCode>();
		static Queue<KeyValuePair<Vector2, bool>> sQueuedMouse = new Queue<KeyValuePair<Vector2, bool>>();
		static HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>();
		static bool sMouseHeld;
		static bool sMouseWasHeld;

		/// <summary>In screen pixels, (0,0) at the bottom left, y up.</summary>
		public static Vector2 mousePosition { get; private set; }

		public static bool GetKeyDown(KeyCode key)
		{
			return sKeysDown.Contains(key);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && sMouseHeld && !sMouseWasHeld;
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && sMouseHeld;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && !sMouseHeld && sMouseWasHeld;
		}

		/// <summary>The key goes down in the next frame.</summary>
		public static void QueueKey(KeyCode key)
		{
			sQueuedKeys.Add(key);
		}

		/// <summary>The mouse is at position, held or not, in a coming frame (one state a frame).</summary>
		public static void QueueMouse(Vector2 position, bool held)
		{
			sQueuedMouse.Enqueue(new KeyValuePair<Vector2, bool>(position, held));
		}

		internal static void BeginFrame()
		{
			sKeysDown = new HashSet<KeyCode>(sQueuedKeys);
			sQueuedKeys.Clear();
			sMouseWasHeld = sMouseHeld;
			if (sQueuedMouse.Count > 0)
			{
				KeyValuePair<Vector2, bool> state = sQueuedMouse.Dequeue();
				mousePosition = state.Key;
				sMouseHeld = state.Value;
			}
		}

		internal static void Reset()
		{
			sQueuedKeys.Clear();
			sQueuedMouse.Clear();
			sKeysDown.Clear();
			sMouseHeld = false;
			sMouseWasHeld = false;
		}
	}
}
