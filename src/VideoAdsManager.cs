/*
 * Manages rewarded video ads through Google Mobile Ads and keeps the server's video-ad status in
 * static properties. GetStatusCallback fills the counters, the cooldown and the tool reward list
 * from a status object, and it refreshes the video-ads window once rewards arrive. After that,
 * FixedUpdate counts the cooldown down and asks for a new status when it ends.
 * RequestGoogleAdMobVideo builds a fresh RewardedAd and wires up the handlers. A reward is
 * reported to the server only after the earned-reward and closed events have both set their flags
 * and the app is in focus.
 */
using GoogleMobileAds.Api;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VideoAdsManager : MonoBehaviour
{
    private static string rewardedPlacementId = "rewardedVideo";


    private RewardedAd googleAdMobVideo;

    /// <summary>
    /// Set by the closed handler and the earned-reward handler respectively. OnApplicationPause
    /// needs both to be true before it reports the view and clears them, so the two events may
    /// arrive in either order.
    /// </summary>
    public static bool videoWasClose = false;
    public static bool videoReward = false;

    /// <summary>
    /// Counts consecutive load failures. It is reset on a successful load, on InitializeAds and on
    /// resume, and HandleRewardedAdFailedToLoad uses it to cap retries at five.
    /// </summary>
    private int countFailedLoadingVideo;
    /// <summary>
    /// Seconds until the next video becomes available, as sent by the server. FixedUpdate
    /// decrements it only while Initialized is true.
    /// </summary>
    public static double CooldownTimer
    {
        get;
        set;
    }

    public static bool Initialized
    {
        get;
        set;
    }

    public static VideoAdsManager Instance
    {
        get;
        set;
    }

    public static List<VideoReward> Rewards
    {
        get;
        set;
    }

    public static int ShardsCollected
    {
        get;
        set;
    }

    public static int VideosAvailableNow
    {
        get;
        set;
    }

    public static int VideosAvailableToday
    {
        get;
        set;
    }

    public static bool PersonalizedAds
    {
        get;
        set;
    }

    public class VideoReward
    {
        public int Amount
        {
            get;
            set;
        }

        public int ItemID
        {
            get;
            set;
        }

        public bool Received
        {
            get;
            set;
        }
    }


    public static void GetStatus()
    {
        NetworkRequests.VideoAdsGetStatus();
    }


    /// <summary>
    /// Each key is optional, and an absent key leaves the previous value in place. The reward list,
    /// Initialized and the GUI refresh change only when toolRewards is present, and that list is
    /// replaced whole rather than merged. A reward counts as received when its received value is
    /// above zero, so 1 gives true and 0 gives false.
    /// </summary>
    public static void GetStatusCallback(JsonObject data)
    {
        if (data.ContainsKey("videosNow"))
        {
            VideosAvailableNow = data.GetInt("videosNow").Value;
        }
        if (data.ContainsKey("videosToday"))
        {
            VideosAvailableToday = data.GetInt("videosToday").Value;
        }
        if (data.ContainsKey("cooldown"))
        {
            CooldownTimer = data.GetDouble("cooldown").Value;
        }
        if (data.ContainsKey("coinShards"))
        {
            ShardsCollected = data.GetInt("coinShards").Value;
        }
        if (data.ContainsKey("gifts"))
        {
            // The gifts key only triggers a separate gift request; its content is not read here.
            NetworkRequests.GetGifts();
        }
        if (data.ContainsKey("toolRewards"))
        {
            Rewards = new List<VideoReward>();
            foreach (JsonObject rewardJson in data.GetArray("toolRewards"))
            {
                VideoReward reward = new VideoReward
                {
                    ItemID = rewardJson.GetInt("itemId").Value,
                    Amount = rewardJson.GetInt("amount").Value,
                    Received = rewardJson.GetInt("received").Value > 0
                };
                Rewards.Add(reward);
            }
            Initialized = true;

            GameManager.GetGUIElement<GUIVideoAds>().Refresh();
        }
    }

    /// <summary>
    /// Clears the rewards and Initialized, which also halts the cooldown countdown in FixedUpdate
    /// until a status with toolRewards arrives again.
    /// </summary>
    public static void ResetVideoAdsManager()
    {
        Rewards = new List<VideoReward>();
        Initialized = false;
    }

    /// <summary>
    /// Polls once a second at most five times, so it gives up after about five seconds. The final
    /// IsLoaded check then decides between showing the ad and showing a failure popup.
    /// </summary>
    private IEnumerator WaitForAd()
    {
        int waitCount = 0;
        while (!Instance.googleAdMobVideo.IsLoaded() && waitCount < 5)
        {
            yield return new WaitForSeconds(1f);
            waitCount++;
        }

        if (Instance.googleAdMobVideo.IsLoaded())
        {
            Instance.googleAdMobVideo.Show();
        }
        else
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("videoads_play_failure"), TranslationManager.GetTranslation("Okay"));
        }

    }

    /// <summary>
    /// Shows the ad only if it has already loaded; otherwise it pops up the translated failure
    /// message. The return value is false in both cases.
    /// </summary>
    public static bool ShowAd()
    {
        if (Instance.googleAdMobVideo.IsLoaded())
        {
            Debug.Log("VideoAdsManager: Showing Google Ads");
            Instance.googleAdMobVideo.Show();
        }
        else
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("videoads_play_failure"), TranslationManager.GetTranslation("Okay"));
        }
        return false;
    }

    /// <summary>
    /// Instance is set here, so InitializeAds and the static members need this component to have
    /// awoken first.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        Rewards = new List<VideoReward>();
    }



    //Loading Ads in Background
    public bool InitializeAds()
    {
        countFailedLoadingVideo = 0;
        // With no Instance, no ad is requested and the method reports false.
        if (Instance != null)
        {
            RequestGoogleAdMobVideo();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Each call replaces the RewardedAd with a new object and subscribes the handlers on it, so
    /// every reload starts from an unloaded ad. Both branches tag the request for users under the
    /// age of consent. When PersonalizedAds is false, the npa extra is added as well, which Google
    /// Mobile Ads reads as a request for non-personalized ads.
    /// </summary>
    private void RequestGoogleAdMobVideo()
    {
        string adUnitId = string.Empty;
        adUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";
        Instance.googleAdMobVideo = new RewardedAd(adUnitId);
        Instance.googleAdMobVideo.OnAdLoaded += HandleRewardedAdLoaded;
        Instance.googleAdMobVideo.OnAdFailedToLoad += HandleRewardedAdFailedToLoad;
        Instance.googleAdMobVideo.OnAdFailedToShow += HandleRewardedAdFailedToShow;
        Instance.googleAdMobVideo.OnUserEarnedReward += HandleUserEarnedReward;
        Instance.googleAdMobVideo.OnAdClosed += HandleRewardedAdClosed;

        if(PersonalizedAds == true)
        {
            AdRequest request = new AdRequest.Builder().AddExtra("tag_for_under_age_of_consent", "true").Build();
            Instance.googleAdMobVideo.LoadAd(request);
        }
        else
        {
            AdRequest request = new AdRequest.Builder().AddExtra("tag_for_under_age_of_consent", "true").AddExtra("npa", "1").Build();
            googleAdMobVideo.LoadAd(request);
        }


        
    }


    /// <summary>
    /// Counts the cooldown down by the fixed time step. On reaching zero it clamps the value to
    /// zero and asks for a new status one second later via Invoke. For example, a cooldown of 30
    /// expires after about 30 seconds of fixed updates, plus that one-second delay.
    /// </summary>
    private void FixedUpdate()
    {
        if (Initialized && CooldownTimer > 0)
        {
            CooldownTimer -= Time.fixedDeltaTime;
            if (CooldownTimer <= 0)
            {
                CooldownTimer = 0;

                Instance.Invoke("GetStatusNow", 1f); // delay 1 second to check if cooldown is really finished..
            }
        }
    }

    private void GetStatusNow()
    {
        NetworkRequests.VideoAdsGetStatus();
    }

    private void ReEnableInputManager()
    {
        InputManager.InputAllowed = true;
    }

    /// <summary>
    /// Gaining focus is treated like resuming, which lets HandleRewardedAdClosed reuse the resume
    /// path by passing true.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        OnApplicationPause(!focusStatus);
    }

    void OnApplicationPause(bool pause)
    {
        // Reports the watched video only when both flags are set. It then re-enables input after
        // 0.1 seconds and clears the flags, so the same view is not reported twice.
        if (!pause && videoWasClose == true && videoReward == true)
        {
            Instance.Invoke("ReEnableInputManager", 0.1f);
            NetworkRequests.VideoAdsWatchedVideo();
            videoWasClose = false;
            videoReward = false;
        }
        // Whenever an ad object already exists, the failure counter is reset and a fresh ad is
        // requested.
        if(this != null && Instance != null)
        { 
            if(Instance.googleAdMobVideo != null)
            { 
            countFailedLoadingVideo = 0;
            RequestGoogleAdMobVideo();
            }
        }
    }


    public void HandleRewardedAdLoaded(object sender, System.EventArgs args)
    {

        print("HandleRewardedAdLoaded event received");
        countFailedLoadingVideo = 0;
    }

    /// <summary>
    /// Retries at once while fewer than five failures are counted, then increments the counter. The
    /// sixth consecutive failure stops the retries until something resets the counter.
    /// </summary>
    public void HandleRewardedAdFailedToLoad(object sender, AdErrorEventArgs args)
    {
        print(
            "HandleRewardedAdFailedToLoad event received with message: "
                             + args.Message);

        if (countFailedLoadingVideo < 5)
        {
            RequestGoogleAdMobVideo();
        }

        countFailedLoadingVideo++;


    }

    public void HandleRewardedAdOpening(object sender, System.EventArgs args)
    {

        print("HandleRewardedAdOpening event received");
    }

    public void HandleRewardedAdFailedToShow(object sender, AdErrorEventArgs args)
    {
        print(
            "HandleRewardedAdFailedToShow event received with message: "
                             + args.Message);
        RequestGoogleAdMobVideo();
    }

    /// <summary>
    /// The closed flag is set before OnApplicationFocus(true) so the resume path can see it. If the
    /// reward event has already arrived, the view is reported right here.
    /// </summary>
    public void HandleRewardedAdClosed(object sender, System.EventArgs args)
    {
        Debug.Log("HandleRewardedAdClosed event received");
        RequestGoogleAdMobVideo();
        videoWasClose = true;

        OnApplicationFocus(true);
    }

    public void HandleUserEarnedReward(object sender, Reward args)
    {

        string type = args.Type;
        double amount = args.Amount;
        Debug.Log("HandleUserEarnedReward event received for "
                       + amount.ToString() + " " + type);
        videoReward = true;
    }
}
