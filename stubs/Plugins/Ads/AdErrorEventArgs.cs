// Stands in for an ad service: why an ad could not be loaded or shown.
using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The error message of a failed ad.
    /// </summary>
    public class AdErrorEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}
