// Stands in for an ad service: the request for an ad, with its extra settings.
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// What is asked for when loading an ad: extra key/value settings.
    /// </summary>
    public class AdRequest
    {
        private readonly Dictionary<string, string> extras;

        private AdRequest(Dictionary<string, string> extras)
        {
            this.extras = extras;
        }

        /// <summary>Builds an ad request step by step.</summary>
        public class Builder
        {
            private readonly Dictionary<string, string> extras = new Dictionary<string, string>();

            public Builder AddExtra(string key, string value)
            {
                extras[key] = value;
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest(new Dictionary<string, string>(extras));
            }
        }
    }
}
