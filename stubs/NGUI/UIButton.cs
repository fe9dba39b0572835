// Stands in for the UI toolkit's UIButton: a clickable UI element. The toolkit's OnClick message
// presses it: when the button is enabled, its onClick list runs (with UIButton.current set to it).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A button: its <see cref="onClick"/> delegates run when it is clicked while enabled. Its
/// widget's colour follows its state (default colour when enabled, disabled colour when not).
/// </summary>
public class UIButton : MonoBehaviour
{
    /// <summary>The button whose onClick list is running, else null.</summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>Colour of the widget while the pointer is over the button.</summary>
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);

    /// <summary>Colour of the widget while the button is disabled.</summary>
    public Color disabledColor = Color.grey;

    private bool mIsEnabled = true;
    private bool mColorKnown;
    private Color mDefaultColor = Color.white;

    /// <summary>
    /// Colour of the widget in the normal state; taken from the widget the first time it is needed.
    /// </summary>
    public Color defaultColor
    {
        get
        {
            if (!mColorKnown)
            {
                UIWidget[] widgets = GetComponents<UIWidget>();
                mDefaultColor = widgets.Length > 0 ? widgets[0].color : Color.white;
                mColorKnown = true;
            }
            return mDefaultColor;
        }
        set
        {
            mDefaultColor = value;
            mColorKnown = true;
        }
    }

    /// <summary>
    /// Whether the button reacts to clicks: the component is enabled, it is not switched off and
    /// its colliders (if it has any) are enabled. Setting it switches the colliders too.
    /// </summary>
    public bool isEnabled
    {
        get
        {
            return enabled && mIsEnabled && CollidersEnabled(this);
        }
        set
        {
            if (isEnabled == value)
            {
                return;
            }
            mIsEnabled = value;
            SetColliders(this, value);
            UpdateColor(value, false);
        }
    }

    /// <summary>Whether every collider on the button's object is enabled (true without any).</summary>
    internal static bool CollidersEnabled(Component button)
    {
        foreach (Collider col in button.GetComponents<Collider>())
        {
            if (!col.enabled)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>Switches every collider on the button's object, so it takes touches or not.</summary>
    internal static void SetColliders(Component button, bool value)
    {
        foreach (Collider col in button.GetComponents<Collider>())
        {
            col.enabled = value;
        }
    }

    /// <summary>
    /// Gives the widget on this object the default colour or, when not enabled, the disabled
    /// colour. Nothing is animated, so <paramref name="immediate"/> changes nothing.
    /// </summary>
    public void UpdateColor(bool shouldBeEnabled, bool immediate)
    {
        Color color = shouldBeEnabled ? defaultColor : disabledColor;
        foreach (UIWidget widget in GetComponents<UIWidget>())
        {
            widget.color = color;
        }
    }

    /// <summary>
    /// The toolkit's click message: runs onClick when the button is enabled.
    /// </summary>
    protected virtual void OnClick()
    {
        if (current == null && isEnabled)
        {
            current = this;
            try
            {
                EventDelegate.Execute(onClick);
            }
            finally
            {
                current = null;
            }
        }
    }
}
