// Stands in for the UI toolkit's UIInput: a text input field. It keeps its text, checks typed
// characters (its validation, onValidate and character limit), runs onChange when the text changes
// and onSubmit on Submit(), and shows its text (or the default text) on its label.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// A text field: <see cref="value"/> is its text, <see cref="onChange"/> runs when it changes,
/// <see cref="onSubmit"/> when it is submitted.
/// </summary>
public class UIInput : MonoBehaviour
{
    /// <summary>Kind of on-screen keyboard the field asks for.</summary>
    public enum KeyboardType
    {
        Default,
        NumberPad,
    }

    /// <summary>Built-in check of typed characters.</summary>
    public enum Validation
    {
        None,
        Integer,
    }

    /// <summary>
    /// Checks one character about to be added at <paramref name="charIndex"/> to
    /// <paramref name="text"/>: returns the character to add, or 0 to drop it.
    /// </summary>
    public delegate char OnValidate(string text, int charIndex, char addedChar);

    /// <summary>The input whose onChange or onSubmit list is running, else null.</summary>
    public static UIInput current;

    /// <summary>Label that shows the text.</summary>
    public UILabel label;

    /// <summary>Most characters the text may have; 0 is no limit.</summary>
    public int characterLimit = 0;

    public KeyboardType keyboardType = KeyboardType.Default;

    public Validation validation = Validation.None;

    /// <summary>Own character check; used instead of <see cref="validation"/> when set.</summary>
    public OnValidate onValidate;

    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    public List<EventDelegate> onChange = new List<EventDelegate>();

    private string mValue = "";
    private string mDefaultText = "";
    private bool mSelected;

    /// <summary>Text the label shows while the field is empty and not selected.</summary>
    public string defaultText
    {
        get
        {
            return mDefaultText;
        }
        set
        {
            mDefaultText = value;
            UpdateLabel();
        }
    }

    /// <summary>
    /// The text. A new text is validated character by character and cut to the character limit;
    /// when it differs from the old one the label is updated and onChange runs.
    /// </summary>
    public string value
    {
        get
        {
            return mValue;
        }
        set
        {
            string text = Validate(value);
            if (mValue == text)
            {
                return;
            }
            mValue = text;
            UpdateLabel();
            if (current == null)
            {
                current = this;
                try
                {
                    EventDelegate.Execute(onChange);
                }
                finally
                {
                    current = null;
                }
            }
        }
    }

    /// <summary>Whether the field has the keyboard focus.</summary>
    public bool isSelected
    {
        get
        {
            return mSelected;
        }
        set
        {
            mSelected = value;
            UpdateLabel();
        }
    }

    /// <summary>
    /// Submits the text (as the return key does): runs onSubmit while the field is active.
    /// </summary>
    public void Submit()
    {
        if (enabled && gameObject.activeInHierarchy)
        {
            current = this;
            try
            {
                EventDelegate.Execute(onSubmit);
            }
            finally
            {
                current = null;
            }
        }
    }

    private string Validate(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return "";
        }
        StringBuilder sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (onValidate != null)
            {
                c = onValidate(sb.ToString(), sb.Length, c);
            }
            else if (validation != Validation.None)
            {
                c = Validate(sb.ToString(), sb.Length, c);
            }
            if (c != 0)
            {
                sb.Append(c);
            }
        }
        if (characterLimit > 0 && sb.Length > characterLimit)
        {
            return sb.ToString(0, characterLimit);
        }
        return sb.ToString();
    }

    private char Validate(string text, int pos, char ch)
    {
        if (validation == Validation.Integer)
        {
            if (ch >= '0' && ch <= '9')
            {
                return ch;
            }
            if (ch == '-' && pos == 0 && !text.Contains("-"))
            {
                return ch;
            }
        }
        return (char)0;
    }

    private void UpdateLabel()
    {
        if (label != null)
        {
            label.text = string.IsNullOrEmpty(mValue) && !mSelected ? mDefaultText : mValue;
        }
    }
}
