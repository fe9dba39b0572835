// Part of the stand-in for the game's server: the guilds, their members, cash, storeroom, board and
// contests, kept in memory; the guild rules and the other players' guilds of gamedata.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>A guild level: the guild points it starts at and the members it holds.</summary>
    public class GuildLevel
    {
        public int Level;
        public int Points;
        public int Members;
    }

    /// <summary>A donation target: reach the amount within the time, then the buff may be started.</summary>
    public class GuildDonationTarget
    {
        public int ID;
        public string TargetType;
        public int TargetAmount;
        public int TargetTime;
        public string BuffType;
        public double BuffAmount;
        public int BuffTime;
    }

    /// <summary>A storeroom slot of every guild: free when its price is 0, else bought from the guild's money or coins.</summary>
    public class GuildStorageSlotType
    {
        public bool IsHC;
        public int UnlockPrice;
    }

    /// <summary>A storeroom slot level: its capacity and what the upgrade to it costs.</summary>
    public class GuildStorageLevel
    {
        public int Capacity;
        public int Money;
        public int Coins;
    }

    public class GuildKudosReward
    {
        public int ID;
        public int PointsNeed;
        public string RewardType;
        public int RewardAmount;
        public int RewardConfigID;
    }

    /// <summary>An achievement counts one value of the guild: "members", "level" or "contestWins".</summary>
    public class GuildAchievement
    {
        public int ID;
        public string Name;
        public string Type;
        public int Level;
        public int Target;
        public int Money;
        public int Coins;
        public int Points;
        public int MemberPoints;
    }

    public class GuildContestType
    {
        public int ID;
        public int ItemID;
        public int Tier;
    }

    public class GuildContestBuff
    {
        public int ID;
        public int Price;
        /// <summary>"money" or "coins" of the guild's cash.</summary>
        public string Type;
        public double MultiPoints;
        public double MultiMemberPoints;
    }

    /// <summary>What a rank pays at the end of a season: guild points, and kudos to each member.</summary>
    public class GuildContestReward
    {
        public int GuildXP;
        public int MemberPoints;
    }

    /// <summary>
    /// The contests run in seasons of SeasonLength seconds; every contest of the list runs for the
    /// whole season. The server starts in season FirstSeason, begun SeasonStartedAgo seconds before.
    /// </summary>
    public class GuildContestConfig
    {
        public int FirstSeason;
        public int SeasonLength;
        public int SeasonStartedAgo;
        public int GuildsPerPage;
        public List<GuildContestType> Contests;
        public List<GuildContestBuff> Buffs;
        /// <summary>By rank; the last entry pays every rank after it.</summary>
        public List<GuildContestReward> Rewards;
    }

    public class GuildConfig
    {
        /// <summary>The text of the mails that bring an invitation and an application.</summary>
        public string InvitationText;
        public string ApplicationText;
        public int CreationMoney;
        public int CreationCoins;
        /// <summary>Kudos for each unit of money and coins donated.</summary>
        public int KudosPerMoney;
        public int KudosPerCoin;
        public int GuildsPerPage;
        public int LogsPerPage;
        public List<GuildLevel> Levels;
        /// <summary>The prices of the member slots a guild may buy, in order, from its money and its coins.</summary>
        public List<int> SlotPricesMoney;
        public List<int> SlotPricesCoins;
        public List<GuildDonationTarget> DonationTargets;
        public List<GuildStorageSlotType> StorageSlots;
        public List<GuildStorageLevel> StorageLevels;
        public List<GuildKudosReward> KudosRewards;
        public List<GuildAchievement> Achievements;
        public GuildContestConfig Contests;

        public GuildLevel LevelFor(int points)
        {
            return Levels.Last(obj => obj.Points <= points);
        }
    }

    public partial class Config
    {
        private GuildConfig guild;

        /// <summary>The guild rules: "guildConfig" of the data file.</summary>
        public GuildConfig Guild => guild ?? (guild = Data["guildConfig"].ToObject<GuildConfig>());

        /// <summary>A value of the item's entry the typed item leaves out (kudosReward, guildTrashReward).</summary>
        public double ItemValue(int itemID, string key)
        {
            JToken item = Data["items"].FirstOrDefault(obj => (int)obj["id"] == itemID);
            return item?[key] == null ? 0 : (double)item[key];
        }
    }

    public class GuildMember
    {
        public int ID;
        public int UserID;
        /// <summary>1 leader, 2 deputy, 3 member, 4 junior.</summary>
        public int Role;
        /// <summary>Kudos earned in the guild.</summary>
        public int Points;
        public long Joined;
        /// <summary>Items of the running contest's kind given to the storeroom during the contest.</summary>
        public int ContestItems;
        public HashSet<int> RewardsTaken = new HashSet<int>();
        /// <summary>A contest of the guild ended that the member has not seen the result of.</summary>
        public bool ResultUnseen;
    }

    public class GuildStorageSlot
    {
        public int ID;
        public bool Unlocked;
        public int Level = 1;
        public int ItemID;
        public int Amount;
    }

    public class GuildShout
    {
        public int ID;
        public int UserID;
        public string Body;
        public bool Pinned;
        public long Time;
    }

    public class GuildLog
    {
        public int ID;
        public int UserID;
        public string Action;
        public string ActionDetail = string.Empty;
        public int Money;
        public int Coins;
        public int ItemID;
        public int ItemAmount;
        public int Points;
        /// <summary>Unix seconds; in the data file, the seconds ago.</summary>
        [JsonProperty("ago")] public long Time;
    }

    /// <summary>A guild's part in a season's contest: the contest chosen, its items given and the buff bought.</summary>
    public class GuildContestEntry
    {
        public int ID;
        public int ContestID;
        public int Season;
        public int Points;
        public int BuffID;
        /// <summary>Set when the season has ended.</summary>
        public int Rank;
    }

    /// <summary>
    /// An application to an invite-only guild, or an invitation of a guild to a player. Each comes
    /// by mail; the request is known by its first mail's id.
    /// </summary>
    public class GuildRequest
    {
        public int ID;
        public int GuildID;
        public int UserID;
        public List<int> MailIDs = new List<int>();
    }

    public class Guild
    {
        public int ID;
        public string Name;
        public string Description = string.Empty;
        public string Language;
        public int MinLevel = 1;
        public bool InviteOnly;
        /// <summary>Guild points (experience); the level follows from them.</summary>
        public int Points;
        public int ContestWins;
        public int Money;
        public int Coins;
        public int SlotsMoneyBought;
        public int SlotsCoinsBought;
        public List<GuildMember> Members = new List<GuildMember>();

        /// <summary>The running donation target (0: none), when it ends and what was given toward it.</summary>
        public int TargetID;
        public long TargetEnds;
        public int TargetCurrent;
        public string BuffType = string.Empty;
        public double BuffAmount = 1;
        public long BuffEnds;

        public List<GuildStorageSlot> Storage = new List<GuildStorageSlot>();
        public List<GuildShout> Shouts = new List<GuildShout>();
        public List<GuildLog> Logs = new List<GuildLog>();
        /// <summary>The contests of this and past seasons, the newest last.</summary>
        public List<GuildContestEntry> Contests = new List<GuildContestEntry>();

        public GuildMember Member(int userID)
        {
            return Members.Find(obj => obj.UserID == userID);
        }
    }

    /// <summary>A guild of the data file, with its members, storeroom, board and log as they are at the start.</summary>
    public class DataGuildEntry
    {
        public class MemberEntry
        {
            public int UserID;
            public int Role;
            public int Points;
            public int JoinedAgo;
        }

        public class ShoutEntry
        {
            public int UserID;
            public string Body;
            public bool Pinned;
            public int Ago;
        }

        public int ID;
        public string Name;
        public string Description;
        public string Language;
        public int MinLevel;
        public bool InviteOnly;
        public int Points;
        public int ContestWins;
        public int Money;
        public int Coins;
        public List<MemberEntry> Members;
        public List<ItemAmount> Storage = new List<ItemAmount>();
        public List<ShoutEntry> Shouts = new List<ShoutEntry>();
        public List<GuildLog> Logs = new List<GuildLog>();
        /// <summary>The contest of the running season the guild takes part in, and its items given.</summary>
        public GuildContestEntry Contest;
        /// <summary>Players who applied to it, and players its leader invited (Server.AddDataGuilds mails them).</summary>
        public List<int> Applicants = new List<int>();
        public List<int> Invited = new List<int>();
    }

    /// <summary>
    /// All guilds, the applications and invitations, the contest season, and the running ids.
    /// </summary>
    public class Guilds
    {
        private readonly GuildConfig config;
        private readonly Func<long> now;
        private int nextGuildID = 1;
        private int nextID = 1;

        public readonly List<Guild> List = new List<Guild>();
        public readonly List<GuildRequest> Applications = new List<GuildRequest>();
        public readonly List<GuildRequest> Invitations = new List<GuildRequest>();
        public int Season;
        public long SeasonStart;

        public Guilds(Config config, Func<long> now)
        {
            this.config = config.Guild;
            this.now = now;
            Season = this.config.Contests.FirstSeason;
            SeasonStart = now() - this.config.Contests.SeasonStartedAgo;
            foreach (DataGuildEntry entry in config.Data["guilds"].ToObject<List<DataGuildEntry>>())
            {
                nextGuildID = entry.ID;
                Guild guild = New(entry.Name, entry.Language, entry.InviteOnly);
                guild.Description = entry.Description;
                guild.MinLevel = entry.MinLevel;
                guild.Points = entry.Points;
                guild.ContestWins = entry.ContestWins;
                guild.Money = entry.Money;
                guild.Coins = entry.Coins;
                foreach (DataGuildEntry.MemberEntry member in entry.Members)
                {
                    guild.Members.Add(new GuildMember { ID = NextID(), UserID = member.UserID, Role = member.Role, Points = member.Points, Joined = now() - member.JoinedAgo });
                }
                for (int i = 0; i < entry.Storage.Count; i++)
                {
                    guild.Storage[i].Unlocked = true;
                    guild.Storage[i].ItemID = entry.Storage[i].ItemID;
                    guild.Storage[i].Amount = entry.Storage[i].Amount;
                }
                foreach (DataGuildEntry.ShoutEntry shout in entry.Shouts)
                {
                    guild.Shouts.Add(new GuildShout { ID = NextID(), UserID = shout.UserID, Body = shout.Body, Pinned = shout.Pinned, Time = now() - shout.Ago });
                }
                foreach (GuildLog log in entry.Logs)
                {
                    log.ID = NextID();
                    log.Time = now() - log.Time;
                    guild.Logs.Add(log);
                }
                if (entry.Contest != null)
                {
                    entry.Contest.ID = NextID();
                    entry.Contest.Season = Season;
                    guild.Contests.Add(entry.Contest);
                }
            }
            nextGuildID = Math.Max(nextGuildID, 100);
        }

        /// <summary>A new guild: level 1, the free storeroom slots open.</summary>
        public Guild New(string name, string language, bool inviteOnly)
        {
            Guild guild = new Guild { ID = nextGuildID++, Name = name, Language = language, InviteOnly = inviteOnly };
            foreach (GuildStorageSlotType type in config.StorageSlots)
            {
                guild.Storage.Add(new GuildStorageSlot { ID = guild.Storage.Count + 1, Unlocked = type.UnlockPrice == 0 });
            }
            List.Add(guild);
            return guild;
        }

        public int NextID()
        {
            return nextID++;
        }

        public Guild Of(Player player)
        {
            return List.Find(obj => obj.Member(player.ID) != null);
        }

        public Guild Find(int id)
        {
            return List.Find(obj => obj.ID == id);
        }

        public long SeasonEnd => SeasonStart + config.Contests.SeasonLength;

        public GuildLevel Level(Guild guild)
        {
            return config.LevelFor(guild.Points);
        }

        public int MemberMaximum(Guild guild)
        {
            return Level(guild).Members + guild.SlotsMoneyBought + guild.SlotsCoinsBought;
        }

        /// <summary>The guild's contest of the running season, or null.</summary>
        public GuildContestEntry Contest(Guild guild)
        {
            return guild.Contests.Find(obj => obj.Season == Season);
        }

        /// <summary>The guilds in a season's contests, the most items given first.</summary>
        public List<Guild> Ranking(int season)
        {
            return List.Where(obj => obj.Contests.Exists(entry => entry.Season == season))
                .OrderByDescending(obj => obj.Contests.Find(entry => entry.Season == season).Points)
                .ThenBy(obj => obj.ID)
                .ToList();
        }

        public GuildContestReward Reward(int rank)
        {
            List<GuildContestReward> rewards = config.Contests.Rewards;
            return rewards[Math.Min(rank, rewards.Count) - 1];
        }

        /// <summary>
        /// Ends the seasons that are over. Each guild in the contest gets its rank's points (times
        /// the buff bought), each member the rank's kudos, the first a contest won; the members
        /// are told once they ask. The next season starts where the last ended.
        /// </summary>
        public void EndSeasons()
        {
            while (now() >= SeasonEnd)
            {
                List<Guild> ranking = Ranking(Season);
                for (int i = 0; i < ranking.Count; i++)
                {
                    Guild guild = ranking[i];
                    GuildContestEntry entry = Contest(guild);
                    GuildContestBuff buff = config.Contests.Buffs.Find(obj => obj.ID == entry.BuffID);
                    GuildContestReward reward = Reward(i + 1);
                    entry.Rank = i + 1;
                    guild.Points += (int)(reward.GuildXP * (buff?.MultiPoints ?? 1));
                    guild.ContestWins += i == 0 ? 1 : 0;
                    foreach (GuildMember member in guild.Members)
                    {
                        member.Points += (int)(reward.MemberPoints * (buff?.MultiMemberPoints ?? 1));
                        member.ContestItems = 0;
                        member.ResultUnseen = true;
                    }
                    Log(guild, guild.Members.Find(obj => obj.Role == 1).UserID, "constestEnd");
                }
                SeasonStart = SeasonEnd;
                Season++;
            }
        }

        public void Log(Guild guild, int userID, string action, Action<GuildLog> details = null)
        {
            GuildLog log = new GuildLog { ID = NextID(), UserID = userID, Action = action, Time = now() };
            details?.Invoke(log);
            guild.Logs.Add(log);
        }

        public static string Date(long unixSeconds)
        {
            return DateTimeOffset.FromUnixTimeSeconds(unixSeconds).UtcDateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
