using UnityEngine;

/// <summary>
/// Badge, name or timer shown over a world object. It lives under the UI camera and follows the
/// screen position of the object it is pinned to. A flying display instead moves once to its
/// TweenTransform target and is destroyed there.
/// </summary>
public class UIObjectInfoDisplay : MonoBehaviour
{
	#region Fields

	/// <summary>
	/// Set on the prefab: the badge always follows the object itself, never its PINTransform.
	/// </summary>
	public bool IgnorePinTransform;

	[SerializeField]
	private UISprite sprite;

	[SerializeField]
	private UILabel label;

	[SerializeField]
	private UIButton button;

	/// <summary>
	/// The world object the badge is pinned to.
	/// </summary>
	private Transform target;

	/// <summary>
	/// Offset in UI pixels added after the world position is projected.
	/// </summary>
	private Vector2 screenOffset;

	/// <summary>
	/// World offset over the target that the badge rises to within moveTime.
	/// </summary>
	private Vector3 moveOffset;

	private float moveTime;

	private float moveTimer;

	/// <summary>
	/// A flying display is placed once and then left to its tween.
	/// </summary>
	private bool isFlying;

	/// <summary>
	/// Seconds left on a timer display; the label counts down while it is above zero.
	/// </summary>
	private float timer;

	#endregion

	#region Properties

	/// <summary>
	/// True when the badge sits exactly on its pin point, without the move offset.
	/// </summary>
	public bool NailToTransformObject { get; set; }

	public UISprite InfoDisplaySprite
	{
		get { return sprite; }
	}

	/// <summary>
	/// The world object the badge is pinned to; none for a prefab template.
	/// </summary>
	public Transform Target
	{
		get { return target; }
	}

	#endregion

	/// <summary>
	/// Copies the prefab under the UI camera and pins it to the target. The priority raises the
	/// badge's depth over badges with a lower one.
	/// </summary>
	public static UIObjectInfoDisplay CreateNewInfoDisplay(UIObjectInfoDisplay prefab, Transform target, bool nailToTransformObject = false, Vector2 offset = default(Vector2), int prio = 0)
	{
		UIObjectInfoDisplay display = Instantiate(prefab);
		display.transform.parent = ObjectInfoDisplayManager.UIcameraTransform;
		display.transform.localScale = Vector3.one;
		display.GetComponent<UIWidget>().depth += prio;
		display.target = target;
		display.screenOffset = offset;
		display.NailToTransformObject = nailToTransformObject;
		display.PlaceInfoDisplay();
		return display;
	}

	#region Display

	/// <summary>
	/// Without flying the badge rises from the object to the offset within moveTime. With flying
	/// it appears at the offset and its TweenTransform carries it to the tween's target within
	/// moveTime; it is destroyed when it gets there.
	/// </summary>
	public void SetMoveAction(Vector3 offset, float moveTime = 1f, bool flyToTarget = false)
	{
		moveOffset = offset;
		this.moveTime = moveTime;
		moveTimer = 0f;

		if (flyToTarget)
		{
			moveTimer = moveTime;
			PlaceInfoDisplay();
			isFlying = true;

			TweenTransform tween = GetComponent<TweenTransform>();
			tween.duration = moveTime;
			tween.AddOnFinished(new EventDelegate(this, "OnFlightFinished"));
			tween.ResetToBeginning();
			tween.PlayForward();
		}
		else
		{
			PlaceInfoDisplay();
		}
	}

	/// <summary>
	/// The badge's button calls this delegate instead of its former ones.
	/// </summary>
	public void ChangeButtonEvent(EventDelegate eventDelegate)
	{
		button.onClick.Clear();
		button.onClick.Add(eventDelegate);
	}

	public void ChangeText(string newName)
	{
		label.text = newName;
	}

	/// <summary>
	/// Shows the seconds left and counts them down once per second from here on.
	/// </summary>
	public void ChangeTimer(int time)
	{
		timer = time;
		label.text = TimeAddon.ConvertSecondsToTimeString(time, TimeAddon.TimeFormatOptions.HoursMinutesSeconds);
	}

	public void ChangeSprite(string iconName, UIAtlas atlas)
	{
		sprite.atlas = atlas;
		sprite.spriteName = iconName;
	}

	public void Activate()
	{
		gameObject.SetActive(true);
	}

	public void Deactivate()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Puts the badge where the game camera shows the pinned point. The UI root is pixel-perfect,
	/// so one unit under the UI camera is one screen pixel, counted from the screen's middle.
	/// </summary>
	public void PlaceInfoDisplay()
	{
		Vector3 worldPoint = target.position;
		if (!NailToTransformObject)
		{
			worldPoint += moveTime > 0f ? moveOffset * Mathf.Clamp01(moveTimer / moveTime) : moveOffset;
		}

		Vector3 screenPoint = Camera.main.WorldToScreenPoint(worldPoint);
		transform.localPosition = new Vector3(screenPoint.x - Screen.width * 0.5f + screenOffset.x, screenPoint.y - Screen.height * 0.5f + screenOffset.y, 0f);
	}

	public void Destroy()
	{
		Destroy(gameObject);
	}

	private void OnFlightFinished()
	{
		Destroy(gameObject);
	}

	#endregion

	#region Unity

	private void Update()
	{
		// The label shows the whole seconds still left, so it changes once per second.
		if (timer > 0f)
		{
			timer -= Time.deltaTime;
			label.text = TimeAddon.ConvertSecondsToTimeString(Mathf.Max(0, Mathf.CeilToInt(timer)), TimeAddon.TimeFormatOptions.HoursMinutesSeconds);
		}
	}

	private void LateUpdate()
	{
		// Prefab templates have no pinned object; flying displays follow their tween.
		if (target == null || isFlying)
		{
			return;
		}

		moveTimer += Time.deltaTime;
		PlaceInfoDisplay();
	}

	#endregion
}
