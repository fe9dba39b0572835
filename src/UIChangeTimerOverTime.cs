using UnityEngine;

/// <summary>
/// Sits on a time label and runs its shown time from one value down to another within a short
/// time, e.g. to show how much a bonus cut off a production.
/// </summary>
public class UIChangeTimerOverTime : MonoBehaviour
{
	private UILabel label;

	private float fromSeconds;

	private float toSeconds;

	private float changeTime;

	private float elapsed;

	private TimeAddon.TimeFormatOptions format;

	/// <summary>
	/// The label goes from fullDuration to remaining seconds within changeTime seconds and then
	/// stays at remaining.
	/// </summary>
	public void Initialize(float fullDuration, int remaining, float changeTime, TimeAddon.TimeFormatOptions format)
	{
		label = GetComponent<UILabel>();
		fromSeconds = fullDuration;
		toSeconds = remaining;
		this.changeTime = changeTime;
		this.format = format;
		elapsed = 0f;
		label.text = TimeAddon.ConvertSecondsToTimeString((int)fromSeconds, format);
	}

	private void Update()
	{
		// Idle until Initialize, and again once the change is done.
		if (elapsed >= changeTime)
		{
			return;
		}

		elapsed += Time.deltaTime;
		float progress = Mathf.Clamp01(elapsed / changeTime);
		label.text = TimeAddon.ConvertSecondsToTimeString(Mathf.RoundToInt(Mathf.Lerp(fromSeconds, toSeconds, progress)), format);
	}
}
