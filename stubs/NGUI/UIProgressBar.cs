// Stands in for the UI toolkit's UIProgressBar: a bar filled to a value from 0 to 1. It keeps the
// value and runs onChange when it changes; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bar whose <see cref="value"/> (0 to 1) says how far it is filled.
/// </summary>
public class UIProgressBar : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private float mValue = 1f;

    /// <summary>Fill from 0 to 1; a new value runs onChange.</summary>
    public float value
    {
        get
        {
            return mValue;
        }
        set
        {
            float clamped = Mathf.Clamp01(value);
            if (mValue == clamped)
            {
                return;
            }
            mValue = clamped;
            EventDelegate.Execute(onChange);
        }
    }
}
