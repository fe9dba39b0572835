// Part of the stand-in for the Unity engine: Input, driven by the host's taps (Engine.Tap).
namespace UnityEngine
{
	/// <summary>
	/// A tap is one touch over two frames: Began in the first, Ended in the second, both at the
	/// same screen point (where the main camera sees the target), so it never counts as a drag.
	/// The mouse reports the same: button down, then up.
	/// </summary>
	public static class Input
	{
		private static GameObject pendingTap;

		private static int tapFrame;

		private static Vector2 tapPoint;

		/// <summary>The tapped object while the touch lasts, else null.</summary>
		internal static GameObject TappedObject { get; private set; }

		internal static void BeginTap(GameObject target)
		{
			pendingTap = target;
		}

		internal static void NextFrame()
		{
			if (pendingTap != null)
			{
				TappedObject = pendingTap;
				pendingTap = null;
				tapFrame = 1;
				tapPoint = Camera.ScreenPointOf(TappedObject.transform.position);
			}
			else if (tapFrame == 1)
			{
				tapFrame = 2;
			}
			else
			{
				tapFrame = 0;
				TappedObject = null;
			}
		}

		public static int touchCount
		{
			get { return tapFrame > 0 ? 1 : 0; }
		}

		public static Touch GetTouch(int index)
		{
			if (index >= touchCount)
			{
				throw new System.ArgumentException("Index out of bounds.");
			}
			return new Touch
			{
				fingerId = 0,
				position = tapPoint,
				phase = tapFrame == 1 ? TouchPhase.Began : TouchPhase.Ended,
				tapCount = 1
			};
		}

		public static Vector3 mousePosition
		{
			get { return tapPoint; }
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && tapFrame == 1;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && tapFrame == 2;
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }

		public Vector2 position { get; set; }

		public TouchPhase phase { get; set; }

		public int tapCount { get; set; }
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		KeypadEnter = 271
	}
}
