/*
 * Both tests run their clicks after FriendTests.AsAnna and split the output at "== windows", so
 * shows[1] and shows[2] are the first and second show. In GUICalendar, each door prints its button
 * state and then its day.
 */
using Xunit;

/// <summary>
/// The calendar of the data file: six doors, the first two days before the server's start, so
/// door 3 is today's. Anna (level 10) has its HUD button.
/// </summary>
public class CalendarTests
{
    [Fact]
    public void TodaysDoorOpensWithItsReward()
    {
        // #2 picks the third door, day 3, which is today's.
        string screen = Player.Play(true, GiftTests.Concat(FriendTests.AsAnna, "click Calendar_1.OnClickButton", "show", "click GUICalendar.OnClickDoor#2", "show"));

        string[] shows = screen.Split("== windows");
        string calendar = StartTests.Window(shows[1], "GUICalendar");
        Assert.Contains("doorPrefab(Clone) (button): enabled\n  doorPrefab(Clone): 3\n  doorPrefab(Clone) (button): disabled\n  doorPrefab(Clone): 4", calendar);
        string opened = StartTests.Window(shows[2], "GUICalendar");
        Assert.Contains("doorPrefab(Clone) (button): disabled\n  doorPrefab(Clone): 3", opened);
        Assert.Contains("spriteIcon (sprite): Diamant\n  labelCount: 3", opened);
        // Anna's 150 diamonds plus the door's 3 make 153.
        Assert.Contains("labelCoins: 153", StartTests.Window(shows[2], "GUIActionBar"));
    }

    [Fact]
    public void TodaysDoorOpensOnceAPastDoorForDiamondsAFutureDoorNot()
    {
        string screen = Player.Play(true, GiftTests.Concat(FriendTests.AsAnna, "click Calendar_1.OnClickButton", "click GUICalendar.OnClickDoor#2",
            "click GUICalendar.OnClickDoor#2", "click GUICalendar.OnClickDoor#3", "click GUICalendar.OnClickDoor", "show",
            "click GUICalendarPremiumOpen.OnClickOpen", "show"));

        string[] shows = screen.Split("== windows");
        // The second click on door 3 and the click on the future door 4 are each refused. Plain
        // OnClickDoor is the door of day 1, which asks for diamonds.
        Assert.Contains("button doorPrefab(Clone) is disabled\nbutton doorPrefab(Clone) is disabled", shows[0].Replace("\r", ""));
        Assert.Contains("labelDescription: Open the door of day 1 for diamonds?\n  labelCost: 5", StartTests.Window(shows[1], "GUICalendarPremiumOpen"));
        string hud = StartTests.Window(shows[2], "GUIActionBar");
        // 150 diamonds, plus 3 from today's door, minus 5 for day 1, gives 148. Money rises from
        // Anna's 8,000 to 8,200 through day 1's door.
        Assert.Contains("labelMoney: 8,200", hud);
        Assert.Contains("labelCoins: 148", hud);
        Assert.Contains("doorPrefab(Clone) (button): disabled\n  doorPrefab(Clone): 1", StartTests.Window(shows[2], "GUICalendar"));
    }
}
