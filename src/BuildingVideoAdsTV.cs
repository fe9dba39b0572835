/*
 * Exposes the most recently awakened TV through Instance, and loops its tween only while videos
 * are available both now and today, stopping it otherwise.
 */
using UnityEngine;

public class BuildingVideoAdsTV : Building
{
    public static BuildingVideoAdsTV Instance;

    public override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public void PlayAnimation()
    {
        if (VideoAdsManager.VideosAvailableNow <= 0 || VideoAdsManager.VideosAvailableToday <= 0)
        {
            StopLoopTween();
        }
        else if (VideoAdsManager.VideosAvailableNow > 0)
        {
            PlayLoopTween();
        }
    }
}
