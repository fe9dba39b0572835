// Stands in for the UI toolkit's TweenAlpha: tweens the alpha of the widget on its object.
using UnityEngine;

/// <summary>
/// Moves the widget's alpha from <see cref="from"/> to <see cref="to"/>.
/// </summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        foreach (UIWidget widget in GetComponents<UIWidget>())
        {
            widget.alpha = Mathf.Lerp(from, to, factor);
        }
    }
}
