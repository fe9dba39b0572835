// Stands in for an ad service: a video ad that rewards the player for watching. No ad is ever
// loaded, so none is shown and no reward is earned.
using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// A rewarded video ad for one ad unit. Loading never brings an ad, so it is never loaded
    /// and showing it does nothing; its events are never raised.
    /// </summary>
    public class RewardedAd
    {
        private readonly string adUnitId;

        public RewardedAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdLoaded;

        public event EventHandler<Reward> OnUserEarnedReward;

        public event EventHandler<EventArgs> OnAdClosed;

        /// <summary>Asks for an ad: none comes.</summary>
        public void LoadAd(AdRequest request)
        {
        }

        /// <summary>Whether an ad is ready to show: never.</summary>
        public bool IsLoaded()
        {
            return false;
        }

        /// <summary>Shows the loaded ad: there is none.</summary>
        public void Show()
        {
        }
    }
}
