/*
 * Restarts every assigned tween from its beginning before opening, so the loading animation
 * replays on each open.
 */
using UnityEngine;

public class GUIPaymentLoading : GUIBase
{
    [SerializeField]
    UITweener[] _tweeners;


    public override void Open()
    {
        foreach (UITweener tweener in _tweeners)
        {
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }

        base.Open();

    }
}
