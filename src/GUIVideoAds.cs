/*
 * Shows the rewarded video ad window. Initialize opens it, asks VideoAdsManager for its status and
 * fills the buttons, reward icons, diamond shards and shard count from that manager's static
 * state. FixedUpdate rewrites the status text once a second from the same fields. The click
 * handlers exchange shards over the network, start an ad or close the window.
 */
using System.Collections.Generic;
using UnityEngine;
using Alvario.Languages;

public class GUIVideoAds : GUIBase
{
	[SerializeField]
	private UIButton buttonAssemble;

	[SerializeField]
	private UIButton buttonPlay;

	[SerializeField]
	private List<VideoAdsDiamondShard> diamondShards;

	[SerializeField]
	private UILabel labelCurrentShards;

	[SerializeField]
	private UILabel labelCurrentState;

	[SerializeField]
	private List<VideoAdsReward> rewardIcons;

	/// <summary>
	/// Seconds left until FixedUpdate next rebuilds the status label; it is set back to 1 after
	/// each rebuild.
	/// </summary>
	private float updateTimer = 1.0f;


	public void Initialize()
	{
		Open();

		VideoAdsManager.GetStatus();

		Refresh();
	}

	public void OnClickAssemble()
	{
		NetworkRequests.VideoAdsExchangeShards();
		Close();
	}

	public void OnClickClose()
	{
		Close();
	}

	public void OnClickPlayVideo()
	{
		GameManager.GetGUIElement<Alvario.AlvarioVideoAdHandler>().Initialize();

		// The flag is stored as the text "true" or "false". A missing key counts as not activated,
		// and then the window only closes.
		string cache = PlayerPrefs.GetString("Alvario.AdsActivated", "false");
		if (cache == "true")
		{
			GameManager.ForceCloseAllPopups();
			VideoAdsManager.ShowAd();
		}
		else
		{
			Close();
		}
	}

	public void Refresh()
	{
		// Playing needs a video left now and today and no running cooldown. If any check fails,
		// the button is disabled and shows the inactive sprite.
		buttonPlay.isEnabled = VideoAdsManager.VideosAvailableNow > 0 && VideoAdsManager.VideosAvailableToday > 0 && VideoAdsManager.CooldownTimer <= 0.0;
		buttonPlay.GetComponent<UISprite>().spriteName = buttonPlay.isEnabled ? "Play_Button" : "Play_Button_Inactive";

		buttonAssemble.isEnabled = VideoAdsManager.ShardsCollected >= 15;

		for(int i = 0; i < rewardIcons.Count; i++)
		{
			// An icon whose reward is missing, because the list is shorter or the entry is null,
			// keeps whatever it showed before.
			if(VideoAdsManager.Rewards.Count >= i + 1 && VideoAdsManager.Rewards[i] != null)
			{
				rewardIcons[i].Initialize(VideoAdsManager.Rewards[i].ItemID, VideoAdsManager.Rewards[i].Amount, VideoAdsManager.Rewards[i].Received);
			}
		}

		for(int i = 0; i < diamondShards.Count; i++)
		{
			// Only shards toward the next set of 15 are marked: with 17 collected, 17 % 15 = 2, so
			// the first two icons are set.
			diamondShards[i].Initialize(VideoAdsManager.ShardsCollected % 15 >= i + 1);
		}

		labelCurrentShards.text = TranslationManager.GetTranslation("videoads_currentshards").Replace("%%COLLECTED%%", VideoAdsManager.ShardsCollected.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + "/15");
	}

	void Start()
	{
		
	}

	void Awake()
	{
	}

	void FixedUpdate()
	{
		updateTimer -= Time.fixedDeltaTime;

		if(updateTimer <= 0.0f)
		{
			labelCurrentState.text = string.Empty;
			
			// The checks run in priority order, and the daily limit wins over everything else. If
			// no branch matches, the label stays empty.
			if(VideoAdsManager.VideosAvailableToday <= 0)
			{
				labelCurrentState.text = TranslationManager.GetTranslation("videoads_waituntiltomorrow");
			}
			else if(VideoAdsManager.VideosAvailableNow > 0)
			{
				labelCurrentState.text = TranslationManager.GetTranslation("videoads_available");
			}
			else if (VideoAdsManager.CooldownTimer > 60)
			{
				// Cooldowns above a minute are shown in whole minutes rounded up, so 125 seconds
				// reads as 3. Shorter ones are shown in seconds, so 42.3 reads as 43.
				labelCurrentState.text = TranslationManager.GetTranslation("videoads_wait_minutes").Replace("%%MINUTES%%", Mathf.CeilToInt((float)VideoAdsManager.CooldownTimer / 60.0f).ToString());
			}
			else if(VideoAdsManager.CooldownTimer > 0)
			{
				labelCurrentState.text = TranslationManager.GetTranslation("videoads_wait_seconds").Replace("%%SECONDS%%", Mathf.CeilToInt((float)VideoAdsManager.CooldownTimer).ToString());
			}

			updateTimer = 1.0f;
		}
	}
}
