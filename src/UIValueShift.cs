/*
 * Splits BaseValue between two amounts set by a scroll bar, converting through ExchangeRateLeft
 * and ExchangeRateRight. Each scroll-bar change recomputes ValueLeft and ValueRight and writes
 * them to the labels. The two buttons move the scroll bar to the position that is one unit further
 * toward their own side.
 */
using UnityEngine;
using Alvario.Languages;

public class UIValueShift : MonoBehaviour
{
    public float ExchangeRateLeft;
    public float ExchangeRateRight;
    public int BaseValue;

    [SerializeField]
    private UIButtonPressed shiftLeft;
    [SerializeField]
    private UIButtonPressed shiftRight;
    [SerializeField]
    private UIScrollBar scrollBar;
    [SerializeField]
    private UILabel labelLeft;
    [SerializeField]
    private UILabel labelRight;

    public int ValueLeft { get; private set; }
    public int ValueRight { get; private set; }

    private void Awake()
    {
        // NGUI's EventDelegate finds these handlers by method name, so renaming the private
        // methods breaks the wiring.
        EventDelegate eventDelegate = new EventDelegate(this, "ChangeScrollbarValue");
        if (!scrollBar.onChange.Contains(eventDelegate))
        {
            scrollBar.onChange.Add(eventDelegate);
        }
        eventDelegate = new EventDelegate(this, "OnClickButtonLeft");
        if (!shiftLeft.onPress.Contains(eventDelegate))
        {
            shiftLeft.onPress.Add(eventDelegate);
        }
        eventDelegate = new EventDelegate(this, "OnClickButtonRight");
        if (!shiftRight.onPress.Contains(eventDelegate))
        {
            shiftRight.onPress.Add(eventDelegate);
        }
        ChangeScrollbarValue();
    }

    /// <summary>
    /// Values and labels are recomputed only here, in Awake and on scroll-bar changes, so call this
    /// after changing BaseValue or the rates.
    /// </summary>
    public void ResetValues()
    {
        ChangeScrollbarValue();
    }

    /// <summary>
    /// The side with the smaller rate is converted, and the other side gets the unconverted
    /// remainder. Example: BaseValue 100, rates 2 and 5, scroll 0.25: ValueLeft = round(100 × 0.75
    /// × 2) = 150, capped at 200, and ValueRight = 100 − floor(150 / 2) = 25.
    /// </summary>
    private void ChangeScrollbarValue()
    {
        if(ExchangeRateLeft <= ExchangeRateRight)
        {
            ValueLeft = Mathf.RoundToInt(BaseValue * (1 - scrollBar.value) * ExchangeRateLeft);
            int maxValue = (int)(BaseValue * ExchangeRateLeft);
            if(ValueLeft > maxValue)
            {
                ValueLeft = maxValue;
            }
            ValueRight = BaseValue - Mathf.FloorToInt(ValueLeft / ExchangeRateLeft);
        }
        else
        {
            ValueRight = Mathf.RoundToInt(BaseValue * scrollBar.value * ExchangeRateRight);
            int maxValue = (int)(BaseValue * ExchangeRateRight);
            if (ValueRight > maxValue)
            {
                ValueRight = maxValue;
            }
            ValueLeft = BaseValue - Mathf.FloorToInt(ValueRight / ExchangeRateRight);
        }

        // N0 formats with thousands separators and no decimals, using the culture for the device
        // language.
        labelLeft.text = ValueLeft.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        labelRight.text = ValueRight.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
    }

    /// <summary>
    /// Reverses the formula above to get one more unit on the left. Continuing the example: 1 − 151
    /// / 2 / 100 = 0.245, which then gives ValueLeft 151.
    /// </summary>
    private void OnClickButtonLeft()
    {
        if (ExchangeRateLeft <= ExchangeRateRight)
        {
            scrollBar.value = 1f - (ValueLeft + 1f) / ExchangeRateLeft / BaseValue;
        }
        else
        {
            scrollBar.value = (ValueRight - 1f) / ExchangeRateRight / BaseValue;
        }
    }

    /// <summary>
    /// Mirror of the left button: one unit less on the left, or one more on the right when the
    /// right side is the converted one.
    /// </summary>
    private void OnClickButtonRight()
    {
        if (ExchangeRateLeft <= ExchangeRateRight)
        {
            scrollBar.value = 1f - (ValueLeft - 1f) / ExchangeRateLeft / BaseValue;
        }
        else
        {
            scrollBar.value = (ValueRight + 1f) / ExchangeRateRight / BaseValue;
        }
    }
}
