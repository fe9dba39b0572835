using UnityEngine;

/// <summary>
/// Progress bar made of one sprite whose width is the share CurrentValue / MaxValue of its full
/// width. The full size is the bar sprite's own size.
/// </summary>
public class UISimpleBar : MonoBehaviour
{
	[SerializeField]
	private UISprite bar;

	private Vector2 sizeMax;

	private float maxValue;

	private float currentValue;

	#region Properties

	public UISprite Bar
	{
		get { return bar; }
	}

	/// <summary>
	/// Width and height of the completely filled bar: the sprite's size before the bar first sets
	/// it.
	/// </summary>
	public Vector2 SizeMax
	{
		get
		{
			if (sizeMax == Vector2.zero)
			{
				sizeMax = new Vector2(bar.width, bar.height);
			}
			return sizeMax;
		}
	}

	public float MaxValue
	{
		get { return maxValue; }
		set
		{
			maxValue = value;
			UpdateBar();
		}
	}

	public float CurrentValue
	{
		get { return currentValue; }
		set
		{
			currentValue = value;
			UpdateBar();
		}
	}

	#endregion

	/// <summary>
	/// The fill is clamped to the full width, and a maximum of 0 shows an empty bar.
	/// </summary>
	private void UpdateBar()
	{
		float fill = maxValue > 0f ? Mathf.Clamp01(currentValue / maxValue) : 0f;
		bar.width = Mathf.RoundToInt(SizeMax.x * fill);
	}
}
