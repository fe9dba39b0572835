// Stands in for the UI toolkit's TweenPosition: tweens the local position of its object.
using UnityEngine;

/// <summary>
/// Moves the object's local position from <see cref="from"/> to <see cref="to"/>.
/// </summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localPosition = from * (1f - factor) + to * factor;
    }
}
