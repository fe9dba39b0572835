// Part of the stand-in for the game's server: the guild requests (founding, joining, members,
// donations, board and log, storeroom, contests, kudos rewards).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The guild building's type, as the game names it (GuildManager.GuildBuildingID).</summary>
        private const int GuildBuildingType = 219;

        private Guilds guildData;

        /// <summary>The guilds; a season that is over ends first.</summary>
        private Guilds Guilds
        {
            get
            {
                guildData.EndSeasons();
                return guildData;
            }
        }

        /// <summary>The guilds of the data file; their applications and invitations arrive by mail.</summary>
        private void AddDataGuilds()
        {
            guildData = new Guilds(config, now);
            foreach (DataGuildEntry entry in config.Data["guilds"].ToObject<List<DataGuildEntry>>())
            {
                Guild guild = guildData.Find(entry.ID);
                entry.Applicants.ForEach(userID => Apply(guild, PlayerByID(userID)));
                entry.Invited.ForEach(userID => Invite(guild, PlayerByID(guild.Members.Find(obj => obj.Role == 1).UserID), PlayerByID(userID)));
            }
        }

        /// <summary>An application goes by mail from the applicant to the guild's leader and deputies.</summary>
        private void Apply(Guild guild, Player applicant)
        {
            GuildRequest application = new GuildRequest { GuildID = guild.ID, UserID = applicant.ID };
            foreach (GuildMember leader in guild.Members.Where(obj => obj.Role <= 2))
            {
                Post(applicant, PlayerByID(leader.UserID), "new_guild_application_header|" + guild.Name, config.Guild.ApplicationText);
                application.MailIDs.Add(mails[mails.Count - 1].ID);
            }
            application.ID = application.MailIDs[0];
            guildData.Applications.Add(application);
        }

        /// <summary>An invitation goes by mail from the inviting member to the player.</summary>
        private void Invite(Guild guild, Player from, Player invited)
        {
            Post(from, invited, "new_guild_invitation_header|" + guild.Name, config.Guild.InvitationText);
            int mailID = mails[mails.Count - 1].ID;
            guildData.Invitations.Add(new GuildRequest { ID = mailID, GuildID = guild.ID, UserID = invited.ID, MailIDs = { mailID } });
        }

        private static JObject Warning(string warning)
        {
            return new JObject { ["warning"] = warning };
        }

        /// <summary>The answer to a player without a guild; the game drops the guild it holds.</summary>
        private static JObject NoGuild()
        {
            return Warning("no guild membership");
        }

        #region Founding and finding

        [Request("guild__getGuildCreationCost")]
        private JObject GetGuildCreationCost(Player player, JObject data)
        {
            return new JObject { ["guildCreationMoney"] = config.Guild.CreationMoney, ["guildCreationCoins"] = config.Guild.CreationCoins };
        }

        /// <summary>
        /// Founds a guild paid with money or coins; the founder leads it. A taken name (in any case),
        /// a founder already in a guild, or too little money or coins is refused.
        /// </summary>
        [Request("guild__createGuild")]
        private JObject CreateGuild(Player player, JObject data)
        {
            string name = (string)data["name"];
            bool coins = (string)data["payType"] == "coins";
            if (Guilds.Of(player) != null)
            {
                return Warning("already in a guild");
            }
            if (Guilds.List.Exists(obj => string.Equals(obj.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                return Warning("name already in use");
            }
            if (coins ? player.Coins < config.Guild.CreationCoins : player.Money < config.Guild.CreationMoney)
            {
                return Warning(coins ? "not enough coins" : "not enough money");
            }

            if (coins)
            {
                player.Coins -= config.Guild.CreationCoins;
            }
            else
            {
                player.Money -= config.Guild.CreationMoney;
            }
            Guild guild = Guilds.New(name, (string)data["language"], (int)data["inviteOnly"] == 1);
            guild.Description = (string)data["description"] ?? string.Empty;
            guild.MinLevel = Math.Max(1, (int)data["level"]);
            guild.Members.Add(new GuildMember { ID = Guilds.NextID(), UserID = player.ID, Role = 1, Joined = now() });
            Guilds.Log(guild, player.ID, "join", log => log.ActionDetail = player.Name);
            return WithPlayer(player, new JObject { ["guildCreated"] = guild.ID });
        }

        /// <summary>A page of all guilds, the most guild points first.</summary>
        [Request("guild__listGuilds")]
        private JObject ListGuilds(Player player, JObject data)
        {
            return GuildPage(Ranking(), (int)data["page"]);
        }

        /// <summary>The guilds whose name holds the keyword; none found is a warning alone, so the list shown stays.</summary>
        [Request("guild__findGuildByKeyword")]
        private JObject FindGuildByKeyword(Player player, JObject data)
        {
            string keyword = (string)data["keyword"];
            List<Guild> found = Ranking().Where(obj => obj.Name.IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            return found.Count == 0 ? Warning("no guild found") : GuildPage(found, (int)data["page"]);
        }

        /// <summary>The page of the list that holds the player's guild.</summary>
        [Request("guild__findMyGuild")]
        private JObject FindMyGuild(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            return new JObject { ["page"] = Ranking().IndexOf(guild) / config.Guild.GuildsPerPage + 1 };
        }

        private List<Guild> Ranking()
        {
            return Guilds.List.OrderByDescending(obj => obj.Points).ThenBy(obj => obj.ID).ToList();
        }

        private JObject GuildPage(List<Guild> guilds, int page)
        {
            List<Guild> ranking = Ranking();
            int perPage = config.Guild.GuildsPerPage;
            JArray list = new JArray();
            foreach (Guild guild in guilds.Skip((Math.Max(page, 1) - 1) * perPage).Take(perPage))
            {
                list.Add(GuildEntry(guild, ranking.IndexOf(guild) + 1));
            }
            return new JObject { ["guilds"] = list, ["guildsPerPage"] = perPage, ["amountOfGuilds"] = guilds.Count };
        }

        private JObject GuildEntry(Guild guild, int rank)
        {
            GuildLevel level = Guilds.Level(guild);
            GuildLevel next = config.Guild.Levels.Find(obj => obj.Level == level.Level + 1);
            return new JObject
            {
                ["id"] = guild.ID,
                ["name"] = guild.Name,
                ["rank"] = rank,
                ["description"] = guild.Description,
                ["language"] = guild.Language,
                ["memberMinlevel"] = guild.MinLevel,
                ["memberAmount"] = guild.Members.Count,
                ["memberMaximum"] = Guilds.MemberMaximum(guild),
                ["points"] = guild.Points,
                ["basePoints"] = level.Points,
                ["targetPoints"] = next?.Points ?? guild.Points + 1,
                ["level"] = level.Level,
                ["inviteOnly"] = guild.InviteOnly ? 1 : 0,
                ["contestWins"] = guild.ContestWins,
                ["achievementAmount"] = config.Guild.Achievements.Count(obj => AchievementAmount(guild, obj) >= obj.Target)
            };
        }

        [Request("guild__getGuildAchievements")]
        private JObject GetGuildAchievements(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            JArray list = new JArray();
            foreach (GuildAchievement achievement in config.Guild.Achievements)
            {
                list.Add(new JObject
                {
                    ["achievementId"] = achievement.ID,
                    ["currentAmount"] = AchievementAmount(guild, achievement),
                    ["targetAmount"] = achievement.Target,
                    ["name"] = achievement.Name,
                    ["level"] = achievement.Level,
                    ["type"] = achievement.Type,
                    ["special"] = 0,
                    ["rewards"] = new JObject
                    {
                        ["money"] = achievement.Money,
                        ["coins"] = achievement.Coins,
                        ["points"] = achievement.Points,
                        ["memberPoints"] = achievement.MemberPoints,
                        ["contestBuff"] = 0
                    }
                });
            }
            return new JObject { ["guildAchievements"] = list };
        }

        private int AchievementAmount(Guild guild, GuildAchievement achievement)
        {
            switch (achievement.Type)
            {
                case "members":
                    return guild.Members.Count;
                case "level":
                    return Guilds.Level(guild).Level;
                default:
                    return guild.ContestWins;
            }
        }

        #endregion

        #region Joining

        /// <summary>
        /// An open guild takes the player at once, as a junior ("members"); an invite-only one
        /// records the application and names its leaders to write to. Refused: a player in a guild,
        /// a full guild, too low a level, a second application.
        /// </summary>
        [Request("guild__applyForGuildMembership")]
        private JObject ApplyForGuildMembership(Player player, JObject data)
        {
            Guild guild = Guilds.Find((int)data["guildID"]);
            if (guild == null)
            {
                return Warning("guild not found");
            }
            if (Guilds.Of(player) != null)
            {
                return Warning("already in a guild");
            }
            if (guild.Members.Count >= Guilds.MemberMaximum(guild))
            {
                return Warning("member limit reached");
            }
            if (player.Level < guild.MinLevel)
            {
                return Warning("level too low");
            }
            if (guild.InviteOnly)
            {
                if (Guilds.Applications.Exists(obj => obj.GuildID == guild.ID && obj.UserID == player.ID))
                {
                    return Warning("invite already exists");
                }
                Apply(guild, player);
                JArray leaders = new JArray();
                foreach (GuildMember leader in guild.Members.Where(obj => obj.Role <= 2))
                {
                    leaders.Add(new JObject { ["username"] = PlayerByID(leader.UserID).Name });
                }
                return new JObject { ["warning"] = "guild is invite only", ["writeMessage"] = leaders };
            }
            return new JObject { ["members"] = Join(guild, player) };
        }

        /// <summary>The player joins as a junior; answers the guild's member count.</summary>
        private int Join(Guild guild, Player player)
        {
            guild.Members.Add(new GuildMember { ID = Guilds.NextID(), UserID = player.ID, Role = 4, Joined = now() });
            Guilds.Applications.RemoveAll(obj => obj.UserID == player.ID);
            Guilds.Invitations.RemoveAll(obj => obj.UserID == player.ID);
            Guilds.Log(guild, player.ID, "join", log => log.ActionDetail = player.Name);
            return guild.Members.Count;
        }

        /// <summary>
        /// The invited player joins, and the invitation's mail is gone; refused when the guild is full
        /// or the invitation is gone.
        /// </summary>
        [Request("guild__acceptGuildInvitation")]
        private JObject AcceptGuildInvitation(Player player, JObject data)
        {
            GuildRequest invitation = Guilds.Invitations.Find(obj => obj.MailIDs.Contains((int)data["invitationID"]) && obj.UserID == player.ID);
            Guild guild = invitation == null ? null : Guilds.Find(invitation.GuildID);
            if (guild == null)
            {
                return Warning("invitation not found");
            }
            if (Guilds.Of(player) != null)
            {
                return Warning("already in a guild");
            }
            if (guild.Members.Count >= Guilds.MemberMaximum(guild))
            {
                return Warning("member limit reached");
            }
            Delete(player, (int)data["messageID"]);
            return new JObject { ["members"] = Join(guild, player) };
        }

        /// <summary>
        /// A leader or deputy takes an applicant in; refused when the guild is full or the applicant
        /// has joined another guild meanwhile.
        /// </summary>
        [Request("guild__acceptGuildApplicant")]
        private JObject AcceptGuildApplicant(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            GuildRequest application = Guilds.Applications.Find(obj => obj.MailIDs.Contains((int)data["applicationID"]) && obj.GuildID == guild.ID);
            Player applicant = application == null ? null : PlayerByID(application.UserID);
            if (applicant == null || guild.Member(player.ID).Role > 2 || Guilds.Of(applicant) != null)
            {
                return Warning("application not valid");
            }
            if (guild.Members.Count >= Guilds.MemberMaximum(guild))
            {
                return Warning("member limit reached");
            }
            Delete(player, (int)data["applicationID"]);
            return new JObject { ["members"] = Join(guild, applicant) };
        }

        /// <summary>
        /// Invites a player (members and above, not juniors). Refused: the player is in a guild, has
        /// no guild building, is invited already, or the invitations would outnumber the free places.
        /// </summary>
        [Request("guild__inviteToGuild")]
        private JObject InviteToGuild(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            Player invited = PlayerByID((int)data["userID"]);
            if (invited == null || guild.Member(player.ID).Role > 3)
            {
                return Warning("not allowed");
            }
            if (Guilds.Of(invited) != null)
            {
                return Warning("user has guild");
            }
            if (!invited.Structures.Exists(obj => obj.Type == GuildBuildingType))
            {
                return Warning("no guild building");
            }
            if (Guilds.Invitations.Exists(obj => obj.GuildID == guild.ID && obj.UserID == invited.ID))
            {
                return Warning("invite already exists");
            }
            if (Guilds.Invitations.Count(obj => obj.GuildID == guild.ID) >= Guilds.MemberMaximum(guild) - guild.Members.Count)
            {
                return Warning("invitation limit reached");
            }
            Invite(guild, player, invited);
            return new JObject { ["invited"] = invited.ID };
        }

        /// <summary>Players whose name holds the text, for an invitation ("list", as the player search).</summary>
        [Request("guild__searchNewGuildMembers")]
        private JObject SearchNewGuildMembers(Player player, JObject data)
        {
            string name = (string)data["playerName"] ?? string.Empty;
            JArray list = new JArray();
            foreach (Player found in players.Values.Where(obj => obj != player && obj.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0).OrderBy(obj => obj.ID))
            {
                list.Add(new JObject { ["id"] = found.ID, ["name"] = found.Name });
            }
            return new JObject { ["list"] = list };
        }

        #endregion

        #region The guild and its members

        /// <summary>
        /// The player's guild ("guilds", one entry), its members, member slots, cash and buff, and
        /// "contestFinished" while a contest result is unseen.
        /// </summary>
        [Request("guild__getGuildInfo")]
        private JObject GetGuildInfo(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            // A target whose time ran out unreached is over.
            GuildDonationTarget target = Target(guild);
            if (target != null && guild.TargetEnds <= now() && guild.TargetCurrent < target.TargetAmount)
            {
                guild.TargetID = 0;
                target = null;
            }

            JArray members = new JArray();
            GuildContestEntry contest = Guilds.Contest(guild);
            GuildContestType contestType = contest == null ? null : config.Guild.Contests.Contests.Find(obj => obj.ID == contest.ContestID);
            foreach (GuildMember member in guild.Members)
            {
                Player memberPlayer = PlayerByID(member.UserID);
                members.Add(new JObject
                {
                    ["id"] = member.ID,
                    ["userID"] = member.UserID,
                    ["guildID"] = guild.ID,
                    ["avatar"] = memberPlayer.Avatar,
                    ["level"] = memberPlayer.Level,
                    ["points"] = member.Points,
                    ["role"] = member.Role,
                    ["date"] = Guilds.Date(member.Joined),
                    ["username"] = memberPlayer.Name,
                    ["seconds_since_last_login"] = memberPlayer.LoginTime > 0 ? now() - memberPlayer.LoginTime : now() - member.Joined,
                    ["contestContribution"] = contest == null ? -1 : member.Joined > Guilds.SeasonStart ? -3 : member.ContestItems,
                    ["contestItem"] = contestType?.ItemID ?? 0
                });
            }

            JObject reply = new JObject
            {
                ["guilds"] = new JArray { GuildEntry(guild, Ranking().IndexOf(guild) + 1) },
                ["members"] = members,
                ["memberSlotInfo"] = new JObject
                {
                    ["possibleVCSlots"] = config.Guild.SlotPricesMoney.Count,
                    ["slotsVCBought"] = guild.SlotsMoneyBought,
                    ["nextSlotVCPrice"] = config.Guild.SlotPricesMoney.ElementAtOrDefault(guild.SlotsMoneyBought),
                    ["possibleHCSlots"] = config.Guild.SlotPricesCoins.Count,
                    ["slotsHCBought"] = guild.SlotsCoinsBought,
                    ["nextSlotHCPrice"] = config.Guild.SlotPricesCoins.ElementAtOrDefault(guild.SlotsCoinsBought)
                },
                ["guildCash"] = GuildCash(guild),
                ["guildBuff"] = new JObject
                {
                    ["buffEnd"] = Math.Max(0, guild.BuffEnds - now()),
                    ["buffAmount"] = guild.BuffAmount,
                    ["buffType"] = guild.BuffType
                }
            };
            if (guild.Member(player.ID).ResultUnseen)
            {
                reply["contestFinished"] = 1;
            }
            return reply;
        }

        private JObject GuildCash(Guild guild)
        {
            GuildDonationTarget target = Target(guild);
            return new JObject
            {
                ["money"] = guild.Money,
                ["coins"] = guild.Coins,
                ["targetId"] = guild.TargetID,
                ["targetType"] = target?.TargetType ?? string.Empty,
                ["targetAmount"] = target?.TargetAmount ?? 0,
                ["currentAmount"] = guild.TargetCurrent,
                ["targetEnd"] = target == null ? 0 : Math.Max(0, guild.TargetEnds - now())
            };
        }

        private GuildDonationTarget Target(Guild guild)
        {
            return config.Guild.DonationTargets.Find(obj => obj.ID == guild.TargetID);
        }

        /// <summary>
        /// What a role may do to another member's role: the leader anything, a deputy moves members
        /// and juniors between those two ranks; nobody changes the leader or himself.
        /// </summary>
        private static bool MayChange(GuildMember by, GuildMember member, int role)
        {
            if (by == member || member.Role == 1 || role < 1 || role > 4)
            {
                return false;
            }
            return by.Role == 1 || (by.Role == 2 && member.Role >= 3 && role >= 3);
        }

        /// <summary>Sets a member's role; a new leader makes the old one a deputy.</summary>
        [Request("guild__setGuildMemberRole")]
        private JObject SetGuildMemberRole(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            GuildMember me = guild.Member(player.ID);
            GuildMember member = guild.Members.Find(obj => obj.ID == (int)data["memberID"]);
            int role = (int)data["role"];
            if (member == null || !MayChange(me, member, role))
            {
                return Warning("not allowed");
            }
            if (role == 1)
            {
                me.Role = 2;
            }
            member.Role = role;
            Guilds.Log(guild, member.UserID, "rankChange");
            return new JObject { ["role"] = role };
        }

        /// <summary>Fires a member: the leader anyone, a deputy members and juniors.</summary>
        [Request("guild__fireGuildMember")]
        private JObject FireGuildMember(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            GuildMember me = guild.Member(player.ID);
            GuildMember member = guild.Members.Find(obj => obj.ID == (int)data["memberID"]);
            if (member == null || member == me || member.Role == 1 || !(me.Role == 1 || (me.Role == 2 && member.Role >= 3)))
            {
                return Warning("not allowed");
            }
            guild.Members.Remove(member);
            Guilds.Log(guild, player.ID, "kick", log => log.ActionDetail = PlayerByID(member.UserID).Name);
            return new JObject { ["fired"] = member.ID };
        }

        /// <summary>Leaves the guild; the leader must hand over first while others remain.</summary>
        [Request("guild__leaveGuild")]
        private JObject LeaveGuild(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            GuildMember me = guild.Member(player.ID);
            if (me.Role == 1 && guild.Members.Count > 1)
            {
                return Warning("leader must hand over");
            }
            guild.Members.Remove(me);
            Guilds.Log(guild, player.ID, "leave");
            if (guild.Members.Count == 0)
            {
                Guilds.List.Remove(guild);
            }
            return new JObject { ["guildLeave"] = true };
        }

        /// <summary>The leader deletes the guild once he is its only member.</summary>
        [Request("guild__deleteGuild")]
        private JObject DeleteGuild(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            if (guild.Member(player.ID).Role != 1 || guild.Members.Count > 1)
            {
                return Warning("not allowed");
            }
            Guilds.List.Remove(guild);
            Guilds.Applications.RemoveAll(obj => obj.GuildID == guild.ID);
            Guilds.Invitations.RemoveAll(obj => obj.GuildID == guild.ID);
            return new JObject { ["deleteGuild"] = true };
        }

        /// <summary>A leader or deputy buys the next member slot from the guild's money or coins.</summary>
        [Request("guild__buyGuildSlot")]
        private JObject BuyGuildSlot(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            bool coins = (bool)data["payViaPremium"];
            List<int> prices = coins ? config.Guild.SlotPricesCoins : config.Guild.SlotPricesMoney;
            int bought = coins ? guild.SlotsCoinsBought : guild.SlotsMoneyBought;
            if (guild.Member(player.ID).Role > 2 || bought >= prices.Count)
            {
                return Warning("not allowed");
            }
            if (!PayFromGuild(guild, coins, prices[bought]))
            {
                return Warning(coins ? "not enough coins" : "not enough money");
            }
            if (coins)
            {
                guild.SlotsCoinsBought++;
            }
            else
            {
                guild.SlotsMoneyBought++;
            }
            Guilds.Log(guild, player.ID, "expenditure", log => Spent(log, "memberSlot", coins, prices[bought]));
            return new JObject { ["memberMaximum"] = Guilds.MemberMaximum(guild) };
        }

        private static bool PayFromGuild(Guild guild, bool coins, int price)
        {
            if ((coins ? guild.Coins : guild.Money) < price)
            {
                return false;
            }
            if (coins)
            {
                guild.Coins -= price;
            }
            else
            {
                guild.Money -= price;
            }
            return true;
        }

        private static void Spent(GuildLog log, string detail, bool coins, int price)
        {
            log.ActionDetail = detail;
            log.Coins = coins ? price : 0;
            log.Money = coins ? 0 : price;
        }

        /// <summary>The settings a leader or deputy changes; each answers the guild's entry ("guilds").</summary>
        private JObject ChangeSettings(Player player, Action<Guild> change)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            if (guild.Member(player.ID).Role > 2)
            {
                return Warning("not allowed");
            }
            change(guild);
            return new JObject { ["guilds"] = new JArray { GuildEntry(guild, Ranking().IndexOf(guild) + 1) } };
        }

        [Request("guild__setGuildSlogan")]
        private JObject SetGuildSlogan(Player player, JObject data)
        {
            return ChangeSettings(player, guild => guild.Description = (string)data["slogan"]);
        }

        [Request("guild__setGuildMinimumLevel")]
        private JObject SetGuildMinimumLevel(Player player, JObject data)
        {
            return ChangeSettings(player, guild => guild.MinLevel = Math.Max(1, (int)data["minimumLevel"]));
        }

        [Request("guild__setGuildLanguage")]
        private JObject SetGuildLanguage(Player player, JObject data)
        {
            return ChangeSettings(player, guild => guild.Language = (string)data["language"]);
        }

        [Request("guild__setGuildAccess")]
        private JObject SetGuildAccess(Player player, JObject data)
        {
            return ChangeSettings(player, guild => guild.InviteOnly = (bool)data["inviteOnly"]);
        }

        #endregion

        #region Donations

        [Request("guild__getGuildDonationKudosRate")]
        private JObject GetGuildDonationKudosRate(Player player, JObject data)
        {
            return new JObject { ["DonationKudosrate"] = new JObject { ["money"] = config.Guild.KudosPerMoney, ["coins"] = config.Guild.KudosPerCoin } };
        }

        [Request("guild__getGuildDonationTargets")]
        private JObject GetGuildDonationTargets(Player player, JObject data)
        {
            JArray list = new JArray();
            foreach (GuildDonationTarget target in config.Guild.DonationTargets)
            {
                list.Add(new JObject
                {
                    ["id"] = target.ID,
                    ["targetAmount"] = target.TargetAmount,
                    ["targetTime"] = target.TargetTime,
                    ["targetType"] = target.TargetType,
                    ["buffTime"] = target.BuffTime,
                    ["buffType"] = target.BuffType,
                    ["buffAmount"] = target.BuffAmount
                });
            }
            return new JObject { ["donationTargets"] = list };
        }

        [Request("guild__guildDonateMoney")]
        private JObject GuildDonateMoney(Player player, JObject data)
        {
            return Donate(player, (int)data["money"], false);
        }

        [Request("guild__guildDonateCoins")]
        private JObject GuildDonateCoins(Player player, JObject data)
        {
            return Donate(player, (int)data["coins"], true);
        }

        /// <summary>
        /// Money or coins go from the player to the guild's cash, and toward a running target of
        /// that currency; the member earns the kudos rate for each unit. Too little is refused.
        /// </summary>
        private JObject Donate(Player player, int amount, bool coins)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            if (amount <= 0 || (coins ? player.Coins : player.Money) < amount)
            {
                return WithPlayer(player, Warning(coins ? "not enough coins" : "not enough money"));
            }
            if (coins)
            {
                player.Coins -= amount;
                guild.Coins += amount;
            }
            else
            {
                player.Money -= amount;
                guild.Money += amount;
            }
            GuildDonationTarget target = Target(guild);
            if (target != null && target.TargetType == (coins ? "coins" : "money") && guild.TargetEnds > now())
            {
                guild.TargetCurrent += amount;
            }
            guild.Member(player.ID).Points += amount * (coins ? config.Guild.KudosPerCoin : config.Guild.KudosPerMoney);
            Guilds.Log(guild, player.ID, "donation", log =>
            {
                log.Money = coins ? 0 : amount;
                log.Coins = coins ? amount : 0;
            });
            return WithPlayer(player, new JObject { ["donated"] = amount });
        }

        /// <summary>A leader or deputy starts a donation target while none runs.</summary>
        [Request("guild__setGuildDonationTarget")]
        private JObject SetGuildDonationTarget(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            GuildDonationTarget target = config.Guild.DonationTargets.Find(obj => obj.ID == (int)data["targetID"]);
            if (target == null || guild.Member(player.ID).Role > 2 || (Target(guild) != null && guild.TargetEnds > now()))
            {
                return Warning("not allowed");
            }
            guild.TargetID = target.ID;
            guild.TargetEnds = now() + target.TargetTime;
            guild.TargetCurrent = 0;
            return new JObject { ["guildCash"] = GuildCash(guild) };
        }

        [Request("guild__guildAbortDonationTarget")]
        private JObject GuildAbortDonationTarget(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            if (guild.Member(player.ID).Role > 2 || guild.TargetID == 0)
            {
                return Warning("not allowed");
            }
            guild.TargetID = 0;
            return new JObject { ["guildCash"] = GuildCash(guild) };
        }

        /// <summary>Once the target is reached, a leader or deputy starts its buff for the buff's time.</summary>
        [Request("guild__activateGuildDonationBuff")]
        private JObject ActivateGuildDonationBuff(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            GuildDonationTarget target = Target(guild);
            if (target == null || guild.Member(player.ID).Role > 2 || guild.TargetCurrent < target.TargetAmount)
            {
                return Warning("target not reached");
            }
            guild.BuffType = target.BuffType;
            guild.BuffAmount = target.BuffAmount;
            guild.BuffEnds = now() + target.BuffTime;
            guild.TargetID = 0;
            return new JObject { ["buffEnd"] = target.BuffTime };
        }

        #endregion

        #region Board and log

        /// <summary>The board ("shouts"): pinned messages first, then the newest first.</summary>
        [Request("guild__getGuildMessages")]
        private JObject GetGuildMessages(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            JArray list = new JArray();
            foreach (GuildShout shout in guild.Shouts.OrderByDescending(obj => obj.Pinned).ThenByDescending(obj => obj.Time).ThenByDescending(obj => obj.ID))
            {
                list.Add(new JObject
                {
                    ["id"] = shout.ID,
                    ["userId"] = shout.UserID,
                    ["guildId"] = guild.ID,
                    ["body"] = shout.Body,
                    ["ts"] = Guilds.Date(shout.Time),
                    ["userName"] = PlayerByID(shout.UserID)?.Name ?? string.Empty,
                    ["pinned"] = shout.Pinned ? 1 : 0
                });
            }
            return new JObject { ["shouts"] = list };
        }

        /// <summary>Writes on the board: juniors only in an invite-only guild.</summary>
        [Request("guild__sendGuildMessage")]
        private JObject SendGuildMessage(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            string message = (string)data["message"];
            if (string.IsNullOrEmpty(message) || (guild.Member(player.ID).Role > 3 && !guild.InviteOnly))
            {
                return Warning("not allowed");
            }
            guild.Shouts.Add(new GuildShout { ID = Guilds.NextID(), UserID = player.ID, Body = message, Time = now() });
            return new JObject { ["sent"] = true };
        }

        [Request("guild__deleteGuildMessage")]
        private JObject DeleteGuildMessage(Player player, JObject data)
        {
            return ChangeShout(player, data, (guild, shout) => guild.Shouts.Remove(shout));
        }

        [Request("guild__pinGuildMessage")]
        private JObject PinGuildMessage(Player player, JObject data)
        {
            return ChangeShout(player, data, (guild, shout) => shout.Pinned = true);
        }

        [Request("guild__unPinGuildMessage")]
        private JObject UnPinGuildMessage(Player player, JObject data)
        {
            return ChangeShout(player, data, (guild, shout) => shout.Pinned = false);
        }

        /// <summary>A leader or deputy deletes, pins or unpins a message of the board.</summary>
        private JObject ChangeShout(Player player, JObject data, Action<Guild, GuildShout> change)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            GuildShout shout = guild.Shouts.Find(obj => obj.ID == (int)data["messageID"]);
            if (shout == null || guild.Member(player.ID).Role > 2)
            {
                return Warning("not allowed");
            }
            change(guild, shout);
            return new JObject { ["messageID"] = shout.ID };
        }

        /// <summary>A page of the log, the newest first, without the actions the filter names; "pages" counts them.</summary>
        [Request("guild__getGuildLogs")]
        private JObject GetGuildLogs(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            HashSet<string> filter = new HashSet<string>(data["filter"]?.ToObject<List<string>>() ?? new List<string>());
            List<GuildLog> logs = guild.Logs.Where(obj => !filter.Contains(obj.Action)).OrderByDescending(obj => obj.Time).ThenByDescending(obj => obj.ID).ToList();
            int perPage = config.Guild.LogsPerPage;
            JArray list = new JArray();
            foreach (GuildLog log in logs.Skip((Math.Max((int)data["page"], 1) - 1) * perPage).Take(perPage))
            {
                list.Add(new JObject
                {
                    ["id"] = log.ID,
                    ["userName"] = PlayerByID(log.UserID)?.Name ?? string.Empty,
                    ["guildId"] = guild.ID,
                    ["money"] = log.Money,
                    ["coins"] = log.Coins,
                    ["itemId"] = log.ItemID,
                    ["itemAmount"] = log.ItemAmount,
                    ["points"] = log.Points,
                    ["action"] = log.Action,
                    ["actionDetail"] = log.ActionDetail,
                    ["ts"] = Guilds.Date(log.Time)
                });
            }
            return new JObject { ["logs"] = list, ["pages"] = Math.Max(1, (logs.Count + perPage - 1) / perPage) };
        }

        #endregion

        #region Storeroom

        /// <summary>
        /// The slots with their item, amount and capacity, a locked one with its price (isHC: in
        /// coins), an open one with the capacity and price of its next level.
        /// </summary>
        [Request("guild__getGuildStorage")]
        private JObject GetGuildStorage(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            List<GuildStorageSlotType> types = config.Guild.StorageSlots;
            JArray slots = new JArray();
            foreach (GuildStorageSlot slot in guild.Storage)
            {
                GuildStorageSlotType type = types[slot.ID - 1];
                GuildStorageLevel level = config.Guild.StorageLevels[slot.Level - 1];
                GuildStorageLevel next = config.Guild.StorageLevels.ElementAtOrDefault(slot.Level) ?? level;
                slots.Add(new JObject
                {
                    ["id"] = slot.ID,
                    ["itemID"] = slot.ItemID,
                    ["amount"] = slot.Amount,
                    ["maximum"] = level.Capacity,
                    ["isUnlocked"] = slot.Unlocked ? 1 : 0,
                    ["isHC"] = type.IsHC ? 1 : 0,
                    ["unlockPrice"] = type.UnlockPrice,
                    ["nextMaximum"] = next.Capacity,
                    ["upgradePrice"] = new JObject { ["money"] = type.IsHC ? 0 : next.Money, ["coins"] = type.IsHC ? next.Coins : 0 }
                });
            }
            GuildStorageSlot nextMoney = guild.Storage.Find(obj => !obj.Unlocked && !types[obj.ID - 1].IsHC);
            GuildStorageSlot nextCoins = guild.Storage.Find(obj => !obj.Unlocked && types[obj.ID - 1].IsHC);
            return new JObject
            {
                ["maximumSlotsPerType"] = Math.Max(types.Count(obj => obj.IsHC), types.Count(obj => !obj.IsHC)),
                ["slotsSC"] = guild.Storage.Count(obj => obj.Unlocked && !types[obj.ID - 1].IsHC),
                ["slotsHC"] = guild.Storage.Count(obj => obj.Unlocked && types[obj.ID - 1].IsHC),
                ["slotPriceSC"] = nextMoney == null ? 0 : types[nextMoney.ID - 1].UnlockPrice,
                ["slotPriceHC"] = nextCoins == null ? 0 : types[nextCoins.ID - 1].UnlockPrice,
                ["storageSlots"] = slots
            };
        }

        /// <summary>A leader or deputy opens a locked slot with the guild's money or coins.</summary>
        [Request("guild__buyGuildStorageSlot")]
        private JObject BuyGuildStorageSlot(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            GuildStorageSlot slot = guild.Storage.Find(obj => obj.ID == (int)data["slotID"]);
            if (slot == null || slot.Unlocked || guild.Member(player.ID).Role > 2)
            {
                return Warning("not allowed");
            }
            GuildStorageSlotType type = config.Guild.StorageSlots[slot.ID - 1];
            if (!PayFromGuild(guild, type.IsHC, type.UnlockPrice))
            {
                return Warning(type.IsHC ? "not enough coins" : "not enough money");
            }
            slot.Unlocked = true;
            Guilds.Log(guild, player.ID, "expenditure", log => Spent(log, "unlockStorageSlot", type.IsHC, type.UnlockPrice));
            return new JObject { ["slotID"] = slot.ID };
        }

        /// <summary>A leader or deputy raises an open slot's capacity to its next level.</summary>
        [Request("guild__upgradeGuildStorageSlot")]
        private JObject UpgradeGuildStorageSlot(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            GuildStorageSlot slot = guild.Storage.Find(obj => obj.ID == (int)data["slotID"]);
            GuildStorageLevel next = slot == null ? null : config.Guild.StorageLevels.ElementAtOrDefault(slot.Level);
            if (next == null || !slot.Unlocked || guild.Member(player.ID).Role > 2)
            {
                return Warning("not allowed");
            }
            bool coins = config.Guild.StorageSlots[slot.ID - 1].IsHC;
            int price = coins ? next.Coins : next.Money;
            if (!PayFromGuild(guild, coins, price))
            {
                return Warning(coins ? "not enough coins" : "not enough money");
            }
            slot.Level++;
            Guilds.Log(guild, player.ID, "expenditure", log => Spent(log, "upgradeStorage", coins, price));
            return new JObject { ["slotID"] = slot.ID };
        }

        /// <summary>
        /// Items go from the player's silo into an open slot that is empty or holds the same item, up
        /// to its capacity; the member earns each item's kudos. During a contest, the contest's item
        /// counts as the member's contribution.
        /// </summary>
        [Request("guild__donateGuildStorageProduct")]
        private JObject DonateGuildStorageProduct(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            int itemID = (int)data["itemID"];
            int amount = (int)data["amount"];
            GuildStorageSlot slot = guild.Storage.Find(obj => obj.ID == (int)data["slotID"]);
            ItemType item = config.Item(itemID);
            if (slot == null || !slot.Unlocked || item == null || !item.IsSilo || amount <= 0 || (slot.Amount > 0 && slot.ItemID != itemID))
            {
                return Warning("not allowed");
            }
            if (player.ItemAmount(itemID) < amount)
            {
                return Warning("not enough items");
            }
            if (slot.Amount + amount > config.Guild.StorageLevels[slot.Level - 1].Capacity)
            {
                return Warning("slot full");
            }
            player.AddItem(itemID, -amount);
            slot.ItemID = itemID;
            slot.Amount += amount;
            GuildMember member = guild.Member(player.ID);
            member.Points += (int)(config.ItemValue(itemID, "kudosReward") * amount);
            GuildContestEntry contest = Guilds.Contest(guild);
            if (contest != null && config.Guild.Contests.Contests.Find(obj => obj.ID == contest.ContestID).ItemID == itemID)
            {
                member.ContestItems += amount;
            }
            Guilds.Log(guild, player.ID, "donation", log =>
            {
                log.ItemID = itemID;
                log.ItemAmount = amount;
            });
            return WithPlayer(player, new JObject { ["itemChanges"] = new JArray { ItemChange(player, itemID, -amount) } });
        }

        /// <summary>A leader or deputy trashes items of a slot for guild points (each item's guild trash reward).</summary>
        [Request("guild__trashGuildStorageProduct")]
        private JObject TrashGuildStorageProduct(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            int amount = (int)data["amount"];
            GuildStorageSlot slot = guild.Storage.Find(obj => obj.ID == (int)data["slotID"]);
            if (slot == null || amount <= 0 || amount > slot.Amount || guild.Member(player.ID).Role > 2)
            {
                return Warning("not allowed");
            }
            int itemID = slot.ItemID;
            int points = (int)(config.ItemValue(itemID, "guildTrashReward") * amount);
            slot.Amount -= amount;
            slot.ItemID = slot.Amount == 0 ? 0 : slot.ItemID;
            guild.Points += points;
            Guilds.Log(guild, player.ID, "storageToPoints", log =>
            {
                log.ItemID = itemID;
                log.ItemAmount = amount;
                log.Points = points;
            });
            return new JObject { ["guildPoints"] = guild.Points };
        }

        #endregion

        #region Contests

        /// <summary>The contests of the running season, each with the guilds taking part.</summary>
        [Request("guild__getGuildContests")]
        private JObject GetGuildContests(Player player, JObject data)
        {
            if (Guilds.Of(player) == null)
            {
                return NoGuild();
            }
            JArray list = new JArray();
            foreach (GuildContestType contest in config.Guild.Contests.Contests)
            {
                list.Add(new JObject
                {
                    ["id"] = contest.ID,
                    ["start"] = Guilds.Date(Guilds.SeasonStart),
                    ["end"] = Guilds.Date(Guilds.SeasonEnd),
                    ["endsIn"] = Guilds.SeasonEnd - now(),
                    ["season"] = Guilds.Season,
                    ["tier"] = contest.Tier,
                    ["itemID"] = contest.ItemID,
                    ["participantAmount"] = Participants(Guilds.Season, contest.ID)
                });
            }
            return ContestReply(player, new JObject { ["currentContests"] = list });
        }

        private int Participants(int season, int contestID)
        {
            return Guilds.List.Count(obj => obj.Contests.Exists(entry => entry.Season == season && entry.ContestID == contestID));
        }

        /// <summary>A contest reply carries "contestFinished" while the member has not seen his guild's last result.</summary>
        private JObject ContestReply(Player player, JObject reply)
        {
            Guild guild = Guilds.Of(player);
            if (guild != null && guild.Member(player.ID).ResultUnseen)
            {
                reply["contestFinished"] = 1;
            }
            return reply;
        }

        /// <summary>The guild's contest of the running season with its config, or nothing.</summary>
        [Request("guild__getCurrentGuildContest")]
        private JObject GetCurrentGuildContest(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            JObject reply = ContestEntry(Guilds.Contest(guild));
            if (reply.ContainsKey("contestConfig"))
            {
                reply["contestConfig"] = new JArray { reply["contestConfig"] };
            }
            return ContestReply(player, reply);
        }

        /// <summary>The guild's contest of a season ("contestConfig" as one object).</summary>
        [Request("guild__getGuildContest")]
        private JObject GetGuildContest(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            int season = (int)data["season"];
            return ContestReply(player, ContestEntry(guild.Contests.Find(obj => obj.Season == season)));
        }

        private JObject ContestEntry(GuildContestEntry entry)
        {
            JObject reply = new JObject();
            if (entry != null)
            {
                GuildContestType contest = config.Guild.Contests.Contests.Find(obj => obj.ID == entry.ContestID);
                GuildContestBuff buff = config.Guild.Contests.Buffs.Find(obj => obj.ID == entry.BuffID);
                reply["currentContest"] = new JObject
                {
                    ["id"] = entry.ID,
                    ["contestId"] = entry.ContestID,
                    ["participantAmount"] = Participants(entry.Season, entry.ContestID),
                    ["points"] = entry.Points,
                    ["buff"] = new JObject { ["multiMemberPoints"] = buff?.MultiMemberPoints ?? 1 }
                };
                reply["contestConfig"] = new JObject
                {
                    ["itemID"] = contest.ItemID,
                    ["endsIn"] = entry.Season == Guilds.Season ? Guilds.SeasonEnd - now() : 0,
                    ["season"] = entry.Season
                };
                reply["itemId"] = contest.ItemID;
            }
            return reply;
        }

        /// <summary>The seasons the guild took part in, and the running one ("seasons", as texts).</summary>
        [Request("guild__getGuildContestSeasons")]
        private JObject GetGuildContestSeasons(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            JArray seasons = new JArray();
            foreach (int season in guild.Contests.Select(obj => obj.Season).Append(Guilds.Season).Distinct().OrderByDescending(obj => obj))
            {
                seasons.Add(season.ToString());
            }
            return new JObject { ["seasons"] = seasons };
        }

        /// <summary>
        /// A leader or deputy enters one of the season's contests, once a season. A guild the player
        /// joined after the season began cannot be entered by him.
        /// </summary>
        [Request("guild__startGuildContest")]
        private JObject StartGuildContest(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            GuildMember me = guild.Member(player.ID);
            GuildContestType contest = config.Guild.Contests.Contests.Find(obj => obj.ID == (int)data["contestID"]);
            if (contest == null || me.Role > 2 || me.Joined > Guilds.SeasonStart || Guilds.Contest(guild) != null)
            {
                return Warning("not allowed");
            }
            guild.Contests.Add(new GuildContestEntry { ID = Guilds.NextID(), ContestID = contest.ID, Season = Guilds.Season });
            Guilds.Log(guild, player.ID, "contestStart");
            return ContestReply(player, new JObject { ["contestStarted"] = contest.ID });
        }

        [Request("guild__getGuildContestBuffOptions")]
        private JObject GetGuildContestBuffOptions(Player player, JObject data)
        {
            JArray list = new JArray();
            foreach (GuildContestBuff buff in config.Guild.Contests.Buffs)
            {
                list.Add(new JObject
                {
                    ["id"] = buff.ID,
                    ["price"] = buff.Price,
                    ["type"] = buff.Type,
                    ["multiPoints"] = buff.MultiPoints,
                    ["multiMemberPoints"] = buff.MultiMemberPoints
                });
            }
            return new JObject { ["buffOptions"] = list };
        }

        /// <summary>A leader or deputy buys one buff for the guild's contest from the guild's cash.</summary>
        [Request("guild__purchaseGuildContestBuff")]
        private JObject PurchaseGuildContestBuff(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            GuildContestEntry entry = Guilds.Contest(guild);
            GuildContestBuff buff = config.Guild.Contests.Buffs.Find(obj => obj.ID == (int)data["buffID"]);
            if (entry == null || buff == null || entry.BuffID != 0 || guild.Member(player.ID).Role > 2)
            {
                return Warning("not allowed");
            }
            bool coins = buff.Type == "coins";
            if (!PayFromGuild(guild, coins, buff.Price))
            {
                return Warning(coins ? "not enough coins" : "not enough money");
            }
            entry.BuffID = buff.ID;
            Guilds.Log(guild, player.ID, "expenditure", log => Spent(log, "contestBuff", coins, buff.Price));
            return new JObject { ["buffID"] = buff.ID };
        }

        /// <summary>A leader or deputy gives the contest's item from the storeroom to the contest.</summary>
        [Request("guild__donateProductsToGuildContest")]
        private JObject DonateProductsToGuildContest(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            GuildContestEntry entry = Guilds.Contest(guild);
            int amount = (int)data["amount"];
            if (entry == null || amount <= 0 || guild.Member(player.ID).Role > 2)
            {
                return Warning("not allowed");
            }
            int itemID = config.Guild.Contests.Contests.Find(obj => obj.ID == entry.ContestID).ItemID;
            List<GuildStorageSlot> slots = guild.Storage.Where(obj => obj.ItemID == itemID && obj.Amount > 0).ToList();
            if (slots.Sum(obj => obj.Amount) < amount)
            {
                return Warning("not enough in storage");
            }
            int left = amount;
            foreach (GuildStorageSlot slot in slots)
            {
                int taken = Math.Min(left, slot.Amount);
                slot.Amount -= taken;
                slot.ItemID = slot.Amount == 0 ? 0 : slot.ItemID;
                left -= taken;
            }
            entry.Points += amount;
            Guilds.Log(guild, player.ID, "storageToContest", log =>
            {
                log.ItemID = itemID;
                log.ItemAmount = amount;
            });
            return ContestReply(player, new JObject { ["contestPoints"] = entry.Points });
        }

        /// <summary>
        /// A page of a season's ranking: each guild's items given, and the guild points and member
        /// kudos its rank pays.
        /// </summary>
        [Request("guild__getGuildContestRankings")]
        private JObject GetGuildContestRankings(Player player, JObject data)
        {
            int season = (int)data["season"];
            int perPage = config.Guild.Contests.GuildsPerPage;
            List<Guild> ranking = Guilds.Ranking(season);
            JArray list = new JArray();
            for (int i = (Math.Max((int)data["page"], 1) - 1) * perPage; i < ranking.Count && list.Count < perPage; i++)
            {
                GuildContestReward reward = Guilds.Reward(i + 1);
                list.Add(new JObject
                {
                    ["name"] = ranking[i].Name,
                    ["rank"] = i + 1,
                    ["points"] = ranking[i].Contests.Find(obj => obj.Season == season).Points,
                    ["guildXP"] = reward.GuildXP,
                    ["memberPoints"] = reward.MemberPoints
                });
            }
            return ContestReply(player, new JObject { ["contestRanking"] = list, ["guildsPerPage"] = perPage, ["amountOfGuilds"] = ranking.Count });
        }

        /// <summary>The ranking page of the guild whose name is the keyword (in any case); none found answers no page.</summary>
        [Request("guild__findGuildInContest")]
        private JObject FindGuildInContest(Player player, JObject data)
        {
            string keyword = ((string)data["keyword"]).Trim();
            return RankingPage(Guilds.Ranking((int)data["season"]).FindIndex(obj => string.Equals(obj.Name, keyword, StringComparison.OrdinalIgnoreCase)));
        }

        [Request("guild__getOwnGuildContestRanking")]
        private JObject GetOwnGuildContestRanking(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            return RankingPage(Guilds.Ranking((int)data["season"]).IndexOf(guild));
        }

        private JObject RankingPage(int index)
        {
            return index < 0 ? Warning("guild not in contest") : new JObject { ["page"] = index / config.Guild.Contests.GuildsPerPage + 1 };
        }

        /// <summary>The guild's last ended contest and what its rank paid; the member has seen it then.</summary>
        [Request("guild__getOwnLastGuildContestResult")]
        private JObject GetOwnLastGuildContestResult(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            GuildContestEntry entry = guild.Contests.LastOrDefault(obj => obj.Rank > 0);
            guild.Member(player.ID).ResultUnseen = false;
            JObject reply = ContestEntry(entry);
            if (entry != null)
            {
                GuildContestReward reward = Guilds.Reward(entry.Rank);
                GuildContestBuff buff = config.Guild.Contests.Buffs.Find(obj => obj.ID == entry.BuffID);
                reply["contestResult"] = new JObject
                {
                    ["rank"] = entry.Rank,
                    ["guildPoints"] = (int)(reward.GuildXP * (buff?.MultiPoints ?? 1)),
                    ["memberPoints"] = (int)(reward.MemberPoints * (buff?.MultiMemberPoints ?? 1))
                };
            }
            return reply;
        }

        #endregion

        #region Kudos rewards

        [Request("guild__getGuildKudosRewards")]
        private JObject GetGuildKudosRewards(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            GuildMember member = guild.Member(player.ID);
            JArray list = new JArray();
            foreach (GuildKudosReward reward in config.Guild.KudosRewards)
            {
                list.Add(new JObject
                {
                    ["id"] = reward.ID,
                    ["pointsNeed"] = reward.PointsNeed,
                    ["rewardType"] = reward.RewardType,
                    ["rewardAmount"] = reward.RewardAmount,
                    ["rewardConfigId"] = reward.RewardConfigID,
                    ["taken"] = member.RewardsTaken.Contains(reward.ID)
                });
            }
            return new JObject { ["guildRewards"] = list };
        }

        /// <summary>
        /// A reward the member's kudos reach comes as a gift box from the guild (money, diamonds or
        /// items); each reward once. Too few kudos are refused.
        /// </summary>
        [Request("guild__pickGuildKudosReward")]
        private JObject PickGuildKudosReward(Player player, JObject data)
        {
            Guild guild = Guilds.Of(player);
            if (guild == null)
            {
                return NoGuild();
            }
            GuildMember member = guild.Member(player.ID);
            GuildKudosReward reward = config.Guild.KudosRewards.Find(obj => obj.ID == (int)data["rewardID"]);
            if (reward == null || member.RewardsTaken.Contains(reward.ID))
            {
                return Warning("not allowed");
            }
            if (member.Points < reward.PointsNeed)
            {
                return Warning("not enough kudos");
            }
            member.RewardsTaken.Add(reward.ID);
            Gift gift = new Gift { From = guild.Name };
            if (reward.RewardType == "money")
            {
                gift.Money = reward.RewardAmount;
            }
            else if (reward.RewardType == "coins")
            {
                gift.Coins = reward.RewardAmount;
            }
            else
            {
                gift.Items.Add(new ItemAmount { ItemID = reward.RewardConfigID, Amount = reward.RewardAmount });
            }
            AddGift(player, gift);
            return new JObject { ["gifts"] = GiftList(player) };
        }

        #endregion
    }
}
