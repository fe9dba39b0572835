// Stands in for the UI toolkit's UITweener: the base of the tweens, which move a value from a start
// to an end over time. While enabled, a tween advances each frame by Time.deltaTime (after its
// delay); at the end it applies the end value, switches itself off and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tween over <see cref="duration"/> seconds, started <see cref="delay"/> seconds after it is
/// played. Played forward it goes from 0 to 1, played in reverse from 1 to 0; each step hands the
/// factor to <see cref="OnUpdate"/>.
/// </summary>
public class UITweener : MonoBehaviour
{
    /// <summary>Seconds to wait before the tween starts moving.</summary>
    public float delay = 0f;

    /// <summary>Seconds the tween takes from start to end.</summary>
    public float duration = 1f;

    /// <summary>Called when the tween reaches its end.</summary>
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private bool mStarted;
    private float mStartTime;
    private float mDuration;
    private float mAmountPerDelta = 1000f;
    private float mFactor;

    /// <summary>Change of the factor per second; negative when playing in reverse.</summary>
    private float amountPerDelta
    {
        get
        {
            if (mDuration != duration)
            {
                mDuration = duration;
                mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
            }
            return mAmountPerDelta;
        }
    }

    private void Update()
    {
        float delta = Time.deltaTime;
        float time = Time.time;

        if (!mStarted)
        {
            mStarted = true;
            mStartTime = time + delay;
        }
        if (time < mStartTime)
        {
            return;
        }

        mFactor += amountPerDelta * delta;
        if (duration == 0f || (mFactor >= 1f && mAmountPerDelta > 0f) || (mFactor <= 0f && mAmountPerDelta < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    /// <summary>Adds a delegate to call when the tween reaches its end (once in the list).</summary>
    public void AddOnFinished(EventDelegate del)
    {
        if (!onFinished.Contains(del))
        {
            onFinished.Add(del);
        }
    }

    /// <summary>Plays the tween from start to end.</summary>
    public void PlayForward()
    {
        Play(true);
    }

    /// <summary>Plays the tween from end to start.</summary>
    public void PlayReverse()
    {
        Play(false);
    }

    /// <summary>
    /// Plays the tween in the given direction from where it is now; it moves from the next frame.
    /// </summary>
    public void Play(bool forward)
    {
        mAmountPerDelta = Mathf.Abs(amountPerDelta);
        if (!forward)
        {
            mAmountPerDelta = -mAmountPerDelta;
        }
        enabled = true;
    }

    /// <summary>
    /// Puts the tween back to the start of its direction (to 0 forward, to 1 in reverse) and
    /// applies that value; the delay runs again on the next play.
    /// </summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = amountPerDelta < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    private void Sample(float factor, bool isFinished)
    {
        OnUpdate(Mathf.Clamp01(factor), isFinished);
    }

    /// <summary>Applies the tweened value for <paramref name="factor"/> (0 = from, 1 = to).</summary>
    protected virtual void OnUpdate(float factor, bool isFinished)
    {
    }
}
