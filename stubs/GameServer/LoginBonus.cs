// Part of the stand-in for the game's server: the daily login bonus (a slot machine) and the reward for coming back after days away.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// The data file's "loginBonus": once a day, from the day after the first login, a prize of
    /// Prizes times one of Factors (15 is 1.5); every DiamondDay-th day in a row the "coin" prize.
    /// The players of AbsentDays (by id) come back after that many days and get AbsenceMoney a day
    /// as a gift.
    /// </summary>
    public class LoginBonusConfig
    {
        public List<LoginPrize> Prizes;
        public List<int> Factors;
        public int DiamondDay;
        public int AbsenceMoney;
        public Dictionary<int, int> AbsentDays = new Dictionary<int, int>();
    }

    /// <summary>Type is money, coin or item.</summary>
    public class LoginPrize
    {
        public string Type;
        public int ItemID;
        public int Amount;
    }

    public partial class Player
    {
        /// <summary>The day (days since 1970) from which the next bonus is due.</summary>
        public long? BonusDueDay;
        public long BonusLastDay;
        public int BonusStreak;
        /// <summary>Today's drawn prize and factor until claimed; -1: none drawn.</summary>
        public int BonusPrize = -1;
        public int BonusFactor;
        public int AbsentDays;
    }

    public partial class Server
    {
        #region Login bonus

        private LoginBonusConfig LoginBonus()
        {
            return config.Data["loginBonus"].ToObject<LoginBonusConfig>();
        }

        private bool LoginBonusDue(Player player)
        {
            long today = now() / 86400;
            player.BonusDueDay = player.BonusDueDay ?? today + 1;
            return today >= player.BonusDueDay;
        }

        /// <summary>
        /// The days in a row with today, and the prize drawn for today (once, kept until claimed).
        /// </summary>
        private int LoginBonusStreak(Player player)
        {
            long today = now() / 86400;
            int streak = player.BonusLastDay == today - 1 ? player.BonusStreak + 1 : 1;
            if (player.BonusPrize < 0)
            {
                LoginBonusConfig bonus = LoginBonus();
                Random random = new Random(player.ID * 1000 + player.BonusStreak);
                List<int> drawable = Enumerable.Range(0, bonus.Prizes.Count).Where(i => (bonus.Prizes[i].Type == "coin") == (streak % bonus.DiamondDay == 0)).ToList();
                player.BonusPrize = drawable[random.Next(drawable.Count)];
                player.BonusFactor = bonus.Factors[random.Next(bonus.Factors.Count)];
            }
            return streak;
        }

        /// <summary>
        /// The reels: every prize, today's with its amount times the factor ("isPrize"), the
        /// factors, and the days until the diamond prize. Nothing while no bonus is due.
        /// </summary>
        [Request("user__loadDailyLoginBonus")]
        private JObject LoadDailyLoginBonus(Player player, JObject data)
        {
            if (!LoginBonusDue(player))
            {
                return new JObject();
            }
            LoginBonusConfig bonus = LoginBonus();
            int streak = LoginBonusStreak(player);
            JArray prizes = new JArray();
            for (int i = 0; i < bonus.Prizes.Count; i++)
            {
                LoginPrize prize = bonus.Prizes[i];
                prizes.Add(new JObject
                {
                    ["amount"] = i == player.BonusPrize ? prize.Amount * player.BonusFactor / 10 : prize.Amount,
                    ["isPrize"] = i == player.BonusPrize,
                    ["type"] = prize.Type,
                    ["itemId"] = prize.ItemID
                });
            }
            return new JObject
            {
                ["priceList"] = prizes,
                ["possibleBaseFactors"] = new JArray(bonus.Factors),
                ["prizeBasicFactor"] = player.BonusFactor.ToString(),
                ["daysTillCoin"] = (bonus.DiamondDay - streak % bonus.DiamondDay) % bonus.DiamondDay
            };
        }

        /// <summary>
        /// Today's prize goes to the player, once a day; the next is due tomorrow.
        /// </summary>
        [Request("user__claimDailyLoginBonus")]
        private JObject ClaimDailyLoginBonus(Player player, JObject data)
        {
            if (!LoginBonusDue(player))
            {
                return null;
            }
            int streak = LoginBonusStreak(player);
            LoginPrize prize = LoginBonus().Prizes[player.BonusPrize];
            int amount = prize.Amount * player.BonusFactor / 10;
            JArray changes = new JArray();
            if (prize.Type == "money")
            {
                player.Money += amount;
            }
            else if (prize.Type == "coin")
            {
                player.Coins += amount;
            }
            else
            {
                player.AddItem(prize.ItemID, amount);
                changes.Add(ItemChange(player, prize.ItemID, amount));
            }

            long today = now() / 86400;
            player.BonusStreak = streak;
            player.BonusLastDay = today;
            player.BonusDueDay = today + 1;
            player.BonusPrize = -1;
            return WithPlayer(player, new JObject { ["itemChanges"] = changes });
        }

        /// <summary>
        /// A player back after days away finds money for each day as a gift ("returnGiftMoney").
        /// </summary>
        private void AddAbsenceReward(Player player, JObject reply)
        {
            if (player.AbsentDays > 0)
            {
                int money = player.AbsentDays * LoginBonus().AbsenceMoney;
                player.AbsentDays = 0;
                AddGift(player, new Gift { Money = money });
                reply["returnGiftMoney"] = money;
            }
        }

        #endregion
    }
}
