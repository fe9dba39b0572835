using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Button that acts while it is held: onPress runs when the press begins, and again at a steady
/// rate after a short delay until the press ends.
/// </summary>
public class UIButtonPressed : UIButton
{
	public List<EventDelegate> onPress = new List<EventDelegate>();

	/// <summary>
	/// Seconds held before the repeat starts, then seconds between repeats.
	/// </summary>
	[SerializeField]
	private float repeatDelay = 0.5f;

	[SerializeField]
	private float repeatInterval = 0.1f;

	private bool isHeld;

	private float nextRepeat;

	/// <summary>
	/// The toolkit's press message: true when the touch begins, false when it ends.
	/// </summary>
	private void OnPress(bool isPressed)
	{
		isHeld = isPressed && isEnabled;
		if (isHeld)
		{
			EventDelegate.Execute(onPress);
			nextRepeat = Time.time + repeatDelay;
		}
	}

	private void Update()
	{
		// Stops when the button gets disabled, e.g. by a number input reaching its limit.
		if (isHeld && isEnabled && Time.time >= nextRepeat)
		{
			EventDelegate.Execute(onPress);
			nextRepeat = Time.time + repeatInterval;
		}
	}
}
