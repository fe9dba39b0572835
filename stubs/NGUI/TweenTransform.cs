// Stands in for the UI toolkit's TweenTransform: tweens its object from one transform's place to
// another's.
using UnityEngine;

/// <summary>
/// Moves the object's position, rotation and scale from <see cref="from"/> (or, when none is set,
/// from where the object was when the tween first ran) to <see cref="to"/>.
/// </summary>
public class TweenTransform : UITweener
{
    public Transform from;
    public Transform to;

    private bool mStartKnown;
    private Vector3 mPos;
    private Quaternion mRot;
    private Vector3 mScale;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (to == null)
        {
            return;
        }
        if (!mStartKnown)
        {
            mStartKnown = true;
            mPos = transform.position;
            mRot = transform.rotation;
            mScale = transform.localScale;
        }
        if (from != null)
        {
            transform.position = from.position * (1f - factor) + to.position * factor;
            transform.localScale = from.localScale * (1f - factor) + to.localScale * factor;
            transform.rotation = Quaternion.Slerp(from.rotation, to.rotation, factor);
        }
        else
        {
            transform.position = mPos * (1f - factor) + to.position * factor;
            transform.localScale = mScale * (1f - factor) + to.localScale * factor;
            transform.rotation = Quaternion.Slerp(mRot, to.rotation, factor);
        }
    }
}
