/*
 * A number picker made of a typed field and two step buttons, kept within a minimum and a maximum.
 * Initialize sets the bounds, the value and the submit callback; until it runs, both bounds are 0.
 * Typing only stores the parsed number. Each step and each submit clamps the value, rewrites the
 * field, switches off the button that would leave the range, and runs the callback.
 */
using System;
using UnityEngine;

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

	private EventDelegate onSubmit;

	/// <summary>
	/// A typed value stays unclamped until submit, so with a maximum of 10 a typed 25 already reads
	/// 10 here.
	/// </summary>
	public int ActualValue => Mathf.Clamp(actualValue, minValue, maxValue);

	private void Start()
	{
		// A held UIButtonPressed steps again and again through onPress, while other buttons step
		// once per click.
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
		input.keyboardType = UIInput.KeyboardType.NumberPad;
		input.validation = UIInput.Validation.Integer;
		labelInput.maxLineCount = 1;
		UIKeyBinding uIKeyBinding = input.gameObject.AddComponent<UIKeyBinding>();
		uIKeyBinding.action = UIKeyBinding.Action.PressAndClick;
		uIKeyBinding.keyCode = KeyCode.Return;
		uIKeyBinding.modifier = UIKeyBinding.Modifier.None;
	}

	public void Initialize(EventDelegate onSubmit, int actualValue, int maxValue, int minValue = 0)
	{
		this.actualValue = actualValue;
		this.minValue = minValue;
		this.maxValue = maxValue;
		this.onSubmit = onSubmit;
		UpdateDisplay();
	}

	private void OnClickForward()
	{
		actualValue++;
		OnSubmitInput();
	}

	private void OnClickBackwards()
	{
		actualValue--;
		OnSubmitInput();
	}

	private void OnChangeInput()
	{
		// Text that is no integer, such as an empty field, stores 0.
		int.TryParse(input.value, out actualValue);
	}

	private void UpdateDisplay()
	{
		actualValue = Mathf.Clamp(actualValue, minValue, maxValue);
		if (ShowMaxValue)
		{
			input.value = actualValue.ToString();
			labelInput.text = actualValue + "/" + maxValue;
		}
		else
		{
			input.value = actualValue.ToString();
		}
		// With bounds 0 to 5 and a value of 5, only the backwards button stays enabled.
		buttonBackwards.isEnabled = actualValue > minValue;
		buttonForward.isEnabled = actualValue < maxValue;
	}

	public void OnSubmitInput()
	{
		input.isSelected = false;
		UpdateDisplay();
		if (onSubmit != null)
		{
			onSubmit.Execute();
		}
	}
}
