/*
 * Taps the gift boxes on Anna's and Emil's farms and checks that a tapped box leaves the scene
 * while its money, diamonds, goods, helper or skin arrive; Concat joins command lists for the
 * other test classes as well.
 */
using Xunit;

/// <summary>Gifts: the boxes waiting on Anna's farm (data file) open into her storage and money.</summary>
public class GiftTests
{
    [Fact]
    public void ATappedGiftBoxGoesAndItsContentsArrive()
    {
        string screen = Player.Play(true, Concat(FriendTests.AsAnna, "show", "tap giftPrefab(Clone)", "tap Building_2(Clone)", "show"));

        // The only show before the taps comes first, so the text before the last marker holds both
        // boxes, from Ben and from Clara.
        string before = screen.Substring(0, screen.LastIndexOf("== windows"));
        Assert.Contains("giftPrefab(Clone)  BuildingGift  from Ben", before);
        Assert.Contains("giftPrefab(Clone)  BuildingGift  from Clara", before);

        string after = screen.Substring(screen.LastIndexOf("== windows"));
        // After one box and a tap on Building_2, money is 8,000 + 150 and storage holds 3 of
        // Icon_21, while Clara's box is still there.
        Assert.Contains("labelMoney: 8,150", StartTests.Window(after, "GUIActionBar"));
        Assert.Contains("Icon (sprite): Icon_21\n  Text: 3", StartTests.Window(after, "GUIStorageMenu"));
        Assert.DoesNotContain("from Ben", after);
        Assert.Contains("from Clara", after);
    }

    [Fact]
    public void EachGiftOpensOnceAndThenNoBoxIsLeft()
    {
        // Only two boxes exist, so the third tap finds nothing and the screen says so.
        string screen = Player.Play(true, Concat(FriendTests.AsAnna, "tap giftPrefab(Clone)", "tap giftPrefab(Clone)", "tap giftPrefab(Clone)", "wait 70", "show"));

        Assert.Contains("nothing named giftPrefab(Clone) on the screen", screen);
        string hud = StartTests.Window(screen, "GUIActionBar");
        // Both gifts together give 8,150 money and 150 + 5 = 155 diamonds.
        Assert.Contains("labelMoney: 8,150", hud);
        Assert.Contains("labelCoins: 155", hud);
        Assert.DoesNotContain("BuildingGift", screen);
    }

    [Fact]
    public void AGiftHoldingAHelperAndASkinAnnouncesBoth()
    {
        string screen = Player.Play(true, "type GUIDeveloperStart.inputSSID emil-device", "click GUIDeveloperStart.OnStart", "tap giftPrefab(Clone)", "show");

        Assert.Contains("[Popup] A helper came with the gift.", screen);
        Assert.Contains("[Popup] A new skin came with the gift.", screen);
        Assert.DoesNotContain("BuildingGift", screen);
    }

    public static string[] Concat(string[] first, params string[] rest)
    {
        // Keeps the first commands ahead of the rest; EventTests and FriendTests also build their
        // scripts through this.
        return Player.Join(first, rest);
    }
}
