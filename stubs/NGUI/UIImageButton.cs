// Stands in for the UI toolkit's UIImageButton: a button that shows one sprite name when it can be
// pressed and another when it is disabled.
using UnityEngine;

/// <summary>
/// Switches its target sprite between <see cref="normalSprite"/> and
/// <see cref="disabledSprite"/> with its enabled state.
/// </summary>
public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;

    private bool mIsEnabled = true;

    /// <summary>
    /// Whether the button can be pressed: it is not switched off and its colliders (if it has any)
    /// are enabled. Setting it switches the colliders too and updates the sprite.
    /// </summary>
    public bool isEnabled
    {
        get
        {
            return mIsEnabled && UIButton.CollidersEnabled(this);
        }
        set
        {
            if (isEnabled == value)
            {
                return;
            }
            mIsEnabled = value;
            UIButton.SetColliders(this, value);
            UpdateImage();
        }
    }

    private void OnEnable()
    {
        if (target == null)
        {
            target = GetComponentInChildren<UISprite>();
        }
        UpdateImage();
    }

    private void UpdateImage()
    {
        if (target != null)
        {
            target.spriteName = isEnabled ? normalSprite : disabledSprite;
        }
    }
}
