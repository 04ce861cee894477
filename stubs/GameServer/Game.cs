// Stand-in for the game's servers: each account's state in memory and the commands the client sends, by area.
// Every answer is computed from the request and that state; what the real server decides (gacha draws, battle
// waves and drops, ranks) is decided from the client's own Text tables with Random.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace GameServer
{
    public class Fail : Exception { public int Code; public Fail(int iCode) : base("cmderr " + iCode) { Code = iCode; } }

    public class Robot { public long Slot; public int Index, Exp, Skill = 1, Hp, Atk, Rec; public bool Like; }
    public class Attach { public int Type, Number, Id, Level; }
    public class Mail { public long Id, SendTs, From; public int Type; public string Content = "", FromName = ""; public List<Attach> Attach = new List<Attach>(); public bool Read; }
    public class Play
    {
        public int Dungeon, Team, Exp, Gold;
        public long Friend, StartTs;
        public List<List<int>> Waves = new List<List<int>>();
        public List<int> Drop = new List<int>(), DropIndex = new List<int>(), DropLevel = new List<int>(), Box = new List<int>(), Plus = new List<int>(), BoxGold = new List<int>();
    }
    public class Account
    {
        public long Uid, JoinTs, LastTs, EnergyTs, NextSlot = 1, Leader, VipEnd, VvipEnd, PayTs, RecommendedUid;
        public string Password = "", Token = "", Nick = "", KakaoId = "", LoginDay = "";
        public int Type, Exp, Gold, Gem, Energy, InvenMax, FriendMaxBought, Ticket, ZetaTicket, FriendPoint, HelperPoint;
        public int Pilot = 1, Ship = 10000, TutorialIndex, PaySum, PayCount, LoginCount, MonthLogins, LoginMonth, BeginnerLogins, ChatChannel = 10;
        public int CapsuleHelper, CapsuleRare, CapsuleSpecial, RecommendCount, FriendsUsedToday, AdventurersUsedToday;
        public bool DataTransfer, Initialized;
        public SortedDictionary<long, Robot> Robots = new SortedDictionary<long, Robot>();
        public long[,] Teams = new long[5, 5];
        public List<int> Operators = new List<int> { 1 };
        public Dictionary<long, long> Friends = new Dictionary<long, long>();     // friend uid -> friend since
        public Dictionary<long, long> HelperUsed = new Dictionary<long, long>();  // helper uid -> last used
        public List<Mail> Mails = new List<Mail>();
        public Dictionary<int, int> Dungeons = new Dictionary<int, int>();        // dungeon -> 1 played, 2 cleared
        public Dictionary<int, long> AchvTs = new Dictionary<int, long>(), AchvGetTs = new Dictionary<int, long>();
        public HashSet<int> SocialRewards = new HashSet<int>(), RecommendRewards = new HashSet<int>();
        public HashSet<string> Orders = new HashSet<string>(), KakaoInvites = new HashSet<string>(), Coupons = new HashSet<string>();
        public Dictionary<string, long> KakaoGifts = new Dictionary<string, long>();
        public Play Play;
        public int LeaguePoint, LastLeagueTier, LastLeagueRank, LastLeaguePoint;
        public bool LeagueReward;
        public int[] ClearTime = new int[3], LastTimeRank = new int[3], LastClearTime = new int[3];
        public bool[] TimeReward = new bool[3];
    }

    public class Req
    {
        public Account A;
        public Dictionary<string, string> Q;
        public string S(string k) { string v; return Q.TryGetValue(k, out v) ? v : ""; }
        public int I(string k) { int v; int.TryParse(S(k), out v); return v; }
        public long L(string k) { long v; long.TryParse(S(k), out v); return v; }
    }

    public class Game
    {
        // cmderr values the client maps: 104 not found, 107 already done, 109 condition not met; coupons (Lobby_Static_Coupon):
        // 500 expired, 501 not a valid code, 502 already used.
        public const int NotFound = 104, WrongPassword = 105, NotEnough = 106, Already = 107, Full = 108, NotMet = 109;
        public const int CouponInvalid = 501, CouponUsed = 502;
        const int EnergyMinutes = 5, InvenStart = 50, InvenStep = 5, InvenMaxAll = 500, FriendStep = 5, StartGold = 1000;
        const int RarePrice = 5, HelperPrice = 200, ContinuePrice = 1, SocialGem = 1, LeagueWinPoint = 10;

        public readonly object Lock = new object();
        public Tables T;
        public Chat Chat;
        public Random Rnd = new Random();
        public Dictionary<long, Account> Accounts = new Dictionary<long, Account>();
        public string ServerVersion, PatchVersion = "1.0.0.1";
        public string EncodingKey = "KEY_HERE";
        public string GmId = "GM_ID_PLACEHOLDER", GmPassword = "GM_PASSWORD_PLACEHOLDER";
        public Dictionary<string, string> Notices = new Dictionary<string, string>();   // language index -> "lobby|capsule"
        public string NoticeXml = Notice.Xml;
        public Dictionary<string, Attach> Coupons = new Dictionary<string, Attach>();
        public Dictionary<string, int> CouponsLeft = new Dictionary<string, int>();     // redemptions left; absent = no limit
        public Dictionary<string, int> GemProducts = new Dictionary<string, int>();    // store product -> gems
        public long StartTs, ListTs;
        // Gacha events (301: gacha_type, event_type, event_sub_type, start_ts, end_ts) and the capsule-ticket period (212), from Text/ServerSchedule.
        public List<Dictionary<string, object>> GachaEvents = new List<Dictionary<string, object>>();
        public long TicketStart, TicketEnd;
        public int LeagueSeason, TimeAttackSeason;

        delegate Dictionary<string, object> Cmd(Req r);
        class Entry { public string Code; public Cmd F; public bool Account, Token; }
        Dictionary<string, Entry> m_mapCmd = new Dictionary<string, Entry>();

        public Game(Tables t)
        {
            T = t;
            ServerVersion = t.Version;
            StartTs = ListTs = Now();
            LeagueSeason = Season(LeagueAnchor);
            TimeAttackSeason = Season(TimeAttackAnchor);
            for (int i = 0; i < 5; i++) Notices[i.ToString()] = "Welcome, commander!|Rare capsules hold the strongest robots.";
            Coupons["ROBOTGEM10"] = new Attach { Type = 1, Number = 10 };
            Coupons["USEDCODE99"] = new Attach { Type = 3, Number = 5000 };
            CouponsLeft["USEDCODE99"] = 0;
            int[] gems = { 1, 6, 12, 30, 60, 85 };   // the gem market's six products (DevelopInfo.GetGemString)
            for (int i = 0; i < 6; i++) GemProducts[string.Format("gemstone_{0:00}", i + 1)] = GemProducts[string.Format("gemstone_frontier_{0:00}", i + 1)] = gems[i];
            // Text/ServerSchedule: a row per ticket period (block 212) or capsule event (301), its days counted from the server's start.
            foreach (var r in T.Rows("ServerSchedule", 1, 6))
            {
                long lStart = StartTs + Tables.I(r[4]) * 86400000L, lEnd = StartTs + Tables.I(r[5]) * 86400000L;
                if (Tables.I(r[0]) == 212) { TicketStart = lStart; TicketEnd = lEnd; }
                else GachaEvents.Add(D("gacha_type", Tables.I(r[1]), "event_type", Tables.I(r[2]), "event_sub_type", Tables.I(r[3]), "start_ts", lStart, "end_ts", lEnd));
            }
            Register();
        }

        #region Time, JSON shapes, helpers

        // Times are ms counted from 1970-01-01 09:00 on the local clock, the base RUtil.GetDateTime adds them to.
        static readonly DateTime Base = new DateTime(1970, 1, 1, 9, 0, 0);
        static readonly DateTime LeagueAnchor = new DateTime(2000, 1, 3, 17, 0, 0), TimeAttackAnchor = new DateTime(2000, 1, 4, 17, 0, 0);
        public static long Now() { return (long)(DateTime.Now - Base).TotalMilliseconds; }
        public static DateTime Time(long ms) { return Base.AddMilliseconds(ms); }
        static string Day(long ms) { return Time(ms).AddHours(-4).ToString("yyyyMMdd", CultureInfo.InvariantCulture); }
        int Season(DateTime anchor) { return (int)Math.Floor((Time(Now()) - anchor).TotalDays / 7); }

        static Dictionary<string, object> D(params object[] kv)
        {
            var d = new Dictionary<string, object>();
            for (int i = 0; i + 1 < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
            return d;
        }
        static Dictionary<string, object> Ok(params object[] kv)
        {
            var d = D("cmderr", 0);
            foreach (var p in D(kv)) d[p.Key] = p.Value;
            return d;
        }

        public Account Get(long uid) { Account a; Accounts.TryGetValue(uid, out a); return a; }
        public int Level(Account a) { return T.PlayerLevel(a.Exp); }
        public int EnergyMax(Account a) { return T.Level(Level(a)).MaxEnergy; }
        public int FriendMax(Account a) { return T.Level(Level(a)).MaxFriend + a.FriendMaxBought; }

        void Regen(Account a)
        {
            long now = Now(), step = EnergyMinutes * 60000L;
            int iMax = EnergyMax(a);
            if (a.Energy >= iMax) { a.EnergyTs = now; return; }
            long n = (now - a.EnergyTs) / step;
            if (n <= 0) return;
            a.Energy = (int)Math.Min(iMax, a.Energy + n);
            a.EnergyTs = a.Energy >= iMax ? now : a.EnergyTs + n * step;
        }
        void Spend(Account a, int iGem) { if (a.Gem < iGem) throw new Fail(NotEnough); a.Gem -= iGem; }

        Robot AddRobot(Account a, int iIndex, int iLevel)
        {
            RobotInfo t;
            int iExp = T.Robots.TryGetValue(iIndex, out t) ? Tables.RobotExp(Math.Max(1, iLevel), t.ExpType) : 0;
            var r = new Robot { Slot = a.NextSlot++, Index = iIndex, Exp = iExp };
            a.Robots[r.Slot] = r;
            return r;
        }
        Robot Own(Account a, long lSlot) { Robot r; if (!a.Robots.TryGetValue(lSlot, out r)) throw new Fail(NotFound); return r; }
        // A robot used up as material also leaves the teams it was in.
        void Remove(Account a, long lSlot)
        {
            a.Robots.Remove(lSlot);
            for (int t = 0; t < 5; t++) for (int j = 0; j < 5; j++) if (a.Teams[t, j] == lSlot) a.Teams[t, j] = 0;
        }
        bool InTeam(Account a, long lSlot) { foreach (long l in a.Teams) if (l == lSlot) return true; return false; }
        List<long> Slots(string s) { return s.Split(';').Select(x => { long l; long.TryParse(x, out l); return l; }).Where(l => l > 0).ToList(); }
        Robot Representative(Account a)
        {
            Robot r;
            if (a.Robots.TryGetValue(a.Leader, out r) || a.Robots.TryGetValue(a.Teams[0, 0], out r)) return r;
            return a.Robots.Values.FirstOrDefault();
        }

        static Dictionary<string, object> RobotJson(Robot r)
        {
            return D("slot_index", r.Slot, "mon_index", r.Index, "total_exp", r.Exp, "ns_level", r.Skill,
                     "reinforce_hp", r.Hp, "reinforce_atk", r.Atk, "reinforce_rec", r.Rec, "like", r.Like);
        }

        // A user as PacketParser.GetFriendData reads it (friend lists, adventurers, mail senders, rank rows).
        Dictionary<string, object> User(Account u, Account viewer)
        {
            Robot rep = Representative(u) ?? new Robot();
            long lAdd = 0, lUsed = 0;
            bool bFriend = viewer != null && viewer.Friends.TryGetValue(u.Uid, out lAdd);
            if (viewer != null) viewer.HelperUsed.TryGetValue(u.Uid, out lUsed);
            return D("uid", u.Uid, "nick", u.Nick, "rank", Level(u), "type", u.Type, "monster_id", rep.Index, "monster_exp", rep.Exp,
                     "ns_level", rep.Skill, "reinforce_hp", rep.Hp, "reinforce_atk", rep.Atk, "reinforce_rec", rep.Rec,
                     "last_ts", u.LastTs, "add_ts", lAdd, "used_ts", lUsed, "league_tier", LeagueTier(LeagueRank(u)),
                     "is_friend", bFriend, "hashed_id", u.KakaoId);
        }

        // Rewards shared by mail attachments, coupons, achievements, ranks and login bonuses, numbered as
        // Define.Achievement_RewardType: 1 platinum (gems), 2 energy, 3 gold, 4 emerald (friend points), 5 robot (id, level),
        // 6 ticket, 7 zeta ticket; the battle items 8 and 9 have no server counter.
        void Grant(Account a, int iType, int iValue, int iLevel, HashSet<string> blocks)
        {
            switch (iType)
            {
                case 1: a.Gem += iValue; blocks.Add("22"); break;
                case 2: Regen(a); a.Energy += iValue; blocks.Add("25"); break;
                case 3: a.Gold += iValue; blocks.Add("23"); break;
                case 4: a.FriendPoint += iValue; blocks.Add("27"); break;
                case 5: if (T.Robots.ContainsKey(iValue)) { AddRobot(a, iValue, Math.Max(1, iLevel)); blocks.Add("41"); } break;
                case 6: a.Ticket += iValue; blocks.Add("29"); break;
                case 7: a.ZetaTicket += iValue; blocks.Add("30"); break;
            }
        }
        void GrantRow(Account a, RewardRow w, HashSet<string> blocks) { for (int i = 0; i < 5; i++) if (w.Types[i] > 0) Grant(a, w.Types[i], w.Values[i], 1, blocks); }

        public Dictionary<string, object> Block(Account a, string strCode)
        {
            switch (strCode)
            {
                case "15": return D("tutorial_index", a.TutorialIndex);
                case "22": return D("gem", a.Gem);
                case "23": return D("gold", a.Gold);
                case "25": Regen(a); return D("energy", a.Energy, "energy_max", EnergyMax(a), "last_ts", a.EnergyTs + EnergyMinutes * 60000L);
                case "27": return D("point", a.FriendPoint);
                case "28": return D("friend_num", a.FriendsUsedToday, "adventurer_num", a.AdventurersUsedToday, "helper_point", a.HelperPoint);
                case "29": return D("ticket", a.Ticket);
                case "30": return D("zeta_ticket", a.ZetaTicket);
                case "40": return D("exp", a.Exp, "nick", a.Nick, "type", a.Type);
                case "41": return D("inven_max", a.InvenMax, "list", a.Robots.Values.Select(r => (object)RobotJson(r)).ToList());
                case "42": return D("inven_max", a.InvenMax);
                case "43":
                    var l = new List<object>();
                    for (int t = 0; t < 5; t++) l.Add(D("index", t + 1, "leader", a.Teams[t, 0], "sub_1", a.Teams[t, 1], "sub_2", a.Teams[t, 2], "sub_3", a.Teams[t, 3], "sub_4", a.Teams[t, 4]));
                    return D("list", l);
                case "45": return D("friend_max", FriendMax(a), "list", a.Friends.Keys.Select(Get).Where(u => u != null).Select(u => (object)User(u, a)).ToList());
                case "46": return D("friend_max", FriendMax(a));
                case "51": return DungeonBlock(a);
                case "56": return PlayBlock(a.Play);
                case "72": return D("slot_index", a.Leader);
                case "91": return D("sum", a.PaySum, "count", a.PayCount, "last_ts", a.PayTs);
                case "95": return D("pilot", a.Pilot, "ship", a.Ship, "list", a.Operators.Select(o => (object)o).ToList());
                case "240": return D("vip_end_ts", a.VipEnd, "vvip_end_ts", a.VvipEnd);
                case "250": return D("did_recommend", a.RecommendedUid != 0, "get_recommend_count", a.RecommendCount, "get_reward_list", a.RecommendRewards.Select(i => (object)i).ToList());
                case "300": return D("sum", a.MonthLogins);
                case "309": return D("sum", a.BeginnerLogins, "join_date", Time(a.JoinTs).ToString("yyyyMMdd", CultureInfo.InvariantCulture));
                // Kakao: whom this player invited and sent gifts (the client asks for neither: answers and the log-in carry them)
                case "811": return D("count", a.KakaoInvites.Count, "invite_list", a.KakaoInvites.Select(k => (object)D("kakao_id", k)).ToList());
                case "820": return D("send_list", a.KakaoGifts.Select(g => (object)D("kakao_id", g.Key, "uid", Accounts.Values.Where(x => x.KakaoId == g.Key).Select(x => x.Uid).FirstOrDefault(), "send_ts", g.Value)).ToList());
            }
            return D();
        }
        Dictionary<string, object> Blocks(Account a, IEnumerable<string> codes)
        {
            var d = new Dictionary<string, object>();
            foreach (string c in codes) d[c] = Block(a, c);
            return d;
        }
        Dictionary<string, object> WithInfo(Account a, IEnumerable<string> codes, params object[] kv)
        {
            var d = Ok(kv);
            d["info"] = Blocks(a, codes);
            return d;
        }

        #endregion

        #region Dispatch

        void Add(string strKey, string strCode, Cmd f, bool bAccount = true, bool bToken = false)
        {
            m_mapCmd[strKey] = new Entry { Code = strCode, F = f, Account = bAccount, Token = bToken };
        }

        // The answer to one request, in the envelope PacketParser reads; null for a command the servers do not have.
        public Dictionary<string, object> Handle(bool bLogin, string strCmd, string strUid, Dictionary<string, string> q)
        {
            Entry e;
            if (!m_mapCmd.TryGetValue((bLogin ? "L:" : "G:") + strCmd, out e)) return null;
            lock (Lock)
            {
                long uid;
                long.TryParse(strUid, out uid);
                var r = new Req { Q = q };
                // the login server names the account by the uid in the path, the game server by the token of its log-in (block 3)
                r.A = bLogin ? Get(uid) : Accounts.Values.FirstOrDefault(x => x.Token != "" && x.Token == r.S("token"));
                if (e.Token && (r.A == null || r.S("token") != r.A.Token)) return D("syserr", 4);
                if (e.Account && r.A == null) return D("syserr", 3);
                if (r.A != null && r.A.Initialized) r.A.LastTs = Now();
                Dictionary<string, object> body;
                try { body = e.F(r); }
                catch (Fail f) { body = D("cmderr", f.Code); }
                return D(e.Code, body);
            }
        }

        void Register()
        {
            // login server
            Add("L:new", "101", NewAccount, false);
            Add("L:login", "102", GetToken, false);
            Add("L:set_relocate/data_relocate", "150", SetRelocate, true, true);
            Add("L:relocate/data_relocate", "151", Relocate, false);
            Add("L:kakao/check_user", "801", r => { var a = Accounts.Values.FirstOrDefault(x => x.KakaoId != "" && x.KakaoId == r.S("k_uid")); if (a == null) throw new Fail(NotFound); return Ok("2", D("uid", a.Uid)); }, false);
            Add("L:kakao/set_user", "800", r => { var a = Get(r.L("uid")); if (a == null) throw new Fail(NotFound); a.KakaoId = r.S("k_uid"); return Ok(); }, false);
            Add("L:kakao/unset_user", "802", r => { var a = Get(r.L("uid")); if (a == null || a.KakaoId != r.S("k_uid")) throw new Fail(NotFound); a.KakaoId = ""; return Ok(); }, false);
            // start-up and log-in
            Add("G:version_info/common", "210", r => Ok("202", D("version_android", ServerVersion, "version_ios", ServerVersion), "209", D("version", PatchVersion)), false);
            Add("G:event_ts_all/united", "602", r => EventTimes(), false);
            Add("G:ping/common", "203", r => Ok());
            Add("G:login", "103", Login);
            Add("G:info_all/united", "601", r => WithInfo(r.A, new[] { "40", "42", "41", "43", "72", "22", "23", "25", "27", "28", "29", "30", "46", "45", "51", "56", "95", "15", "240", "91", "300", "309", "811", "820" }));   // 45: a first log-in never calls GetFriendInfo
            Add("G:init/user", "10", InitUser);
            Add("G:notice/common", "201", r => { string s; if (!Notices.TryGetValue(r.S("lang_index"), out s)) s = Notices.Values.FirstOrDefault() ?? "|"; return Ok("notice", s); }, false);
            Add("G:notice_xml/common", "216", r => Ok("notice_xml", NoticeXml), false);
            foreach (var p in new[] { new[] { "info/friend", "45" }, new[] { "info/helper", "27" }, new[] { "info/recommend", "250" }, new[] { "get/leader", "72" } })
            {
                string strCode = p[1];
                Add("G:" + p[0], strCode, r => { var d = Ok(); foreach (var kv in Block(r.A, strCode)) d[kv.Key] = kv.Value; return d; });
            }
            // event lists
            Add("G:list_period_dungeon/dungeon", "75", r => Ok("list", PeriodDungeons()), false);
            Add("G:list_dungeon_event/event", "302", r => Ok("list", new List<object>()), false);
            Add("G:list_skillup_event/event", "304", r => Ok("list", new List<object>()), false);
            Add("G:list_gacha_event/event", "301", r => Ok("list", GachaEvents.Select(e => (object)e).ToList()), false);
            Add("G:list_payback_event/event", "310", r => Ok("list", new List<object>()), false);
            Add("G:list_login_event/event", "303", r => Ok("list", new List<object> { LoginEvent() }), false);
            // lobby
            Add("G:set/nick", "40", r => { if (r.S("nick").Trim() == "") throw new Fail(NotMet); r.A.Nick = r.S("nick"); var d = Ok(); foreach (var kv in Block(r.A, "40")) d[kv.Key] = kv.Value; return d; });
            Add("G:skip/tutorial", "16", SkipTutorial);
            Add("G:set_notice/gm", "500", SetNotice, false);
            Add("G:reward_mail/gm", "501", GmMail, false);
            Add("G:send_chat/chat", "400", SendChat);
            Add("G:update_channel/chat", "401", r => { int c = r.I("channel"); if (c <= 0 || c > 65535) throw new Fail(NotMet); r.A.ChatChannel = c; Chat.Move(r.A.Uid, c); return Ok("channel", c); });
            // shop
            Add("G:buy_gem/pay", "90", BuyGem);
            Add("G:consume_gem/inven_max", "60", r => { if (r.A.InvenMax >= InvenMaxAll) throw new Fail(Already); Spend(r.A, 1); r.A.InvenMax = Math.Min(InvenMaxAll, r.A.InvenMax + InvenStep); return WithInfo(r.A, new[] { "22", "42" }); });
            Add("G:consume_gem/energy", "61", r => { Regen(r.A); Spend(r.A, 1); r.A.Energy = Math.Max(r.A.Energy, EnergyMax(r.A)); return WithInfo(r.A, new[] { "22", "25" }); });
            Add("G:consume_gem/friend_max", "62", r => { Spend(r.A, 1); r.A.FriendMaxBought += FriendStep; return WithInfo(r.A, new[] { "22", "46" }); });
            Add("G:consume_gem/vip", "65", BuyVip);
            Add("G:static_coupon/coupon", "700", Coupon, true, true);
            foreach (var p in new[] { new[] { "facebook_event", "306" }, new[] { "twitter_event", "307" }, new[] { "youtube_event", "308" } })
            {
                int iCode = int.Parse(p[1]);
                Add("G:" + p[0] + "/event", p[1], r => { if (!r.A.SocialRewards.Add(iCode)) throw new Fail(Already); r.A.Gem += SocialGem; return Ok("22", Block(r.A, "22")); });
            }
            // units
            Add("G:sell/user_monster", "57", Sell);
            Add("G:reinforce/user_monster", "58", Reinforce);
            Add("G:evolve/user_monster", "59", Evolve);
            Add("G:set/team", "49", SetTeam);
            Add("G:set/leader", "70", r => { Own(r.A, r.L("slot_index")); r.A.Leader = r.L("slot_index"); return Ok(); });
            Add("G:set_pilot/pilot", "96", r => { if (!r.A.Operators.Contains(r.I("index"))) throw new Fail(NotMet); r.A.Pilot = r.I("index"); return WithInfo(r.A, new[] { "95" }); });
            Add("G:set_ship/pilot", "97", SetShip);
            Add("G:consume_gem/pilot", "64", BuyPilot);
            // gacha
            Add("G:consume_gem/gacha", "63", r => Draw(r.A, r.I("gacha_type") == 3 ? 3 : 2, r.I("gacha_num")));
            Add("G:gacha/helper", "68", r => Draw(r.A, 0, r.I("gacha_num")));
            Add("G:gacha/ticket", "69", r => Draw(r.A, 4, 1));
            Add("G:gacha/zeta_ticket", "67", r => Draw(r.A, 5, 1));
            // friends and mail
            Add("G:search/friend", "71", FindUser);
            Add("G:add_friend/mail", "None", r => { RequestFriend(r.A, Get(r.L("to_uid"))); return Ok(); });
            Add("G:add/friend", "47", AcceptFriend);
            Add("G:remove/friend", "48", RemoveFriend);
            Add("G:list/adventurer", "50", Adventurers);
            Add("G:send/mail", "None", SendMail);
            Add("G:receive/mail", "81", r => Ok("84", MailBox(r.A)));
            Add("G:read/mail", "85", ReadMail);
            Add("G:remove/mail", "83", r => { if (r.A.Mails.RemoveAll(m => m.Id.ToString() == r.S("mail_id")) == 0) throw new Fail(NotFound); return Ok("84", MailBox(r.A)); });   // the client lists the mailbox again only from an 84 block
            // ranks and recommendation
            Add("G:get_rank/league", "181", r => { Seasons(); return Ok("tier", LeagueTier(LeagueRank(r.A)), "rank", LeagueRank(r.A), "point", r.A.LeaguePoint, "has_reward", r.A.LeagueReward); });
            Add("G:get_top_rank/league", "182", r => { Seasons(); return Ok("top_rank", LeagueTop(r.A)); });
            Add("G:get_reward/league", "183", LeagueReward);
            Add("G:get_rank/time_attack", "186", r => { int i = TaIndex(r); Seasons(); return Ok("index", i, "clear_time", r.A.ClearTime[i - 1], "rank", TimeRank(r.A, i), "has_reward", r.A.TimeReward[i - 1]); });
            Add("G:get_top_rank/time_attack", "187", r => { int i = TaIndex(r); Seasons(); return Ok("index", i, "top_rank", TimeTop(r.A, i)); });
            Add("G:get_reward/time_attack", "188", TimeReward);
            Add("G:recommend_user/recommend", "251", RecommendUser);
            Add("G:get_user_reward/recommend", "252", RecommendReward);
            // achievements
            Add("G:info/achievement", "160", r => Achievements(r.A));
            Add("G:complete/achievement", "161", CompleteAchievement);
            Add("G:get_reward/achievement", "162", AchievementReward);
            // battle
            Add("G:start/dungeon", "52", StartDungeon);
            Add("G:done/dungeon", "53", DoneDungeon);
            Add("G:cancel/dungeon", "54", r => { r.A.Play = null; return Ok(); });
            Add("G:continue/dungeon", "55", r => { if (r.A.Play == null || r.A.Play.Dungeon != r.I("dungeon_id")) throw new Fail(NotFound); Spend(r.A, ContinuePrice); return Ok("gem", Block(r.A, "22")); });
            Add("G:restart/dungeon", "110", RestartDungeon);
            // Kakao
            Add("G:kakao/invite", "810", r => { if (!r.A.KakaoInvites.Add(r.S("k_uid"))) throw new Fail(Already); return WithInfo(r.A, new[] { "811" }); });
            Add("G:kakao/send_gift", "821", KakaoGift);
            Add("G:kakao/add_friend_mail", "830", r => { RequestFriend(r.A, Accounts.Values.FirstOrDefault(x => x.KakaoId != "" && x.KakaoId == r.S("k_uid"))); return Ok(); });
            Add("G:kakao/block_message", "841", r => Ok());
        }

        #endregion

        #region Start-up, account, log-in

        Dictionary<string, object> NewAccount(Req r)
        {
            if (r.S("password") == "") throw new Fail(WrongPassword);
            long uid;
            do uid = 1000000000L + (long)(Rnd.NextDouble() * 1147483647L); while (Accounts.ContainsKey(uid));
            long now = Now();
            var a = new Account { Uid = uid, Password = r.S("password"), JoinTs = now, LastTs = now, EnergyTs = now, InvenMax = InvenStart, Gold = StartGold };
            a.Energy = EnergyMax(a);
            Accounts[uid] = a;
            return Ok("2", D("uid", uid));
        }

        Dictionary<string, object> GetToken(Req r)
        {
            if (r.A == null) throw new Fail(NotFound);
            if (r.S("password") != r.A.Password) throw new Fail(WrongPassword);
            r.A.Token = Guid.NewGuid().ToString("N");
            return Ok("3", D("token", r.A.Token));
        }

        Dictionary<string, object> Login(Req r)
        {
            Account a = r.A;
            long now = Now();
            if (Day(now) != a.LoginDay)
            {
                a.LoginDay = Day(now);
                a.FriendsUsedToday = a.AdventurersUsedToday = 0;
                a.LoginCount++;
                int iMonth = Time(now).AddHours(-4).Month;
                if (iMonth != a.LoginMonth) { a.LoginMonth = iMonth; a.MonthLogins = 0; }
                a.MonthLogins = Math.Min(30, a.MonthLogins + 1);
                var blocks = new HashSet<string>();
                var w = LoginReward(a.MonthLogins);
                Grant(a, w[0], w[1], 1, blocks);
                if ((Time(now).Date - Time(a.JoinTs).Date).TotalDays < 7)
                {
                    a.BeginnerLogins++;
                    foreach (var n in T.Newcomer) if (n[0] == a.BeginnerLogins) Grant(a, n[1], n[2], 1, blocks);
                }
            }
            return Ok();
        }

        // The month's login stamp card: a gem every seventh day, gold on the others.
        static int[] LoginReward(int iDay) { return iDay % 7 == 0 ? new[] { 1, 1 } : new[] { 3, 500 + 100 * iDay }; }
        Dictionary<string, object> LoginEvent()
        {
            DateTime t = Time(Now()).AddHours(-4);
            var l = new List<object>();
            for (int d = 1; d <= 30; d++) { var w = LoginReward(d); l.Add(D("date", d, "type", w[0], "number", w[1], "id", 0, "level", 0)); }
            return D("added_ts", (long)(new DateTime(t.Year, t.Month, 1, 4, 0, 0) - Base).TotalMilliseconds, "year", t.Year, "month", t.Month, "reward_list", l);
        }

        Dictionary<string, object> EventTimes()
        {
            long now = Now();
            DateTime t = Time(now).AddHours(-4);
            long lMonth = (long)(new DateTime(t.Year, t.Month, 1, 4, 0, 0) - Base).TotalMilliseconds;
            return Ok("204", D("timestamp", ListTs), "205", D("timestamp", ListTs), "206", D("timestamp", ListTs), "207", D("timestamp", lMonth),
                      "208", D("timestamp", ListTs), "217", D("timestamp", ListTs), "211", D(),
                      "212", D("enabled", TicketEnd > 0, "start_ts", TicketStart, "end_ts", TicketEnd),
                      "213", D("enabled", true, "start_ts", StartTs - 86400000L, "end_ts", StartTs + 30 * 86400000L, "start_ts_jp", StartTs - 86400000L, "end_ts_jp", StartTs + 30 * 86400000L),
                      "215", D("enabled", false, "start_ts", 0L, "end_ts", 0L));
        }

        // Special and time-attack colonies (their title rows in DUNGEON_INFO) are open for thirty days from the server's start;
        // the weekday colonies 1250..1290 the client adds itself.
        List<object> PeriodDungeons()
        {
            var l = new List<object>();
            foreach (var c in T.Colonies.Values)
                if (c.Index % 10 == 0 && ((c.Index / 1000 == 1 && (c.Index < 1250 || c.Index > 1290)) || c.Index >= 1000000))
                    l.Add(D("dungeon_id", c.Index, "start_ts", StartTs - 86400000L, "end_ts", StartTs + 30 * 86400000L, "user_sort", 0, "event_type", 0));
            return l;
        }

        Dictionary<string, object> InitUser(Req r)
        {
            Account a = r.A;
            if (a.Initialized) throw new Fail(Already);
            string strNick = r.S("nick").Trim();
            if (strNick == "") throw new Fail(NotMet);
            a.Nick = strNick;
            a.Type = r.I("base_type");
            int iStarter = T.Robots.ContainsKey(a.Type) ? a.Type : T.Robots.Keys.Where(k => k < 10000).DefaultIfEmpty(0).Min();
            if (iStarter > 0)
            {
                Robot s = AddRobot(a, iStarter, 1);
                a.Teams[0, 0] = a.Leader = s.Slot;
            }
            a.Initialized = true;
            a.LastTs = Now();
            return WithInfo(a, new[] { "40", "42", "41", "43", "72", "22", "23", "25", "27", "95", "15", "51", "56" });
        }

        Dictionary<string, object> SetRelocate(Req r)
        {
            if (r.S("password") != r.A.Password) throw new Fail(WrongPassword);
            r.A.DataTransfer = r.S("set") == "1";
            return Ok("set", r.A.DataTransfer);
        }

        // A new device takes over the account of the uid in the path if its password is the transfer code and its transfer is switched on.
        Dictionary<string, object> Relocate(Req r)
        {
            var a = r.A;
            if (a == null || a.Password != r.S("password")) throw new Fail(NotFound);
            if (!a.DataTransfer) throw new Fail(Already);
            if (r.S("new_password") == "") throw new Fail(WrongPassword);
            a.Password = r.S("new_password");
            a.DataTransfer = false;
            a.Token = "";
            return Ok("2", D("uid", a.Uid));
        }

        // Skipping the tutorial counts its five dungeons as cleared and hands over what the client shows: 5 gems if none, 20 energy.
        Dictionary<string, object> SkipTutorial(Req r)
        {
            for (int i = 1; i <= 5; i++) r.A.Dungeons[9001 + i * 10] = 2;
            if (r.A.Gem == 0) r.A.Gem = 5;
            Regen(r.A);
            r.A.Energy = 20;
            r.A.TutorialIndex = 0;
            return WithInfo(r.A, new[] { "22", "25", "51" });
        }

        #endregion

        #region Lobby: GM, chat, shop

        Dictionary<string, object> SetNotice(Req r)
        {
            if (r.S("gm_id") != GmId || r.S("gm_password") != GmPassword) throw new Fail(WrongPassword);
            for (int i = 1; i <= r.I("lang_cnt"); i++)
            {
                string strLang = r.S("lang" + i), strText = r.S("text" + i), strOld;
                if (!Notices.TryGetValue(strLang, out strOld)) strOld = "|";
                Notices[strLang] = strText.Contains("|") ? strText : strText + strOld.Substring(strOld.IndexOf('|'));
            }
            return Ok();
        }

        Dictionary<string, object> GmMail(Req r)
        {
            if (r.S("gm_id") != GmId || r.S("gm_password") != GmPassword) throw new Fail(WrongPassword);
            Account to = Get(r.L("to_uid"));
            if (to == null) throw new Fail(NotFound);
            var m = NewMail(to, r.I("mail_type") == 0 ? 10 : r.I("mail_type"), 0, "GM", r.S("content"));
            int iType = r.I("attach_type");
            if (iType == 5) m.Attach.Add(new Attach { Type = 5, Id = r.I("attach_num"), Level = 1 });
            else if (iType > 0) m.Attach.Add(new Attach { Type = iType, Number = r.I("attach_num") });
            return Ok();
        }

        Dictionary<string, object> SendChat(Req r)
        {
            string strMsg = r.S("msg").Replace("\n", " ").Trim();
            if (strMsg == "") throw new Fail(NotMet);
            Chat.Say(r.A.Uid, r.A.ChatChannel, r.A.Nick, strMsg);
            return Ok();
        }

        Dictionary<string, object> BuyVip(Req r)
        {
            int[] days = { 7, 30, 90 };
            int[][] prices = { new[] { 7, 25, 55 }, new[] { 10, 35, 70 } };
            int iType = r.I("type"), iDay = Array.IndexOf(days, r.I("period"));
            if (iType < 1 || iType > 2 || iDay < 0) throw new Fail(NotFound);
            Spend(r.A, prices[iType - 1][iDay]);
            long now = Now(), lAdd = days[iDay] * 86400000L;
            if (iType == 1) r.A.VipEnd = Math.Max(now, r.A.VipEnd) + lAdd;
            else r.A.VvipEnd = Math.Max(now, r.A.VvipEnd) + lAdd;
            return WithInfo(r.A, new[] { "22", "240" });
        }

        // Holds a few codes: each account redeems a code once, while the code has redemptions left.
        Dictionary<string, object> Coupon(Req r)
        {
            string strCode = r.S("code").Trim().ToUpperInvariant();
            Attach c;
            int iLeft;
            if (!Coupons.TryGetValue(strCode, out c)) throw new Fail(CouponInvalid);
            if (r.A.Coupons.Contains(strCode) || (CouponsLeft.TryGetValue(strCode, out iLeft) && iLeft <= 0)) throw new Fail(CouponUsed);
            r.A.Coupons.Add(strCode);
            if (CouponsLeft.ContainsKey(strCode)) CouponsLeft[strCode]--;
            var blocks = new HashSet<string>();
            Grant(r.A, c.Type, c.Type == 5 ? c.Id : c.Number, c.Level, blocks);
            var d = Ok("type", c.Type, "num", c.Number, "id", c.Id, "level", c.Level);
            foreach (var kv in Blocks(r.A, blocks)) d[kv.Key] = kv.Value;
            return d;
        }

        // Google's purchase data (base64 JSON): the product names the gems, the order id is taken once.
        Dictionary<string, object> BuyGem(Req r)
        {
            string strData;
            try { strData = Encoding.UTF8.GetString(Convert.FromBase64String(r.S("data"))); }
            catch (FormatException) { throw new Fail(NotMet); }
            string strProduct = Regex.Match(strData, "\"productId\"\\s*:\\s*\"([^\"]*)\"").Groups[1].Value;
            string strOrder = Regex.Match(strData, "\"orderId\"\\s*:\\s*\"([^\"]*)\"").Groups[1].Value;
            var state = Regex.Match(strData, "\"purchaseState\"\\s*:\\s*(\\d+)");
            if (state.Success && state.Groups[1].Value != "0") throw new Fail(NotMet);
            int iGem;
            if (!GemProducts.TryGetValue(strProduct, out iGem)) throw new Fail(NotFound);
            if (strOrder == "" || !r.A.Orders.Add(strOrder)) throw new Fail(Already);
            r.A.Gem += iGem;
            r.A.PaySum += iGem;
            r.A.PayCount++;
            r.A.PayTs = Now();
            return WithInfo(r.A, new[] { "22", "91" });
        }

        #endregion

        #region Units

        Dictionary<string, object> Sell(Req r)
        {
            var l = Slots(r.S("slot_index"));
            if (l.Count == 0) throw new Fail(NotFound);
            int iGold = 0;
            foreach (long s in l.Distinct())
            {
                Robot b = Own(r.A, s);
                if (InTeam(r.A, s) || r.A.Leader == s) throw new Fail(NotMet);
                RobotInfo t;
                if (T.Robots.TryGetValue(b.Index, out t)) iGold += T.RobotLevel(b.Index, b.Exp) * t.Price;
                iGold += (b.Hp % 1000 + b.Atk % 1000 + b.Rec % 1000) * 10000;
            }
            foreach (long s in l) r.A.Robots.Remove(s);
            r.A.Gold += iGold;
            return WithInfo(r.A, new[] { "41", "23" });
        }

        // Materials (any robot but the representative) feed the base: exp as the client's RefreshPowerUpMonster counts it, their plus values, and a chance of a skill level each
        // when they share the base's skill; a "great" (x1.5) or "perfect" (x2) bonus is drawn.
        Dictionary<string, object> Reinforce(Req r)
        {
            Account a = r.A;
            Robot b = Own(a, r.L("base_monster"));
            var l = Slots(r.S("used_monster")).Distinct().ToList();
            if (l.Count == 0 || l.Contains(b.Slot)) throw new Fail(NotMet);
            var mats = l.Select(s => Own(a, s)).ToList();
            if (l.Contains(a.Leader)) throw new Fail(NotMet);
            int iGold = Math.Max(0, r.I("gold"));
            if (a.Gold < iGold) throw new Fail(NotEnough);
            RobotInfo tb;
            T.Robots.TryGetValue(b.Index, out tb);
            double fExp = 0;
            foreach (Robot m in mats)
            {
                RobotInfo tm;
                if (!T.Robots.TryGetValue(m.Index, out tm)) continue;
                fExp += (int)Math.Round(T.RobotLevel(m.Index, m.Exp) * tm.ExpBase * (tb != null && tb.Color1 == tm.Color1 ? 1.5f : 1f));
            }
            if (a.VvipEnd > Now()) fExp *= 1.1;
            int iBonus = Rnd.Next(100) < 5 ? 2 : Rnd.Next(100) < 15 ? 1 : 0;
            fExp *= iBonus == 2 ? 2.0 : iBonus == 1 ? 1.5 : 1.0;
            b.Exp = Math.Min(b.Exp + (int)fExp, Math.Max(b.Exp, T.RobotMaxExp(b.Index)));
            int iSkillMax = Math.Max(1, r.I("skill_max"));
            foreach (Robot m in mats)
            {
                RobotInfo tm;
                if (tb != null && T.Robots.TryGetValue(m.Index, out tm) && tm.Skill == tb.Skill && Rnd.Next(2) == 0) b.Skill = Math.Min(iSkillMax, b.Skill + 1);
                b.Hp += m.Hp; b.Atk += m.Atk; b.Rec += m.Rec;
                Remove(a, m.Slot);
            }
            a.Gold -= iGold;
            if (r.I("tutorial_index") != 0) a.TutorialIndex = r.I("tutorial_index");
            return Ok("info", D("26", RobotJson(b), "140", D("bonus_type", iBonus), "23", Block(a, "23")));
        }

        // Evolving needs the base at its max level and the target's own material list; the base becomes the target at level 1.
        Dictionary<string, object> Evolve(Req r)
        {
            Account a = r.A;
            Robot b = Own(a, r.L("base_monster"));
            RobotInfo tb, tt;
            int iTarget = r.I("evolved_monster");
            if (!T.Robots.TryGetValue(b.Index, out tb) || !T.Robots.TryGetValue(iTarget, out tt) || tt.UpgradeBefore != b.Index) throw new Fail(NotMet);
            int iLevel = T.RobotLevel(b.Index, b.Exp);
            if (iLevel < tb.MaxLevel) throw new Fail(NotMet);
            var l = Slots(r.S("used_monster")).Distinct().ToList();
            var mats = l.Select(s => Own(a, s)).ToList();
            if (l.Contains(b.Slot) || l.Contains(a.Leader)) throw new Fail(NotMet);
            var need = tt.UpgradeItems.Where(i => i > 0).OrderBy(i => i).ToList();
            if (!need.SequenceEqual(mats.Select(m => m.Index).OrderBy(i => i))) throw new Fail(NotMet);
            int iGold = iLevel * mats.Count * 100;
            if (a.Gold < iGold) throw new Fail(NotEnough);
            a.Gold -= iGold;
            foreach (Robot m in mats) Remove(a, m.Slot);
            b.Index = iTarget;
            b.Exp = 0;
            return WithInfo(a, new[] { "23" });
        }

        Dictionary<string, object> SetTeam(Req r)
        {
            var teams = new long[5, 5];
            for (int t = 0; t < 5; t++)
                for (int j = 0; j < 5; j++)
                {
                    long s = r.L(j == 0 ? "leader_" + (t + 1) : "sub_" + (t + 1) + "_" + j);
                    if (s > 0) Own(r.A, s); else s = 0;
                    for (int k = 0; k < j; k++) if (s != 0 && teams[t, k] == s) throw new Fail(NotMet);
                    teams[t, j] = s;
                }
            r.A.Teams = teams;
            if (r.I("tutorial_index") != 0) r.A.TutorialIndex = r.I("tutorial_index");
            return Ok();
        }

        Dictionary<string, object> SetShip(Req r)
        {
            int iShip = r.I("index"), iLevel;
            if (iShip < 10000 || iShip > 10006) throw new Fail(NotFound);
            if (T.ShipUnlockLevel.TryGetValue(iShip, out iLevel) && Level(r.A) < iLevel) throw new Fail(NotMet);
            r.A.Ship = iShip;
            return WithInfo(r.A, new[] { "95" });
        }

        Dictionary<string, object> BuyPilot(Req r)
        {
            int iIndex = r.I("index"), iPrice;
            if (!T.OperatorPrice.TryGetValue(iIndex, out iPrice)) throw new Fail(NotFound);
            if (r.A.Operators.Contains(iIndex)) throw new Fail(Already);
            Spend(r.A, iPrice);
            r.A.Operators.Add(iIndex);
            r.A.Pilot = iIndex;
            return WithInfo(r.A, new[] { "95", "22" });
        }

        // machine: 0 helper (friend points, normal rates), 2 rare, 3 special (gems, rare rates), 4 ticket, 5 zeta ticket.
        Dictionary<string, object> Draw(Account a, int iMachine, int iNum)
        {
            int iCount = iNum >= 10 ? 11 : 1;
            if (a.Robots.Count > a.InvenMax) throw new Fail(Full);
            var pool = T.Gacha.Where(g => T.Robots.ContainsKey(g.Robot) && (iMachine == 0 ? g.NormalRate : g.RareRate) > 0).ToList();
            if (pool.Count == 0) throw new Fail(NotFound);
            var blocks = new List<string>();
            switch (iMachine)
            {
                case 0: if (a.FriendPoint < HelperPrice * (iCount == 1 ? 1 : 10)) throw new Fail(NotEnough); a.FriendPoint -= HelperPrice * (iCount == 1 ? 1 : 10); a.CapsuleHelper += iCount; blocks.Add("27"); break;
                case 4: if (a.Ticket < 1) throw new Fail(NotEnough); a.Ticket--; a.CapsuleRare++; blocks.Add("29"); break;
                case 5: if (a.ZetaTicket < 1) throw new Fail(NotEnough); a.ZetaTicket--; a.CapsuleRare++; blocks.Add("30"); break;
                default:
                    Spend(a, RarePrice * (iCount == 1 ? 1 : 10));
                    if (iMachine == 3) a.CapsuleSpecial += iCount; else a.CapsuleRare += iCount;
                    blocks.Add("22");
                    break;
            }
            var got = new List<Robot>();
            double fSum = pool.Sum(g => (double)(iMachine == 0 ? g.NormalRate : g.RareRate));
            for (int i = 0; i < iCount; i++)
            {
                double f = Rnd.NextDouble() * fSum;
                GachaRow pick = pool[pool.Count - 1];
                foreach (var g in pool) { f -= iMachine == 0 ? g.NormalRate : g.RareRate; if (f < 0) { pick = g; break; } }
                got.Add(AddRobot(a, pick.Robot, 1));
            }
            var info = Blocks(a, blocks);
            if (iCount == 1) info["26"] = RobotJson(got[0]);
            else info["31"] = D("list", got.Select(g => (object)RobotJson(g)).ToList());
            var rare = got.Where(g => T.Robots[g.Index].Rare >= 4 && g.Index < 65536).Select(g => g.Index).ToList();
            if (rare.Count > 0) Chat.Ticker(a.Uid, a.Nick, rare);
            return Ok("info", info);
        }

        #endregion

        #region Friends and mail

        Dictionary<string, object> FindUser(Req r)
        {
            Account u = Get(r.L("friend_id"));
            if (u == null || !u.Initialized) throw new Fail(NotFound);
            Robot rep = Representative(u) ?? new Robot();
            return Ok("190", D("uid", u.Uid, "nick", u.Nick, "type", u.Type, "rank", Level(u), "monster_id", rep.Index, "monster_exp", rep.Exp, "friend_max", FriendMax(u)),
                      "info", D("friend_num", u.Friends.Count));
        }

        Mail NewMail(Account to, int iType, long lFrom, string strFrom, string strContent)
        {
            var m = new Mail { Id = to.Mails.Count == 0 ? 1 : to.Mails.Max(x => x.Id) + 1, SendTs = Now(), From = lFrom, FromName = strFrom, Type = iType, Content = strContent ?? "" };
            to.Mails.Add(m);
            return m;
        }

        void RequestFriend(Account a, Account to)
        {
            if (to == null || to == a || !to.Initialized) throw new Fail(NotFound);
            if (a.Friends.ContainsKey(to.Uid) || to.Mails.Any(m => m.Type == 2 && m.From == a.Uid)) throw new Fail(Already);
            if (to.Friends.Count >= FriendMax(to)) throw new Fail(Full);
            NewMail(to, 2, a.Uid, a.Nick, "");
        }

        Dictionary<string, object> AcceptFriend(Req r)
        {
            Account u = Get(r.L("friend_id"));
            if (u == null || !r.A.Mails.Any(m => m.Type == 2 && m.From == u.Uid)) throw new Fail(NotFound);
            if (r.A.Friends.ContainsKey(u.Uid)) throw new Fail(Already);
            if (r.A.Friends.Count >= FriendMax(r.A) || u.Friends.Count >= FriendMax(u)) throw new Fail(Full);
            long now = Now();
            r.A.Friends[u.Uid] = now;
            u.Friends[r.A.Uid] = now;
            return WithInfo(r.A, new[] { "45" });
        }

        Dictionary<string, object> RemoveFriend(Req r)
        {
            Account u = Get(r.L("friend_id"));
            if (u == null || !r.A.Friends.Remove(u.Uid)) throw new Fail(NotFound);
            u.Friends.Remove(r.A.Uid);
            return WithInfo(r.A, new[] { "45" });
        }

        // Up to ten other players who are not friends, most recently played first.
        Dictionary<string, object> Adventurers(Req r)
        {
            var l = Accounts.Values.Where(u => u != r.A && u.Initialized && !r.A.Friends.ContainsKey(u.Uid) && u.Robots.Count > 0)
                                   .OrderByDescending(u => u.LastTs).Take(10).Select(u => (object)User(u, r.A)).ToList();
            return Ok("friend_max", FriendMax(r.A), "list", l);
        }

        Dictionary<string, object> SendMail(Req r)
        {
            Account to = Get(r.L("fid"));
            if (to == null || !r.A.Friends.ContainsKey(to.Uid)) throw new Fail(NotFound);
            string strContent = r.S("content").Replace("\n", " ").Replace("\t", " ");
            if (strContent.Trim() == "") throw new Fail(NotMet);
            NewMail(to, 1, r.A.Uid, r.A.Nick, strContent);
            return Ok();
        }

        Dictionary<string, object> MailJson(Mail m, Account a)
        {
            Account from = Get(m.From);
            object content = m.Content;
            if (m.Type == 9 || m.Type == 101) content = m.Content.Select(c => (object)(int)c).ToList();
            var d = D("id", m.Id.ToString(), "send_ts", m.SendTs, "type", m.Type, "content", content,
                      "from_user", m.Type <= 2 && from != null ? (object)User(from, a) : m.FromName, "read", m.Read);
            if (m.Attach.Count > 0)
                d["attach_list"] = m.Attach.Select(t => (object)(t.Type == 5 ? D("type", 5, "id", t.Id, "level", t.Level) : D("type", t.Type, "number", t.Number))).ToList();
            return d;
        }

        Dictionary<string, object> MailBox(Account a) { return D("list", a.Mails.Select(m => (object)MailJson(m, a)).ToList()); }

        Dictionary<string, object> ReadMail(Req r)
        {
            Mail m = r.A.Mails.FirstOrDefault(x => x.Id.ToString() == r.S("mail_id"));
            if (m == null) throw new Fail(NotFound);
            var blocks = new HashSet<string>();
            if (!m.Read)
            {
                m.Read = true;
                foreach (Attach t in m.Attach) Grant(r.A, t.Type, t.Type == 5 ? t.Id : t.Number, t.Level, blocks);
            }
            return WithInfo(r.A, blocks);
        }

        Dictionary<string, object> KakaoGift(Req r)
        {
            string k = r.S("k_uid");
            long lLast;
            if (r.A.KakaoGifts.TryGetValue(k, out lLast) && Day(lLast) == Day(Now())) throw new Fail(Already);
            r.A.KakaoGifts[k] = Now();
            Account to = Accounts.Values.FirstOrDefault(x => x.KakaoId != "" && x.KakaoId == k);
            if (to != null) NewMail(to, 7, r.A.Uid, r.A.Nick, "").Attach.Add(new Attach { Type = 4, Number = 10 });
            return WithInfo(r.A, new[] { "820" });
        }

        #endregion

        #region Ranks, recommendation, achievements

        // Seasons are weekly: the league turns on Monday 17:00, time attack on Tuesday 17:00. At the turn each player's
        // standing is kept for the reward and the points start again.
        void Seasons()
        {
            int iLeague = Season(LeagueAnchor), iTime = Season(TimeAttackAnchor);
            if (iLeague != LeagueSeason)
            {
                foreach (var a in Accounts.Values.Where(x => x.LeaguePoint > 0).ToList())
                {
                    a.LastLeagueRank = LeagueRank(a); a.LastLeagueTier = LeagueTier(a.LastLeagueRank); a.LastLeaguePoint = a.LeaguePoint; a.LeagueReward = true;
                }
                foreach (var a in Accounts.Values) a.LeaguePoint = 0;
                LeagueSeason = iLeague;
            }
            if (iTime != TimeAttackSeason)
            {
                for (int i = 1; i <= 3; i++)
                    foreach (var a in Accounts.Values.Where(x => x.ClearTime[i - 1] > 0).ToList())
                    {
                        a.LastTimeRank[i - 1] = TimeRank(a, i); a.LastClearTime[i - 1] = a.ClearTime[i - 1]; a.TimeReward[i - 1] = true;
                    }
                foreach (var a in Accounts.Values) a.ClearTime = new int[3];
                TimeAttackSeason = iTime;
            }
        }
        int LeagueRank(Account a) { return a.LeaguePoint <= 0 ? 0 : 1 + Accounts.Values.Count(x => x.LeaguePoint > a.LeaguePoint); }
        static RewardRow RankRow(List<RewardRow> l, int iRank) { return iRank <= 0 ? null : l.FirstOrDefault(w => w.From <= iRank && (w.To == 0 || iRank <= w.To)); }
        int LeagueTier(int iRank) { var w = RankRow(T.LeagueRewards, iRank); return w == null ? 0 : w.Index; }
        List<object> LeagueTop(Account viewer)
        {
            return Accounts.Values.Where(x => x.LeaguePoint > 0).OrderByDescending(x => x.LeaguePoint).Take(100)
                .Select(x => { var d = User(x, viewer); d["point"] = x.LeaguePoint; d["ranking"] = LeagueRank(x); return (object)d; }).ToList();
        }
        Dictionary<string, object> LeagueReward(Req r)
        {
            Seasons();
            if (!r.A.LeagueReward) throw new Fail(NotMet);
            r.A.LeagueReward = false;
            var blocks = new HashSet<string>();
            var w = RankRow(T.LeagueRewards, r.A.LastLeagueRank);
            if (w != null) GrantRow(r.A, w, blocks);
            var d = Ok("tier", r.A.LastLeagueTier, "rank", r.A.LastLeagueRank, "point", r.A.LastLeaguePoint);
            foreach (var kv in Blocks(r.A, blocks)) d[kv.Key] = kv.Value;
            return d;
        }

        int TaIndex(Req r) { int i = r.I("index"); if (i < 1 || i > 3) throw new Fail(NotFound); return i; }
        static int TaIndex(int iDungeon) { return Math.Max(1, Math.Min(3, iDungeon % 10)); }
        int TimeRank(Account a, int i) { int t = a.ClearTime[i - 1]; return t <= 0 ? 0 : 1 + Accounts.Values.Count(x => x.ClearTime[i - 1] > 0 && x.ClearTime[i - 1] < t); }
        List<object> TimeTop(Account viewer, int i)
        {
            return Accounts.Values.Where(x => x.ClearTime[i - 1] > 0).OrderBy(x => x.ClearTime[i - 1]).Take(100)
                .Select(x => { var d = User(x, viewer); d["clear_time"] = x.ClearTime[i - 1]; d["ranking"] = TimeRank(x, i); return (object)d; }).ToList();
        }
        Dictionary<string, object> TimeReward(Req r)
        {
            int i = TaIndex(r);
            Seasons();
            if (!r.A.TimeReward[i - 1]) throw new Fail(NotMet);
            r.A.TimeReward[i - 1] = false;
            var blocks = new HashSet<string>();
            var w = RankRow(T.TimeAttackRewards[i - 1], r.A.LastTimeRank[i - 1]);
            if (w != null) GrantRow(r.A, w, blocks);
            var d = Ok("index", i, "rank", r.A.LastTimeRank[i - 1], "clear_time", r.A.LastClearTime[i - 1]);
            foreach (var kv in Blocks(r.A, blocks)) d[kv.Key] = kv.Value;
            return d;
        }

        // Text/Recommend numbers its rewards as Lobby_Recommendation_Reward_Item shows them: 1 gold, 2 friend points, 3 gems,
        // 4 ticket, 5 robot, 6/7 VIP/VVIP days.
        void GrantRecommend(Account a, RewardRow w, HashSet<string> blocks)
        {
            int[] map = { 0, 3, 4, 1, 6, 5 };
            for (int i = 0; i < 5; i++)
            {
                int t = w.Types[i], v = w.Values[i];
                if (t >= 1 && t <= 5) Grant(a, map[t], v, 1, blocks);
                else if (t == 6 || t == 7)
                {
                    long lAdd = v * 86400000L;
                    if (t == 6) a.VipEnd = Math.Max(Now(), a.VipEnd) + lAdd; else a.VvipEnd = Math.Max(Now(), a.VvipEnd) + lAdd;
                    blocks.Add("240");
                }
            }
        }

        Dictionary<string, object> RecommendUser(Req r)
        {
            Account to = Get(r.L("to_uid"));
            if (to == null || to == r.A) throw new Fail(NotFound);
            if (r.A.RecommendedUid != 0) throw new Fail(Already);
            r.A.RecommendedUid = to.Uid;
            to.RecommendCount++;
            var blocks = new HashSet<string> { "250" };
            var w = T.Recommend.FirstOrDefault(x => x.Index == 0);
            if (w != null) GrantRecommend(r.A, w, blocks);
            return WithInfo(r.A, blocks);
        }

        Dictionary<string, object> RecommendReward(Req r)
        {
            int n = r.I("num");
            if (n < 1 || n > r.A.RecommendCount) throw new Fail(NotMet);
            if (!r.A.RecommendRewards.Add(n)) throw new Fail(Already);
            var blocks = new HashSet<string> { "250" };
            var w = T.Recommend.Where(x => x.Index <= n).OrderByDescending(x => x.Index).FirstOrDefault();
            if (w != null) GrantRecommend(r.A, w, blocks);
            return WithInfo(r.A, blocks);
        }

        Dictionary<string, object> Achievements(Account a)
        {
            var l = T.Achievements.Keys.Where(i => a.AchvTs.ContainsKey(i))
                .Select(i => (object)D("index", i, "achv_ts", a.AchvTs[i], "get_ts", a.AchvGetTs.ContainsKey(i) ? a.AchvGetTs[i] : 0L)).ToList();
            var c = new List<object> { D("type", 7, "count", a.CapsuleHelper), D("type", 8, "count", a.CapsuleRare), D("type", 11, "count", a.LoginCount), D("type", 13, "count", a.CapsuleSpecial) };
            return Ok("list", l, "cond_list", c);
        }

        // The conditions Achieve_Manager checks, on the server's state.
        bool Achieved(Account a, AchievementRow w)
        {
            switch (w.Cond)
            {
                case 1: return Level(a) >= w.Value;
                case 2: int s; return a.Dungeons.TryGetValue(w.Value, out s) && s == 2;
                case 3: return a.InvenMax >= w.Value;
                case 4: return a.Gold >= w.Value;
                case 6: return a.FriendPoint >= w.Value;
                case 7: return a.CapsuleHelper >= w.Value;
                case 8: return a.CapsuleRare >= w.Value;
                case 9: return FriendMax(a) >= w.Value;
                case 10: return a.Friends.Count >= w.Value;
                case 11: return a.LoginCount >= w.Value;
                case 13: return a.CapsuleSpecial >= w.Value;
            }
            return false;
        }

        Dictionary<string, object> CompleteAchievement(Req r)
        {
            AchievementRow w;
            if (!T.Achievements.TryGetValue(r.I("index"), out w)) throw new Fail(NotFound);
            if (r.A.AchvTs.ContainsKey(w.Index)) throw new Fail(Already);
            if (!Achieved(r.A, w)) throw new Fail(NotMet);
            r.A.AchvTs[w.Index] = Now();
            return Ok("160", Achievements(r.A));   // the client marks it complete only from a 160 list
        }

        Dictionary<string, object> AchievementReward(Req r)
        {
            AchievementRow w;
            if (!T.Achievements.TryGetValue(r.I("index"), out w)) throw new Fail(NotFound);
            if (!r.A.AchvTs.ContainsKey(w.Index)) throw new Fail(NotMet);
            if (r.A.AchvGetTs.ContainsKey(w.Index)) throw new Fail(Already);
            r.A.AchvGetTs[w.Index] = Now();
            var blocks = new HashSet<string>();
            for (int i = 0; i < 5; i++) if (w.Types[i] > 0) Grant(r.A, w.Types[i], w.Values[i], 1, blocks);
            var d = WithInfo(r.A, blocks);
            ((Dictionary<string, object>)d["info"])["160"] = Achievements(r.A);   // and received only from a 160 list
            return d;
        }

        #endregion

        #region Battle

        static int Track(int iDungeon) { switch (iDungeon / 1000) { case 0: return 0; case 5: return 1; case 6: return 2; case 2: return 10; } return -1; }

        Dictionary<string, object> DungeonBlock(Account a)
        {
            var d = D("list", a.Dungeons.Select(p => (object)D("dungeon_id", p.Key, "clear_state", p.Value)).ToList());
            var normal = a.Dungeons.Keys.Where(k => Track(k) >= 0 && Track(k) < 10).OrderBy(k => Track(k)).ThenBy(k => k).LastOrDefault();
            if (normal != 0) { d["normal"] = normal; d["normal_state"] = a.Dungeons[normal]; }
            var tech = a.Dungeons.Keys.Where(k => Track(k) == 10).DefaultIfEmpty(0).Max();
            if (tech != 0) { d["technical"] = tech; d["technical_state"] = a.Dungeons[tech]; }
            return d;
        }

        static Dictionary<string, object> PlayBlock(Play p)
        {
            Func<List<int>, List<object>> L = l => l.Select(x => (object)x).ToList();
            if (p == null)   // not playing: empty lists (monster_list makes the client reset its wave lists)
                return D("playing_state", false, "monster_list", new List<object>(), "monster_index_list", new List<object>(), "monster_level_list", new List<object>(),
                         "drop_list", new List<object>(), "chestbox_list", new List<object>(), "plus_list", new List<object>());
            return D("playing_state", true, "start_ts", p.StartTs, "team_id", p.Team, "friend_id", p.Friend, "dungeon_id", p.Dungeon, "exp", p.Exp, "gold", p.Gold,
                     "monster_list", p.Waves.Select(w => (object)L(w)).ToList(), "monster_index_list", L(p.DropIndex), "monster_level_list", L(p.DropLevel),
                     "drop_list", L(p.Drop), "chestbox_list", L(p.Box), "plus_list", L(p.Plus));
        }

        static float Chance(float f) { return f > 1 ? f / 100f : f; }

        // Waves from the colony's stage pairs (monster group, count), monsters drawn from the group by rate; each wave
        // drops at most one thing: a robot (dropItem at dropItemLv) or a gold box, as Info_DungeonMonster gives.
        Play Roll(ColonyInfo c, int iTeam, long lFriend)
        {
            var p = new Play { Dungeon = c.Index, Team = iTeam, Friend = lFriend, StartTs = Now() };
            foreach (int[] s in c.Stages.Take(10))
            {
                List<int[]> group;
                int iCount = s[1] > 0 ? Math.Min(5, s[1]) : Rnd.Next(1, 4);
                var w = new List<int>();
                if (T.MonsterGroups.TryGetValue(s[0], out group) && group.Sum(g => g[1]) > 0)
                    for (int i = 0; i < iCount; i++)
                    {
                        int f = Rnd.Next(group.Sum(g => g[1]));
                        w.Add(group.First(g => (f -= g[1]) < 0)[0]);
                    }
                else if (T.Monsters.ContainsKey(s[0])) for (int i = 0; i < iCount; i++) w.Add(s[0]);
                if (w.Count == 0) continue;
                int iDrop = 0, iIndex = 0, iLevel = 0, iBox = 0, iPlus = 0, iBoxGold = 0;
                for (int j = 0; j < w.Count; j++)
                {
                    DungeonMonster m;
                    if (!T.Monsters.TryGetValue(w[j], out m)) continue;
                    p.Exp += m.Exp;
                    p.Gold += m.Gold;
                    if (iDrop != 0 || Rnd.NextDouble() >= Chance(m.ItemDrop)) continue;
                    if (Rnd.NextDouble() < Chance(m.BoxDrop) && m.BoxValue > 0) { iDrop = j + 1; iBox = 1; iBoxGold = m.BoxValue; iIndex = m.DropItem; }
                    else if (T.Robots.ContainsKey(m.DropItem)) { iDrop = j + 1; iIndex = m.DropItem; iLevel = Math.Max(1, m.DropItemLv); iPlus = Rnd.NextDouble() < Chance(m.PartsDrop) ? 1 : 0; }
                }
                p.Waves.Add(w);
                p.Drop.Add(iDrop); p.DropIndex.Add(iIndex); p.DropLevel.Add(iLevel); p.Box.Add(iBox); p.Plus.Add(iPlus); p.BoxGold.Add(iBoxGold);
            }
            return p;
        }

        Dictionary<string, object> StartDungeon(Req r)
        {
            Account a = r.A;
            ColonyInfo c;
            if (!T.Colonies.TryGetValue(r.I("dungeon_id"), out c) || c.Index % 10 == 0) throw new Fail(NotFound);
            int iTeam = r.I("team_id");
            if (iTeam < 1 || iTeam > 5 || a.Teams[iTeam - 1, 0] == 0) throw new Fail(NotMet);
            if (a.Robots.Count > a.InvenMax) throw new Fail(Full);
            long lFriend = r.L("friend_id");
            if (lFriend != 0 && Get(lFriend) == null) throw new Fail(NotFound);
            int iEnergy = c.Index / 1000 == 9 ? 0 : Math.Max(1, Math.Max(c.Energy, c.EnterEnergy));
            Regen(a);
            if (a.Energy < iEnergy) throw new Fail(NotEnough);
            a.Energy -= iEnergy;
            a.Play = Roll(c, iTeam, lFriend);
            if (!a.Dungeons.ContainsKey(c.Index)) a.Dungeons[c.Index] = 1;
            return WithInfo(a, new[] { "56", "25" });
        }

        Dictionary<string, object> RestartDungeon(Req r)
        {
            if (r.A.Play == null) throw new Fail(NotFound);
            Account f = Get(r.A.Play.Friend);
            Robot rep = f == null ? null : Representative(f) ?? new Robot();
            var d = WithInfo(r.A, new[] { "56" });
            var info = (Dictionary<string, object>)d["info"];
            info["190"] = f == null ? D("uid", 0) : D("uid", f.Uid, "nick", f.Nick, "type", f.Type, "rank", Level(f), "monster_id", rep.Index, "monster_exp", rep.Exp, "friend_max", FriendMax(f));
            info["friend_num"] = f == null ? 0 : f.Friends.Count;
            return d;
        }

        // The client's data: k=v pairs XOR-ed with the build's key (DevelopInfo.EncodingString), then URL-escaped.
        public Dictionary<string, string> Decode(string strData)
        {
            byte[] b = Encoding.UTF8.GetBytes(strData);
            for (int i = 0; i < b.Length; i++) b[i] = (byte)(b[i] ^ EncodingKey[i % EncodingKey.Length]);
            var d = new Dictionary<string, string>();
            foreach (string kv in Encoding.UTF8.GetString(b).Split('&'))
            {
                int i = kv.IndexOf('=');
                if (i > 0) d[kv.Substring(0, i)] = kv.Substring(i + 1);
            }
            return d;
        }

        // Applies what start/dungeon drew: exp, gold and boxes, dropped robots, first-clear gem, helper points, league points
        // or time-attack time. Exp and gold go at the top level, which the client skips (its result screen adds them itself,
        // and none for a time attack).
        Dictionary<string, object> DoneDungeon(Req r)
        {
            Account a = r.A;
            var q = Decode(r.S("data"));
            Play p = a.Play;
            string s;
            if (p == null || !q.TryGetValue("dungeon", out s) || s != p.Dungeon.ToString()) throw new Fail(NotFound);
            if (q.TryGetValue("hack", out s) && s != "0") throw new Fail(NotMet);
            long now = Now();
            a.Play = null;
            int iLevel = Level(a);
            bool bTimeAttack = p.Dungeon >= 1000000;
            if (!bTimeAttack) a.Exp += p.Exp;
            if (Level(a) > iLevel) { Regen(a); a.Energy = Math.Max(a.Energy, EnergyMax(a)); }
            if (!bTimeAttack) a.Gold += p.Gold + p.BoxGold.Sum();
            var blocks = new List<string> { "25", "41", "51", "27", "28" };
            for (int i = 0; i < p.Drop.Count; i++)
                if (p.Drop[i] != 0 && p.Box[i] == 0 && T.Robots.ContainsKey(p.DropIndex[i]))
                {
                    Robot b = AddRobot(a, p.DropIndex[i], p.DropLevel[i]);
                    if (p.Plus[i] > 0) switch (Rnd.Next(3)) { case 0: b.Hp += p.Plus[i]; break; case 1: b.Atk += p.Plus[i]; break; default: b.Rec += p.Plus[i]; break; }
                }
            int iOld;
            bool bFirst = !a.Dungeons.TryGetValue(p.Dungeon, out iOld) || iOld != 2;
            a.Dungeons[p.Dungeon] = 2;
            var group = T.Colonies.Keys.Where(k => k / 10 == p.Dungeon / 10 && k % 10 != 0).ToList();
            if (bFirst && group.All(k => a.Dungeons.TryGetValue(k, out iOld) && iOld == 2)) a.Gem++;
            Account f = Get(p.Friend);
            if (f != null)
            {
                long lUsed;
                bool bFriend = a.Friends.ContainsKey(f.Uid);
                int iPoint = bFriend ? (a.HelperUsed.TryGetValue(f.Uid, out lUsed) && Day(lUsed) == Day(now) ? 0 : 10) : 5;
                a.FriendPoint += iPoint;
                if (bFriend) a.FriendsUsedToday++; else a.AdventurersUsedToday++;
                a.HelperUsed[f.Uid] = now;
                f.HelperPoint += 5;
                f.FriendPoint += 5;
            }
            var d = Ok("40", Block(a, "40"), "23", Block(a, "23"));
            var info = Blocks(a, blocks);
            if (p.Dungeon / 1000 == 8) { Seasons(); a.LeaguePoint += LeagueWinPoint; }
            if (bTimeAttack)
            {
                Seasons();
                int iTime = (int)((now - p.StartTs) / 10), i = TaIndex(p.Dungeon);
                if (a.ClearTime[i - 1] == 0 || iTime < a.ClearTime[i - 1]) a.ClearTime[i - 1] = iTime;
                info["189"] = D("clear_time", iTime);
            }
            d["info"] = info;
            return d;
        }

        #endregion
    }
}
