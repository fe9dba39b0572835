// Stands in for an ad service: the reward a watched ad gives.
using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Kind and amount of the reward for watching an ad.
    /// </summary>
    public class Reward : EventArgs
    {
        public string Type { get; set; }

        public double Amount { get; set; }
    }
}
