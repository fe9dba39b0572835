// Stands in for an ad service: a video ad that rewards the player for watching. An ad loads on
// request; shown, it is watched to the end and closed.
using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// A rewarded video ad for one ad unit. Loading brings an ad at once; showing it plays it to
    /// the end: the reward is earned, then the ad closes and is used up.
    /// </summary>
    public class RewardedAd
    {
        private readonly string adUnitId;

        private bool loaded;

        public RewardedAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdLoaded;

        public event EventHandler<AdErrorEventArgs> OnAdFailedToLoad;

        public event EventHandler<AdErrorEventArgs> OnAdFailedToShow;

        public event EventHandler<Reward> OnUserEarnedReward;

        public event EventHandler<EventArgs> OnAdClosed;

        /// <summary>Asks for an ad: it is there at once.</summary>
        public void LoadAd(AdRequest request)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>Plays the loaded ad to its end: the reward, then the close.</summary>
        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            OnUserEarnedReward?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
