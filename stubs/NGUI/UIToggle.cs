// Stands in for the UI toolkit's UIToggle: a checkbox or radio button. It keeps its state; a change
// runs its onChange list (with UIToggle.current set to it), and the toolkit's click message flips
// it.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An on/off control whose <see cref="onChange"/> delegates run when <see cref="value"/> changes.
/// Until the toggle starts, its value is <see cref="startsActive"/>; on Start it takes that state
/// as a change, as the toolkit does.
/// </summary>
public class UIToggle : MonoBehaviour
{
    /// <summary>The toggle whose onChange list is running, else null.</summary>
    public static UIToggle current;

    /// <summary>State the toggle starts in.</summary>
    public bool startsActive;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    private bool mIsActive = true;
    private bool mStarted;

    /// <summary>Whether the toggle is on. Setting a new state after Start runs onChange.</summary>
    public bool value
    {
        get
        {
            return mStarted ? mIsActive : startsActive;
        }
        set
        {
            if (!mStarted)
            {
                startsActive = value;
            }
            else
            {
                Set(value);
            }
        }
    }

    private void Start()
    {
        if (mStarted)
        {
            return;
        }
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }

    private void Set(bool state)
    {
        if (mIsActive == state)
        {
            return;
        }
        mIsActive = state;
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
