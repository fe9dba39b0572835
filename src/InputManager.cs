/*
 * Turns raw touch input into static events: Click, Press, Move and Release for one finger, and
 * Zoom and Rotate for two. Update starts OnPress each frame. Its body runs at once up to its
 * single yield, so the events fire in the same frame. Per-gesture state (touch state, path length,
 * last distance and angle, full turns) carries across frames and is reset only when neither one
 * nor two fingers are down.
 */
using System.Collections;
using UnityEngine;

public class InputManager : MonoBehaviour
{
	public static event InputManager.ClickAction Click;

	public static event InputManager.ClickAction Move;

	public static event InputManager.ClickAction Release;

	public static event InputManager.ClickAction Press;

	public static event InputManager.ZoomAction Zoom;

	public static event InputManager.ZoomAction Rotate;

	public static Vector3 LastPosition { get; private set; }

	/// <summary>
	/// The setter also switches the NGUI UICamera, so UI input stops together with these events.
	/// </summary>
	public static bool InputAllowed
	{
		get
		{
			return InputManager.instance.inputAllowed;
		}
		set
		{
			InputManager.instance.nguiUICamera.enabled = value;
			InputManager.instance.inputAllowed = value;
		}
	}

	private void Awake()
	{
		InputManager.instance = this;
		this.inputAllowed = true;
		// The drag threshold grows with screen density and has a floor of 10 pixels. For example,
		// dpi 326 gives 32.6, and an unknown dpi of 0 gives 10.
		this.moveDistance = Mathf.Max(Screen.dpi * 0.1f, 10f);
	}

	private void Update()
	{
		if (!InputManager.InputAllowed)
		{
			return;
		}
		base.StartCoroutine(this.OnPress());
	}

	/// <summary>
	/// Atan2 in degrees plus 180 gives an angle from 0 to 360.
	/// </summary>
	private float GetAngle(Vector2 pos1, Vector2 pos2)
	{
		Vector2 offset = pos1 - pos2;
		return Mathf.Atan2(offset.y, offset.x) * 57.29578f + 180f;
	}

	private IEnumerator OnPress()
	{
		if (Input.touchCount == 1)
		{
			// Sums the finger's travel path from frame to frame; the first frame of a touch starts
			// it at 0.
			if (this.singleTouchDistance != null)
			{
				this.singleTouchDistance = this.singleTouchDistance.Value + Vector2.Distance(Input.GetTouch(0).position, InputManager.LastPosition);
			}
			else
			{
				this.singleTouchDistance = 0f;
			}
			InputManager.LastPosition = Input.GetTouch(0).position;
			// Counts as a drag only after the total path passes moveDistance, so a small wobble
			// still ends as a click.
			bool moved = Input.GetTouch(0).phase == TouchPhase.Moved && this.singleTouchDistance > this.moveDistance;
			if (moved)
			{
				// Entering drag fires Release first, so Press listeners let go before Move starts.
				if (this.touchState != InputManager.TouchState.Move && InputManager.Release != null)
				{
					InputManager.Release(InputManager.LastPosition);
				}
				if (InputManager.Move != null)
				{
					InputManager.Move(InputManager.LastPosition);
				}
				this.touchState = InputManager.TouchState.Move;
			}
			else if (Input.GetTouch(0).phase == TouchPhase.Ended && this.touchState == InputManager.TouchState.None)
			{
				this.singleTouchDistance = null;
				if (InputManager.Release != null)
				{
					InputManager.Release(InputManager.LastPosition);
				}
				if (InputManager.Click != null)
				{
					InputManager.Click(InputManager.LastPosition);
				}
			}
			else if (Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				this.singleTouchDistance = null;
				if (InputManager.Release != null)
				{
					InputManager.Release(InputManager.LastPosition);
				}
			}
			else if (InputManager.Press != null)
			{
				InputManager.Press(InputManager.LastPosition);
			}
		}
		else if (Input.touchCount == 2)
		{
			InputManager.LastPosition = Input.GetTouch(1).position;
			// A newly added finger only records the baseline, so the first delta is not measured
			// from stale values.
			if (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Began)
			{
				this.distanceLastFrame = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
				this.angleLastFrame = this.GetAngle(Input.GetTouch(0).position, Input.GetTouch(1).position);
			}
			else if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(1).phase == TouchPhase.Ended)
			{
				if (InputManager.Release != null)
				{
					InputManager.Release(Input.GetTouch(0).position);
				}
			}
			else if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
			{
				this.touchState = InputManager.TouchState.Zoom;
				float distance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
				if (InputManager.Zoom != null)
				{
					// Zoom gets a tenth of the change in distance. For example, fingers going from
					// 200 to 250 pixels apart send 5.
					InputManager.Zoom((distance - this.distanceLastFrame) * 0.1f);
				}
				this.distanceLastFrame = distance;
				float angle = this.GetAngle(Input.GetTouch(0).position, Input.GetTouch(1).position);
				float previousTotalAngle = this.angleLastFrame + (float)this.fullRotations * 360f;
				// Crossing the 0/360 seam counts a full turn so the delta stays small. From 350 to
				// 10, fullRotations goes up by one and the delta is (10+360)-350 = 20, not -340.
				if (this.angleLastFrame > 270f && angle < 90f)
				{
					this.fullRotations++;
				}
				else if (this.angleLastFrame < 90f && angle > 270f)
				{
					this.fullRotations--;
				}
				float currentTotalAngle = angle + (float)this.fullRotations * 360f;
				float angleDelta = currentTotalAngle - previousTotalAngle;
				if (InputManager.Rotate != null)
				{
					InputManager.Rotate(angleDelta);
				}
				this.angleLastFrame = angle;
			}
		}
		else
		{
			// No finger, or three or more, ends every gesture.
			this.fullRotations = 0;
			this.touchState = InputManager.TouchState.None;
			this.singleTouchDistance = null;
		}
		yield return null;
	}

	[SerializeField]
	private UICamera nguiUICamera;

	private static InputManager instance;

	private bool inputAllowed;

	private InputManager.TouchState touchState = InputManager.TouchState.None;

	private float distanceLastFrame;

	private float angleLastFrame;

	private int fullRotations;

	private float moveDistance = 10f;

	private float? singleTouchDistance;

	public delegate void ClickAction(Vector3 pos);

	private enum TouchState
	{
		Move,
		Zoom,
		None
	}

	public delegate void ZoomAction(float factor);
}
