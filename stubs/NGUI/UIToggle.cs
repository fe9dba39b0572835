// Stands in for the UI toolkit's UIToggle: a checkbox or radio button. It keeps its state; a change
// runs its onChange list (with UIToggle.current set to it), and the toolkit's click message flips
// it.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An on/off control whose <see cref="onChange"/> delegates run when <see cref="value"/> changes.
/// </summary>
public class UIToggle : MonoBehaviour
{
    /// <summary>The toggle whose onChange list is running, else null.</summary>
    public static UIToggle current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    private bool mIsActive;

    /// <summary>Whether the toggle is on. Setting a new state runs onChange.</summary>
    public bool value
    {
        get
        {
            return mIsActive;
        }
        set
        {
            if (mIsActive == value)
            {
                return;
            }
            mIsActive = value;
            UIToggle previous = current;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = previous;
            }
        }
    }

    /// <summary>
    /// The toolkit's click message: a click flips the toggle.
    /// </summary>
    private void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }
}
