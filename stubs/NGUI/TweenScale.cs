// Stands in for the UI toolkit's TweenScale: tweens the local scale of its object.
using UnityEngine;

/// <summary>
/// Moves the object's local scale from <see cref="from"/> to <see cref="to"/>.
/// </summary>
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localScale = from * (1f - factor) + to * factor;
    }
}
