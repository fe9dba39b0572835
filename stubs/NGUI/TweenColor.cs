// Stands in for the UI toolkit's TweenColor: tweens the colour of the widget on its object.
using UnityEngine;

/// <summary>
/// Moves the widget's colour from <see cref="from"/> to <see cref="to"/>.
/// </summary>
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        foreach (UIWidget widget in GetComponents<UIWidget>())
        {
            widget.color = Color.Lerp(from, to, factor);
        }
    }
}
