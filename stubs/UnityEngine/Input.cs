// Part of the stand-in for the Unity engine: Input, driven by the host's touches (Engine.Tap, Hold, Drag).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The host's touches, one finger, a step each frame: a tap is Began then Ended at one screen
	/// point (where the main camera sees the target), so it never counts as a drag; a hold rests
	/// there (Stationary) before it lifts; a drag moves to a floor point, then lifts there. While
	/// the finger is down, Physics.Raycast hits the touched object. The mouse reports the button
	/// down and up of a tap.
	/// </summary>
	public static class Input
	{
		private struct Step
		{
			public TouchPhase Phase;
			/// <summary>The world point under the finger; null: on the touched object.</summary>
			public Vector3? Point;
		}

		private static readonly Queue<Step> steps = new Queue<Step>();

		private static GameObject pendingTarget;

		private static Step? current;

		private static Vector2 touchPoint;

		/// <summary>The touched object while the touch lasts, else null.</summary>
		internal static GameObject TappedObject { get; private set; }

		/// <summary>True while a touch has steps left.</summary>
		internal static bool Touching
		{
			get { return current != null || steps.Count > 0; }
		}

		internal static void BeginTap(GameObject target)
		{
			Begin(target);
			steps.Enqueue(new Step { Phase = TouchPhase.Ended });
		}

		internal static void BeginHold(GameObject target, int frames)
		{
			Begin(target);
			for (int i = 0; i < frames; i++)
			{
				steps.Enqueue(new Step { Phase = TouchPhase.Stationary });
			}
			steps.Enqueue(new Step { Phase = TouchPhase.Ended });
		}

		internal static void BeginDrag(GameObject target, Vector3 to)
		{
			Begin(target);
			steps.Enqueue(new Step { Phase = TouchPhase.Moved, Point = to });
			steps.Enqueue(new Step { Phase = TouchPhase.Ended, Point = to });
		}

		private static void Begin(GameObject target)
		{
			steps.Clear();
			pendingTarget = target;
			steps.Enqueue(new Step { Phase = TouchPhase.Began });
		}

		internal static void NextFrame()
		{
			if (steps.Count == 0)
			{
				current = null;
				TappedObject = null;
				return;
			}
			current = steps.Dequeue();
			if (current.Value.Phase == TouchPhase.Began)
			{
				TappedObject = pendingTarget;
			}
			touchPoint = Camera.ScreenPointOf(current.Value.Point ?? TappedObject.transform.position);
		}

		public static int touchCount
		{
			get { return current != null ? 1 : 0; }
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
				position = touchPoint,
				phase = current.Value.Phase,
				tapCount = 1
			};
		}

		public static Vector3 mousePosition
		{
			get { return touchPoint; }
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && current != null && current.Value.Phase == TouchPhase.Began;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && current != null && current.Value.Phase == TouchPhase.Ended;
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
