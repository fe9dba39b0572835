/*
 * Plays Anna's session at the TV. Starting a video opens the ad handler's window, and its Activate
 * button completes the video. The tests then check the shard count, the cooldown before the next
 * video, the gifts the reward leaves, and when shards can be assembled.
 */
using System.Linq;
using Xunit;

/// <summary>
/// Video ads at the TV: a video watched to the end brings the day's reward as a gift and a shard;
/// 15 shards become diamonds. Anna (data file) has 14 shards.
/// </summary>
public class VideoAdsTests
{
    [Fact]
    public void AWatchedVideoBringsItsRewardAndTheNextWaitsForTheCooldown()
    {
        string screen = Player.Play(true, GiftTests.Concat(FriendTests.AsAnna, "tap BuildingVideoAdsTV", "click GUIVideoAds.OnClickPlayVideo",
            "show", "click AlvarioVideoAdHandler.OnClickedActivate", "show", "wait 300", "show"));

        string[] shows = screen.Split("== windows");
        // Before activation, the ad handler's window is open.
        Assert.Contains("buttonActivate: Activate videos", StartTests.Window(shows[1], "AlvarioVideoAdHandler"));
        string watched = StartTests.Window(shows[2], "GUIVideoAds");
        Assert.Contains("buttonPlay (button): disabled", watched);
        // 14 + 1 = 15 shards, and the next video waits out a 5-minute cooldown.
        Assert.Contains("labelCurrentShards: Diamond shards: 15/15", watched);
        Assert.Contains("labelCurrentState: Next video in 5 min", watched);
        // Three lines of that show name a BuildingGift.
        Assert.Equal(3, shows[2].Split('\n').Count(line => line.Contains("BuildingGift")));
        // The 300 seconds waited are that cooldown.
        Assert.Contains("labelCurrentState: A video is ready.", StartTests.Window(shows[3], "GUIVideoAds"));
    }

    [Fact]
    public void ShardsAssembleIntoDiamondsOnlyOnceThereAreFifteen()
    {
        string screen = Player.Play(true, GiftTests.Concat(FriendTests.AsAnna, "tap BuildingVideoAdsTV", "click GUIVideoAds.OnClickAssemble",
            "click GUIVideoAds.OnClickPlayVideo", "click AlvarioVideoAdHandler.OnClickedActivate", "click GUIVideoAds.OnClickAssemble",
            "tap BuildingVideoAdsTV", "show"));

        // The first Assemble, at 14 shards, hit the disabled button.
        Assert.Contains("button buttonAssemble is disabled", screen);
        Assert.Contains("labelCoins: 160", StartTests.Window(screen, "GUIActionBar"));
        string window = StartTests.Window(screen, "GUIVideoAds");
        // After the video made it 15, assembling used every shard and paid diamonds, so the count
        // is back to 0/15 and the button is disabled again.
        Assert.Contains("labelCurrentShards: Diamond shards: 0/15", window);
        Assert.Contains("buttonAssemble (button): disabled", window);
    }
}
