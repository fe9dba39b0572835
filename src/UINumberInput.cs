using UnityEngine;

/// <summary>
/// Number field with step buttons, limited to a minimum and maximum. Every change made by the
/// player (a step or a submitted entry) reports through the change delegate given to Initialize.
/// </summary>
public class UINumberInput : MonoBehaviour
{
	[SerializeField]
	private UIInput input;

	[SerializeField]
	private UILabel labelInput;

	[SerializeField]
	private UIButton buttonForward;

	[SerializeField]
	private UIButton buttonBackwards;

	public bool ShowMaxValue;

	private int actualValue;

	private int minValue;

	private int maxValue;

	private EventDelegate onChange;

	/// <summary>
	/// Clamped on read, because typed text is stored before the next display update clamps it.
	/// </summary>
	public int ActualValue => Mathf.Clamp(actualValue, minValue, maxValue);

	private void Start()
	{
		// UIButtonPressed steps on press and keeps stepping while held; plain buttons step once
		// per click.
		if (buttonForward is UIButtonPressed)
		{
			(buttonForward as UIButtonPressed).onPress.Add(new EventDelegate(this, "OnClickForward"));
		}
		else
		{
			buttonForward.onClick.Add(new EventDelegate(this, "OnClickForward"));
		}
		if (buttonBackwards is UIButtonPressed)
		{
			(buttonBackwards as UIButtonPressed).onPress.Add(new EventDelegate(this, "OnClickBackwards"));
		}
		else
		{
			buttonBackwards.onClick.Add(new EventDelegate(this, "OnClickBackwards"));
		}
		input.onChange.Add(new EventDelegate(this, "OnChangeInput"));
		input.onSubmit.Add(new EventDelegate(this, "OnSubmitInput"));
		input.validation = UIInput.Validation.Integer;
	}

	/// <summary>
	/// Sets value and limits without reporting a change, so a change handler may call it again.
	/// Pages count from 1, which is why the minimum defaults to 1.
	/// </summary>
	public void Initialize(EventDelegate onChange, int actualValue, int maxValue, int minValue = 1)
	{
		this.onChange = onChange;
		this.actualValue = actualValue;
		this.maxValue = maxValue;
		this.minValue = minValue;
		UpdateDisplay();
	}

	private void OnClickForward()
	{
		actualValue = ActualValue + 1;
		OnSubmitInput();
	}

	private void OnClickBackwards()
	{
		actualValue = ActualValue - 1;
		OnSubmitInput();
	}

	private void OnChangeInput()
	{
		// Unparsable text gives 0, which the next display update clamps to the minimum.
		int.TryParse(input.value, out actualValue);
	}

	private void OnSubmitInput()
	{
		UpdateDisplay();
		if (onChange != null)
		{
			onChange.Execute();
		}
	}

	private void UpdateDisplay()
	{
		actualValue = ActualValue;
		input.value = actualValue.ToString();
		if (ShowMaxValue)
		{
			// With value 3 and max 10 the label reads "3/10".
			labelInput.text = actualValue + "/" + maxValue;
		}
		buttonBackwards.isEnabled = actualValue > minValue;
		buttonForward.isEnabled = actualValue < maxValue;
	}
}
