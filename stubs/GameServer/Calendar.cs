// Part of the stand-in for the game's server: the calendar, one door a day.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// The data file's "calendar": one door a day, the first StartedDaysAgo days before the
    /// server's start. Today's door opens for free, an earlier one for OpenOldCost diamonds.
    /// </summary>
    public class CalendarData
    {
        public int ID;
        public int Rows;
        public int Lines;
        public int StartedDaysAgo;
        public int OpenOldCost;
        public string BackgroundPicture;
        public string ForegroundPicture;
        public List<CalendarDoor> Doors;
    }

    public class CalendarDoor
    {
        public int Number;
        public int Day;
        public int PositionX;
        public int PositionY;
        public int Size;
        public int Money;
        public int Coins;
        public int Points;
        public List<ItemAmount> Items = new List<ItemAmount>();
    }

    public partial class Player
    {
        public HashSet<int> CalendarDoorsOpened = new HashSet<int>();
    }

    public partial class Server
    {
        /// <summary>The server's start, from which the calendar's days count.</summary>
        private long? calendarStart;

        #region Calendar

        private CalendarData Calendar()
        {
            return config.Data["calendar"].ToObject<CalendarData>();
        }

        /// <summary>
        /// The number of today's door; past the last door the calendar is over.
        /// </summary>
        private int CalendarToday(CalendarData calendar)
        {
            calendarStart = calendarStart ?? now();
            return calendar.StartedDaysAgo + (int)((now() - calendarStart.Value) / 86400) + 1;
        }

        /// <summary>
        /// The running calendar for the status ("activeCalendars"); the game then asks for its
        /// overview.
        /// </summary>
        private void AddCalendarStatus(JObject reply)
        {
            CalendarData calendar = Calendar();
            if (CalendarToday(calendar) <= calendar.Doors.Count)
            {
                reply["activeCalendars"] = new JArray { calendar.ID };
            }
        }

        [Request("event__getCalendarOverview")]
        private JObject GetCalendarOverview(Player player, JObject data)
        {
            CalendarData calendar = Calendar();
            int today = CalendarToday(calendar);
            JArray doors = new JArray();
            foreach (CalendarDoor door in calendar.Doors)
            {
                doors.Add(new JObject
                {
                    ["number"] = door.Number,
                    ["open"] = player.CalendarDoorsOpened.Contains(door.Number) ? 1 : 0,
                    ["positionX"] = door.PositionX,
                    ["positionY"] = door.PositionY,
                    ["size"] = door.Size,
                    ["day"] = door.Day
                });
            }
            return new JObject
            {
                ["calendarID"] = calendar.ID,
                ["currentNumber"] = today,
                ["calendarRows"] = calendar.Rows,
                ["calendarLines"] = calendar.Lines,
                ["remainingTime"] = calendarStart.Value + (calendar.Doors.Count - calendar.StartedDaysAgo) * 86400L - now(),
                ["backgroundPicture"] = calendar.BackgroundPicture,
                ["foregroundPicture"] = calendar.ForegroundPicture,
                ["openOldCost"] = calendar.OpenOldCost,
                ["calendarDays"] = doors,
                ["showRealDate"] = 0,
                ["month"] = string.Empty
            };
        }

        /// <summary>
        /// Today's door, once.
        /// </summary>
        [Request("event__getTodaysCalendarGift")]
        private JObject GetTodaysCalendarGift(Player player, JObject data)
        {
            CalendarData calendar = Calendar();
            return OpenCalendarDoor(player, calendar, CalendarToday(calendar), 0);
        }

        /// <summary>
        /// A door before today that is still shut, for diamonds.
        /// </summary>
        [Request("event__buyOldCalendarGift")]
        private JObject BuyOldCalendarGift(Player player, JObject data)
        {
            CalendarData calendar = Calendar();
            int door = (int)data["doorID"];
            return door < CalendarToday(calendar) ? OpenCalendarDoor(player, calendar, door, calendar.OpenOldCost) : null;
        }

        /// <summary>
        /// The door's reward goes to the player; a door already open, or too few diamonds, are
        /// refused. The reply names the door opened ("currentNumber").
        /// </summary>
        private JObject OpenCalendarDoor(Player player, CalendarData calendar, int number, int cost)
        {
            CalendarDoor door = calendar.Doors.Find(obj => obj.Number == number);
            if (door == null || player.CalendarDoorsOpened.Contains(number) || player.Coins < cost)
            {
                return null;
            }

            player.CalendarDoorsOpened.Add(number);
            player.Coins += door.Coins - cost;
            player.Money += door.Money;
            AddPoints(player, door.Points);
            return WithPlayer(player, new JObject
            {
                ["currentNumber"] = number,
                ["itemChanges"] = GiveItems(player, door.Items)
            });
        }

        #endregion
    }
}
