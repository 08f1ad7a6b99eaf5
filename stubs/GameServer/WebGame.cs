// Stand-in for the game's web game server and OAuth sign-in service: accounts, sessions and players kept in memory.
// Each action reads the JSON the client posts (ServerAssist / CAccount) and answers the fields the client's reply code reads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class WebGame
    {
        public static string ClientVersion = "1.00";

        // errorcode values the client reads (ErrorCode; 4 on player/getplayer = no player yet)
        public const int OK = 0, ReLogin = 1, GetPlayerData = 3, NoPlayer = 4;

        public class Account
        {
            public int Id;
            public string Name;
            public string Password;
            public string Code;
            public Player Player;
        }

        public class CardRec
        {
            public string Id;
            public int InfoId;
            public int Level = 1;
            public int Exp;
            public bool Valuable;
            public bool NewGot = true;
        }

        // AttachmentKind: 1 card (Id = card info id), 2 friendship, 3 silver, 4 gold, 5 cat coins
        public class MailRec
        {
            public int Index;
            public string Title = string.Empty;
            public long SendTime;
            public bool Readed;
            public bool AttachmentGot;
            public int Type;
            public int Id;
            public int Amount;
            public string Sender = "";
        }

        public class Player
        {
            public string Name = "";
            public int Level = 1;
            public int Exp;
            public int Stamina = 20;
            public long StaminaTime;
            public int GoldCoin = 10;
            public int SilverCoin = 1000;
            public int CatCoin;
            public int FriendshipValue;
            public int Element;
            public int MaxFriend;
            public int MaxCard;
            public string InviteCode = "";
            public string InviteCodeUsed = "";
            public List<CardRec> Cards = new List<CardRec>();
            public List<string> CardGroup = new List<string>();
            public Dictionary<int, int> LevelRecords = new Dictionary<int, int>();
            public SortedSet<int> CardRecords = new SortedSet<int>();
            public int LevelInstance;
            public List<int> LevelDrops = new List<int>();
            // the exp and silver that the entered level's enemies and silver chests give when it is won
            public int LevelExp, LevelCoins;
            public long PromotionTime;
            public HashSet<string> PromoCodesUsed = new HashSet<string>();
            public int MailIndex;
            public int Purchases;
            public List<MailRec> Mails = new List<MailRec>();
            public long GiftDay = -1;
            public int GiftCount;
            public string BindName = "";
            public HashSet<string> Orders = new HashSet<string>();
            public List<int> Friends = new List<int>();
            public List<int> Inviters = new List<int>();
        }

        // the game's own tables (the files the client downloads): stamina per player level, stamina cost per level, settings
        readonly List<int[]> m_PlayerLevels = new List<int[]>();
        readonly Dictionary<int, int> m_LevelCosts = new Dictionary<int, int>();
        readonly Dictionary<int, int> m_RevivalCosts = new Dictionary<int, int>();
        readonly Dictionary<string, int> m_Settings = new Dictionary<string, int>();
        // the daily log-in gifts, a row a day: [day, AttachmentKind, id, amount]
        readonly List<int[]> m_OnlineGifts = new List<int[]>();
        // the rounds of a level (id, fixed enemy group, enemy count) and the enemies of a group (enemy id, silver chest
        // coins, card drop group, its chance in 1000)
        readonly List<int[]> m_Rounds = new List<int[]>();
        readonly List<int[]> m_Enemies = new List<int[]>();
        // Monster rows: the exp and silver a monster gives
        readonly Dictionary<int, int[]> m_MonsterGains = new Dictionary<int, int[]>();
        // DropGeneralGroup rows: a drop group's cards (group, card info id, level, chance in 1000)
        readonly List<int[]> m_CardDrops = new List<int[]>();
        readonly Random m_Random = new Random();
        // CharacterData rows by card info id; CharacterLevelData: the exp each level needs, a column per growth type
        readonly Dictionary<int, string[]> m_CardInfos = new Dictionary<int, string[]>();
        readonly List<int[]> m_CardExp = new List<int[]>();
        readonly List<int[]> m_Rankups = new List<int[]>();
        readonly Dictionary<int, int> m_BuyPrices = new Dictionary<int, int>();
        // Skill rows: a skill's longest cool-down, which a new card's active skill starts with
        readonly Dictionary<int, int> m_SkillCDs = new Dictionary<int, int>();

        public WebGame(string tableRoot)
        {
            string dir = Path.Combine(tableRoot, "IS", "1.00", "android");
            foreach (string[] row in ReadTable(Path.Combine(dir, "PlayerLevelData.tab")))
                m_PlayerLevels.Add(row.Take(7).Select(c => (int)double.Parse(c, CultureInfo.InvariantCulture)).ToArray());
            foreach (string[] row in ReadTable(Path.Combine(dir, "LevelSetting.tab")))
            {
                m_LevelCosts[int.Parse(row[0])] = int.Parse(row[5]);
                m_RevivalCosts[int.Parse(row[0])] = int.Parse(row[9]);
            }
            foreach (string[] row in ReadTable(Path.Combine(dir, "RoundSetting.tab")))
                m_Rounds.Add(new int[] { int.Parse(row[0]), int.Parse(row[2]), int.Parse(row[3]) });
            foreach (string[] row in ReadTable(Path.Combine(dir, "EnemyGroup.tab")))
                m_Enemies.Add(new int[] { int.Parse(row[0]), int.Parse(row[1]), int.Parse(row[8]), int.Parse(row[4]), int.Parse(row[5]) });
            foreach (string[] row in ReadTable(Path.Combine(dir, "Monster.tab")))
                m_MonsterGains[int.Parse(row[0])] = new int[] { int.Parse(row[20]), int.Parse(row[21]) };
            foreach (string[] row in ReadTable(Path.Combine(dir, "DropGeneralGroup.tab")))
                m_CardDrops.Add(row.Take(4).Select(int.Parse).ToArray());
            foreach (string[] row in ReadTable(Path.Combine(dir, "OnlineGift.tab")))
                m_OnlineGifts.Add(row.Select(int.Parse).ToArray());
            string misc = Path.Combine(tableRoot, "MiscTable.tab");
            if (File.Exists(misc))
            {
                foreach (string line in File.ReadAllText(misc, Encoding.Unicode).Split('\n'))
                {
                    string[] kv = line.Trim().Split(new string[] { "\"," }, StringSplitOptions.None);
                    int v;
                    if (kv.Length == 2 && int.TryParse(kv[1].Trim(), out v)) m_Settings[kv[0].Trim('"')] = v;
                    // a price by count ({"1":5,"11":50}) is kept as name.count
                    else if (kv.Length == 2 && kv[1].Trim().StartsWith("{"))
                        foreach (KeyValuePair<string, JsonNode> price in JsonNode.Parse(kv[1].Trim()).AsObject()) m_Settings[kv[0].Trim('"') + "." + price.Key] = (int)price.Value;
                }
            }
            foreach (string[] row in ReadTable(Path.Combine(dir, "CharacterData.tab")))
                m_CardInfos[int.Parse(row[0])] = row;
            foreach (string[] row in ReadTable(Path.Combine(dir, "CharacterLevelData.tab")))
                m_CardExp.Add(row.Select(int.Parse).ToArray());
            foreach (string[] row in ReadTable(Path.Combine(dir, "Composite.tab")))
                m_Rankups.Add(row.Select(int.Parse).ToArray());
            foreach (string[] row in ReadTable(Path.Combine(dir, "BuyPrice.tab")))
                m_BuyPrices[int.Parse(row[0])] = int.Parse(row[2]);
            foreach (string[] row in ReadTable(Path.Combine(dir, "Skill.tab")))
                m_SkillCDs[int.Parse(row[0])] = int.Parse(row[3]);
        }

        static IEnumerable<string[]> ReadTable(string file)
        {
            if (!File.Exists(file)) yield break;
            foreach (string line in File.ReadAllText(file, Encoding.Unicode).Replace("\r", "").Split('\n'))
            {
                string l = line.TrimStart('\ufeff');
                if (l.Length == 0 || l.StartsWith("Table:") || l.StartsWith("Dimension:")) continue;
                yield return l.Split(',');
            }
        }

        int Setting(string name)
        {
            int v;
            return m_Settings.TryGetValue(name, out v) ? v : 0;
        }

        // [RequiredExp, MaxStamina, StaminaRecovery, StaminaRecoveryTime, ...] of the player's level
        int[] LevelData(Player p)
        {
            return m_PlayerLevels.Count == 0 ? new int[] { 0, 20, 1, 300 } : m_PlayerLevels[Math.Min(p.Level, m_PlayerLevels.Count - 1)];
        }

        // stamina now, as PlayerData works it out: what was left plus what came back since the last update
        public int StaminaNow(Player p)
        {
            int[] d = LevelData(p);
            long periods = (Now - p.StaminaTime) / d[3];
            return (int)Math.Min(d[1], p.Stamina + d[2] * Math.Max(0, periods));
        }

        void SetStamina(Player p, int stamina)
        {
            int[] d = LevelData(p);
            int now = StaminaNow(p);
            if (now >= d[1]) p.StaminaTime = Now;
            else p.StaminaTime += (Now - p.StaminaTime) / d[3] * d[3];
            p.Stamina = stamina;
        }

        public readonly Dictionary<string, int> GoldPacks = new Dictionary<string, int> { { "cc10201", 6 }, { "cc10202", 30 }, { "cc10203", 82 }, { "cc10204", 227 }, { "cc10205", 315 }, { "cc10206", 425 }, { "cc10207", 649 }, { "cc10208", 734 } };

        // promo codes the operator handed out, and the gold each gives
        public readonly Dictionary<string, int> PromoCodes = new Dictionary<string, int> { { "KITTY2013", 5 } };

        readonly Dictionary<string, Account> m_Accounts = new Dictionary<string, Account>();
        readonly Dictionary<int, Account> m_Sessions = new Dictionary<int, Account>();
        int m_NextAccount = 1000;
        int m_NextSession = 1;

        public static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

        public Account FindAccount(string name)
        {
            Account a;
            return m_Accounts.TryGetValue(name, out a) ? a : null;
        }

        Account _GetAccount(string name)
        {
            Account a = FindAccount(name);
            if (a == null)
            {
                a = new Account { Id = ++m_NextAccount, Name = name };
                m_Accounts.Add(name, a);
            }
            return a;
        }

        // OAuth pages (CAcctPelvoNo, CAcctPelvoNoFast): answer valid/code/msg
        public string OAuth(string page, Dictionary<string, string> form)
        {
            string user, pw;
            form.TryGetValue("username", out user);
            form.TryGetValue("password", out pw);
            JsonObject o = new JsonObject();
            if (page == "register_ajax.html")
            {
                if (string.IsNullOrEmpty(user) || FindAccount(user) != null)
                {
                    o["valid"] = false; o["msgId"] = 1; o["msg"] = "account exists";
                }
                else
                {
                    _GetAccount(user).Password = pw;
                    o["valid"] = true; o["msgId"] = 0; o["msg"] = "registered";
                }
            }
            else if (page == "login_ajaxcode.html" || page == "login_guest_json.html")
            {
                if (page == "login_guest_json.html" && (string.IsNullOrEmpty(user) || FindAccount(user) == null))
                {
                    // a guest account is made on its first sign-in; its name is its uid at the client's guest domain (LoginManager.FastLoginIs520Account)
                    if (string.IsNullOrEmpty(user)) user = "guest" + (m_NextAccount + 1) + "@dorvinex.com";
                    _GetAccount(user).Password = pw;
                }
                Account a = string.IsNullOrEmpty(user) ? null : FindAccount(user);
                if (a != null && a.Password == pw)
                {
                    a.Code = Guid.NewGuid().ToString("N");
                    o["valid"] = true; o["code"] = a.Code; o["msg"] = user;
                }
                else
                {
                    o["valid"] = false; o["code"] = ""; o["msg"] = "wrong account or password";
                }
            }
            else
            {
                o["valid"] = false; o["msg"] = "no such page";
            }
            return o.ToJsonString();
        }

        // One web API action; session is the cookie the client sent (0 = none) and the one it gets back.
        public string Handle(string action, string body, ref int session)
        {
            JsonNode req = null;
            try { req = JsonNode.Parse(body); } catch (JsonException) { }

            if (action == "login/login")
            {
                // form [accountType, account, token]
                JsonArray args = req as JsonArray;
                string name = args != null && args.Count > 1 ? (string)args[1] : null;
                JsonObject r = new JsonObject();
                if (string.IsNullOrEmpty(name))
                {
                    r["result"] = false; r["account_id"] = 0; r["msg"] = "no account"; r["errorcode"] = ReLogin;
                    return r.ToJsonString();
                }
                // the signed-in account is the one the OAuth code (token) was given to; a Name/DeviceID login has no code
                string token = args.Count > 2 ? (string)args[2] : null;
                Account a = m_Accounts.Values.FirstOrDefault(x => !string.IsNullOrEmpty(token) && x.Code == token) ?? _GetAccount(name);
                // the name the client logged in with (a new guest's device id) names the account from now on too
                if (FindAccount(name) == null) m_Accounts.Add(name, a);
                session = m_NextSession++;
                m_Sessions[session] = a;
                r["result"] = true; r["account_id"] = a.Id; r["msg"] = "login ok";
                r["uid"] = a.Name.Replace("@dorvinex.com", ""); r["access_token"] = Guid.NewGuid().ToString("N"); r["errorcode"] = OK;
                return r.ToJsonString();
            }

            Account acct;
            m_Sessions.TryGetValue(session, out acct);
            if (action == "login/logout")
            {
                m_Sessions.Remove(session);
                return Answer(OK);
            }
            if (acct == null)
            {
                return Answer(ReLogin);
            }
            if (action == "player/createplayer")
            {
                if (acct.Player != null) return Answer(Unkonw, "player exists");
                Player p = new Player();
                p.Name = Str(req, "name");
                p.Element = Int(req, "element");
                p.InviteCodeUsed = Str(req, "invitecode");
                p.InviteCode = "IC" + acct.Id;
                p.Stamina = LevelData(p)[1];
                p.StaminaTime = Now;
                // the starter cat of the chosen element (ServerAssist.CreatPlayerData: 5 → 0, 331 → 1, else 2) leads the
                // team, the other two starters follow: the battle tutorial's fixed lines need a water and a wood cat
                CardRec starter = NewCard(p, p.Element == 0 ? 5 : p.Element == 1 ? 331 : 405);
                p.CardGroup.Add(starter.Id);
                foreach (int other in new int[] { 5, 331, 405 })
                    if (other != starter.InfoId) p.CardGroup.Add(NewCard(p, other).Id);
                acct.Player = p;
                return Answer(OK);
            }

            Player pl = acct.Player;
            if (action == "player/getplayer")
            {
                if (pl == null) return Answer(NoPlayer, "no player");
                JsonObject r = PlayerJson(acct);
                r["errorcode"] = OK;
                return r.ToJsonString();
            }
            if (pl == null && action != "player/validateInvitationCode") // a code is checked before the player is created (CreatCharacterManager)
            {
                return Answer(GetPlayerData);
            }

            JsonObject o = new JsonObject();
            o["errorcode"] = OK;
            switch (action)
            {
                case "player/syncstamina":
                    SetStamina(pl, StaminaNow(pl));
                    o["stamina"] = pl.Stamina; o["time"] = pl.StaminaTime;
                    break;
                case "level/enterlevel":
                    {
                        int id = Int(req, "levelID");
                        int cost;
                        if (!m_LevelCosts.TryGetValue(id, out cost)) return Answer(Unkonw, "no such level");
                        if (StaminaNow(pl) < cost) return Answer(Unkonw, "not enough stamina");
                        SetStamina(pl, StaminaNow(pl) - cost);
                        pl.LevelInstance = id;
                        JsonObject instance = new JsonObject();
                        instance["levelID"] = id;
                        instance["enemyList"] = EnemyList(id, pl);
                        // the helper the player picked (its account id) fights with its leading card
                        Account helper = Contact(Int(req, "assistant"));
                        CardRec helperCard = helper == null ? null : Lead(helper.Player);
                        instance["assistantID"] = helperCard == null ? 0 : helper.Id;
                        if (helperCard != null) instance["assistantCard"] = CardJson(helperCard);
                        o["stamina"] = pl.Stamina; o["updatetime"] = pl.StaminaTime; o["instance"] = instance;
                    }
                    break;
                case "level/leavelevel":
                case "level/explorelevel":
                    {
                        bool explore = action == "level/explorelevel";
                        int id = explore ? Int(req, "levelID") : pl.LevelInstance;
                        int rank = explore ? 1 : Int(req, "rank");
                        int exp = explore ? 10 : pl.LevelExp, coins = explore ? 100 : pl.LevelCoins;
                        bool ok = id != 0 && (explore || pl.LevelInstance != 0);
                        if (ok && rank > 0)
                        {
                            int old;
                            if (!pl.LevelRecords.TryGetValue(id, out old) || rank > old) pl.LevelRecords[id] = rank;
                            pl.Exp += exp; pl.SilverCoin += coins;
                            // the player ranks up while the exp reaches the level's required exp, and the stamina refills
                            while (pl.Level + 1 < m_PlayerLevels.Count && pl.Exp >= LevelData(pl)[0])
                            {
                                pl.Exp -= LevelData(pl)[0];
                                pl.Level++;
                                SetStamina(pl, LevelData(pl)[1]);
                            }
                        }
                        // a won level gives the cards its enemies dropped
                        JsonArray drops = new JsonArray();
                        if (ok && rank > 0 && !explore)
                            foreach (int card in pl.LevelDrops) drops.Add(CardJson(NewCard(pl, card)));
                        pl.LevelDrops.Clear();
                        pl.LevelInstance = 0;
                        o["result"] = ok; o["levelid"] = id; o["rank"] = rank;
                        o["catcoin"] = pl.CatCoin; o["expgain"] = ok ? exp : 0; o["coingain"] = ok ? coins : 0; o["bindresult"] = 0;
                        // what the explorer met on the way (ExplorePic's events 1-7); a mission has none
                        o["eventid"] = explore ? m_Random.Next(1, 8) : 0;
                        o["cardlist"] = drops;
                        o["detail"] = PlayerJson(acct);
                    }
                    break;
                case "card/getGacha":
                    {
                        int type = Int(req, "gachatype"), num = Math.Max(1, Int(req, "num"));
                        int charge = type == 1 ? Setting("GachaCash." + num) : type == 2 ? Setting("GRGacha." + num) : Setting("GachaFree") * num;
                        int have = type == 1 ? pl.GoldCoin : type == 2 ? pl.CatCoin : pl.FriendshipValue;
                        if (charge <= 0 || have < charge) return Answer(2, "not enough coins");
                        if (type == 0) pl.FriendshipValue -= charge; else if (type == 1) pl.GoldCoin -= charge; else pl.CatCoin -= charge;
                        JsonArray list = new JsonArray();
                        int[] pool = { 5, 331, 405 };
                        for (int i = 0; i < num; ++i) list.Add(CardJson(NewCard(pl, pool[m_Random.Next(pool.Length)])));
                        o["charge"] = charge; o["cardlist"] = list;
                    }
                    break;
                case "player/purchaseProduct":
                    {
                        int type = Int(req, "purchasetype");
                        int price = type == 1 ? Setting("CardCapacityPrice") : type == 2 ? Setting("FriendCapacityPrice") : type == 4 ? m_RevivalCosts.GetValueOrDefault(pl.LevelInstance) : Setting("StaminaRecoveryPrice");
                        bool ok = pl.GoldCoin >= price;
                        if (ok)
                        {
                            pl.GoldCoin -= price;
                            if (type == 1) pl.MaxCard++;
                            else if (type == 2) pl.MaxFriend++;
                            else if (type == 3) SetStamina(pl, LevelData(pl)[1]);
                        }
                        o["result"] = ok ? 0 : 1; o["purchasetype"] = type; o["price"] = price;
                    }
                    break;
                case "card/soldCard":
                    {
                        List<string> ids = StrList(req, "cardids");
                        int total = pl.Cards.Where(c => ids.Contains(c.Id)).Sum(c => CardValue(c, SalePrice) * c.Level);
                        pl.Cards.RemoveAll(c => ids.Contains(c.Id));
                        pl.CardGroup.RemoveAll(id => ids.Contains(id));
                        pl.SilverCoin += total;
                        o["totalprice"] = total;
                    }
                    break;
                case "card/feedCard":
                    {
                        // the target keeps its id and gains the materials' feed exp (half again for its own element), levelling up as CharacterLevelData says
                        CardRec target = pl.Cards.Find(c => c.Id == Str(req, "cardid"));
                        List<CardRec> mats = pl.Cards.FindAll(c => StrList(req, "feedcardid").Contains(c.Id));
                        int charge = target == null ? 0 : 100 * target.Level * mats.Count;
                        if (target == null || mats.Contains(target) || pl.SilverCoin < charge) return Answer(Unkonw, "no such card or not enough silver");
                        foreach (CardRec m in mats)
                            target.Exp += CardValue(m, FeedExp) * m.Level * (CardValue(m, Element) == CardValue(target, Element) ? 3 : 2) / 2;
                        int type = CardValue(target, ExpType);
                        while (target.Level < CardValue(target, MaxLevel) && target.Level < m_CardExp.Count && m_CardExp[target.Level][type] < target.Exp)
                            target.Exp -= m_CardExp[target.Level++][type];
                        pl.Cards.RemoveAll(mats.Contains);
                        pl.SilverCoin -= charge;
                        o["charge"] = charge; o["expratio"] = 1; o["targetcard"] = CardJson(target);
                    }
                    break;
                case "card/rankupCard":
                    {
                        // Composite: [card info, next card info, silver, materials' card infos...]; the card keeps its id, starts again at level 1
                        CardRec target = pl.Cards.Find(c => c.Id == Str(req, "cardid"));
                        List<CardRec> mats = pl.Cards.FindAll(c => StrList(req, "matid").Contains(c.Id));
                        int[] rankup = target == null ? null : m_Rankups.Find(r => r[0] == target.InfoId);
                        bool ok = rankup != null && !mats.Contains(target) && target.Level >= CardValue(target, MaxLevel)
                            && rankup.Skip(3).Where(id => id != 0).OrderBy(id => id).SequenceEqual(mats.Select(c => c.InfoId).OrderBy(id => id));
                        if (!ok) return Answer(Unkonw, "not a rank-up");
                        if (pl.SilverCoin < rankup[2]) return Answer(3, "not enough silver");
                        pl.Cards.RemoveAll(mats.Contains);
                        pl.SilverCoin -= rankup[2];
                        target.InfoId = rankup[1]; target.Level = 1; target.Exp = 0;
                        pl.CardRecords.Add(target.InfoId);
                        o["charge"] = rankup[2]; o["targetcard"] = CardJson(target);
                    }
                    break;
                case "card/updateValuableCard":
                    {
                        List<string> ids = StrList(req, "cardids");
                        List<string> values = StrList(req, "values");
                        for (int i = 0; i < ids.Count && i < values.Count; ++i)
                        {
                            CardRec c = pl.Cards.Find(x => x.Id == ids[i]);
                            if (c != null) c.Valuable = values[i] == "true" || values[i] == "1";
                        }
                    }
                    break;
                case "card/updateNewCard":
                    foreach (string id in StrList(req, "cardids"))
                    {
                        CardRec c = pl.Cards.Find(x => x.Id == id);
                        if (c != null) c.NewGot = false;
                    }
                    break;
                case "player/onlinegift":
                    {
                        // once a day the day's gift of the table comes as a mail; mailindex 0 = already taken today
                        long today = Now / 86400;
                        if (pl.GiftDay == today || m_OnlineGifts.Count == 0) { o["mailindex"] = 0; o["step"] = 0; break; }
                        int step = pl.GiftCount++ % m_OnlineGifts.Count;
                        int[] g = m_OnlineGifts[step];
                        pl.GiftDay = today;
                        MailRec gift = new MailRec { Index = ++pl.MailIndex, Title = "Online gift", SendTime = Now, Type = g[1], Id = g[2], Amount = g[3] };
                        pl.Mails.Add(gift);
                        o["mailindex"] = gift.Index; o["step"] = step;
                    }
                    break;
                case "mail/inbox":
                    {
                        JsonArray list = new JsonArray();
                        foreach (MailRec m in pl.Mails)
                        {
                            JsonObject mail = new JsonObject();
                            mail["mailindex"] = m.Index; mail["sender"] = m.Sender; mail["title"] = m.Title; mail["context"] = "";
                            mail["sendtime"] = m.SendTime; mail["readed"] = m.Readed; mail["attachmentgot"] = m.AttachmentGot;
                            if (m.Type != 0)
                            {
                                JsonObject att = new JsonObject(); att["type"] = m.Type; att["id"] = m.Id; att["amount"] = m.Amount;
                                mail["attachment"] = att;
                            }
                            list.Add(mail);
                        }
                        o["mails"] = list;
                    }
                    break;
                case "mail/read":
                case "mail/delete":
                case "mail/getattachment":
                    {
                        int index = Int(req, "mailindex");
                        MailRec m = pl.Mails.Find(x => x.Index == index);
                        o["mailindex"] = index;
                        if (action == "mail/getattachment")
                        {
                            // AttachmentResult: OK, OtherFault, NotExist, AlreadyGot
                            if (m == null || m.Type == 0) { o["result"] = 2; break; }
                            if (m.AttachmentGot) { o["result"] = 3; break; }
                            m.AttachmentGot = true;
                            if (m.Type == 1) for (int i = 0; i < Math.Max(1, m.Amount); ++i) o["card"] = CardJson(NewCard(pl, m.Id));
                            else if (m.Type == 2) pl.FriendshipValue += m.Amount;
                            else if (m.Type == 3) pl.SilverCoin += m.Amount;
                            else if (m.Type == 4) pl.GoldCoin += m.Amount;
                            else if (m.Type == 5) pl.CatCoin += m.Amount;
                            o["result"] = 0;
                            break;
                        }
                        o["result"] = m == null ? 1 : 0;
                        if (m != null && action == "mail/read") m.Readed = true;
                        if (m != null && action == "mail/delete") pl.Mails.Remove(m);
                    }
                    break;
                case "player/gettime":
                    o["time"] = Now;
                    break;
                case "player/getbindinfo":
                    o["outerName"] = pl.BindName; o["reward"] = 0;
                    break;
                case "player/getcardalbum":
                    {
                        JsonArray list = new JsonArray();
                        foreach (CardRec c in pl.Cards) list.Add(CardJson(c));
                        o["total"] = pl.Cards.Count; o["cardlist"] = list;
                    }
                    break;
                case "player/getlevelinstance":
                    break;
                case "player/getcardgroup":
                    // a team has five places, empty ones as ""
                    o["cardlist"] = new JsonArray(pl.CardGroup.Concat(Enumerable.Repeat("", 5)).Take(5).Select(s => (JsonNode)JsonValue.Create(s)).ToArray());
                    break;
                case "player/cardformgroup":
                    {
                        List<string> ids = StrList(req, "cardlist");
                        if (ids.All(id => id == "" || pl.Cards.Any(c => c.Id == id))) pl.CardGroup = ids;
                        else o["errorcode"] = Unkonw;
                    }
                    break;
                case "player/levelrecord":
                    {
                        JsonArray list = new JsonArray();
                        foreach (KeyValuePair<int, int> kv in pl.LevelRecords)
                        {
                            JsonObject rec = new JsonObject(); rec["id"] = kv.Key; rec["status"] = kv.Value; list.Add(rec);
                        }
                        o["records"] = list;
                    }
                    break;
                case "card/records":
                    o["idlist"] = new JsonArray(pl.CardRecords.Select(i => (JsonNode)JsonValue.Create(i)).ToArray());
                    break;
                case "activity/get":
                    o["activitylist"] = new JsonArray();
                    break;
                case "player/getSystemMail":
                case "player/checkInviteCodeReward":
                    break;
                case "player/getInviteCode":
                    o["InviteCode"] = pl.InviteCode;
                    o["InvitePlayerCounts"] = m_Accounts.Values.Count(a => a.Player != null && a.Player.InviteCodeUsed == pl.InviteCode);
                    break;
                case "player/validateInvitationCode":
                case "player/enterInvitationCode":
                    {
                        string code = Str(req, "invitationcode");
                        // validate comes before the player is created: pl may be null
                        bool found = (pl == null || code != pl.InviteCode) && m_Accounts.Values.Any(a => a.Player != null && a.Player.InviteCode == code);
                        if (!found || (pl != null && pl.InviteCodeUsed.Length > 0)) o["errorcode"] = Unkonw;
                        else if (action == "player/enterInvitationCode") pl.InviteCodeUsed = code;
                    }
                    break;
                case "player/redeemPromoCode":
                    {
                        // eRedeemPromoCodeResult: OK, NotCorrectCode, FinishedCode
                        string code = Str(req, "promoCode");
                        int gold;
                        if (!PromoCodes.TryGetValue(code, out gold)) o["errorcode"] = 1;
                        else if (pl.PromoCodesUsed.Contains(code)) o["errorcode"] = 2;
                        else { pl.PromoCodesUsed.Add(code); pl.GoldCoin += gold; }
                    }
                    break;
                case "player/givePromotionGift":
                    pl.PromotionTime = Now;
                    o["time"] = pl.PromotionTime;
                    break;
                case "store/itemlist":
                    {
                        // the gold packs on sale: product id and the gold it gives
                        JsonArray list = new JsonArray();
                        foreach (KeyValuePair<string, int> kv in GoldPacks)
                        {
                            JsonObject item = new JsonObject(); item["ProductID"] = kv.Key; item["number"] = kv.Value; list.Add(item);
                        }
                        o["list"] = list; o["count"] = pl.Purchases;
                    }
                    break;
                case "store/verify":
                    {
                        // the store's receipt (base64 JSON): a pack on sale and an order not credited before gives its gold
                        // (only a store stand-in set paid by a test sends one)
                        JsonObject receipt = null;
                        try { receipt = JsonNode.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(Str(req, "code")))) as JsonObject; }
                        catch (Exception) { }
                        string product = Str(receipt, "productId"), order = Str(receipt, "orderId") + Str(receipt, "transID");
                        int gold;
                        bool ok = GoldPacks.TryGetValue(product, out gold) && order.Length > 0 && pl.Orders.Add(order);
                        if (ok) { pl.GoldCoin += gold; pl.Purchases++; }
                        o["success"] = ok; o["number"] = ok ? gold : 0;
                    }
                    break;
                case "store/historyCount":
                    o["count"] = pl.Purchases;
                    break;
                case "store/getRewardCoins":
                    // no offer wall here: nobody earned coins
                    o["rewardCoins"] = 0;
                    break;
                case "card/purchaseCard":
                    {
                        JsonArray ids = req is JsonObject ? req["cardIDList"] as JsonArray : null;
                        List<int> infos = ids == null ? new List<int>() : ids.Select(n => (int)n).ToList();
                        int price = infos.Sum(info => m_BuyPrices.GetValueOrDefault(info, 1));
                        if (pl.GoldCoin < price) { o["errorcode"] = 1; break; }
                        pl.GoldCoin -= price;
                        JsonArray list = new JsonArray();
                        foreach (int info in infos) list.Add(CardJson(NewCard(pl, info)));
                        o["charge"] = price; o["cardlist"] = list;
                    }
                    break;
                case "contact/contactlist":
                    // CContactSystem.EContactType: 1 friends, 2 inviters (who asked this player)
                    o["TypeCount"] = 2;
                    o["PackData"] = new JsonArray(ContactList(1, pl.Friends), ContactList(2, pl.Inviters));
                    break;
                case "contact/helperlist":
                    {
                        // friends, and up to 10 other players (4 = strangers)
                        List<int> strangers = Players().Where(a => a.Player != pl && !pl.Friends.Contains(a.Id)).Select(a => a.Id).Take(10).ToList();
                        o["TypeCount"] = 2;
                        o["PackData"] = new JsonArray(ContactList(1, pl.Friends), ContactList(4, strangers));
                    }
                    break;
                case "contact/search":
                    {
                        Account found = Contact(Int(req, "param"));
                        o["found"] = found != null && found.Player != pl;
                        if (found != null && found.Player != pl) o["contactinfo"] = ContactJson(found);
                    }
                    break;
                case "contact/invite":
                    {
                        Account invitee = Contact(Int(req, "invitee"));
                        if (invitee == null || invitee.Player == pl) return Answer(Unkonw, "no such player");
                        if (!pl.Friends.Contains(invitee.Id) && !invitee.Player.Inviters.Contains(acct.Id)) invitee.Player.Inviters.Add(acct.Id);
                    }
                    break;
                case "contact/replyinvite":
                    {
                        // EReplyInviterResult: 0 failure, 1 success, 2 the inviter's friend list is full, 3 this player's list is full
                        int id = Int(req, "inviter");
                        bool accept = Str(req, "accept") == "true";
                        Account inviter = Contact(id);
                        int result = inviter == null || !pl.Inviters.Contains(id) ? 0
                            : !accept ? 1
                            : pl.Friends.Count >= MaxFriends(pl) ? 3
                            : inviter.Player.Friends.Count >= MaxFriends(inviter.Player) ? 2 : 1;
                        if (result == 1)
                        {
                            pl.Inviters.Remove(id);
                            if (accept)
                            {
                                pl.Friends.Add(id); inviter.Player.Friends.Add(acct.Id);
                                // the inviter hears of it by mail, with friendship points (2 = friendship)
                                inviter.Player.Mails.Add(new MailRec { Index = ++inviter.Player.MailIndex, Sender = pl.Name, Title = pl.Name + " is your friend now", SendTime = Now, Type = 2, Amount = 10 });
                            }
                        }
                        o["result"] = result; o["inviter"] = id; o["accept"] = accept;
                    }
                    break;
                case "contact/delete":
                    {
                        int id = Int(req, "contactid");
                        Account friend = Contact(id);
                        bool success = friend != null && pl.Friends.Remove(id);
                        if (success) friend.Player.Friends.Remove(acct.Id);
                        o["contactid"] = id.ToString(); o["success"] = success;
                    }
                    break;
                case "player/clientcmd":
                    {
                        // the cheat console: "addcard <card info id> <level> <count>" gives the player cards; other commands are taken
                        List<string> cmd = StrList(req, "cmdlist");
                        if (cmd.Count == 4 && cmd[0] == "addcard")
                            for (int i = 0; i < int.Parse(cmd[3]); i++) NewCard(pl, int.Parse(cmd[1])).Level = int.Parse(cmd[2]);
                    }
                    break;
                case "player/unbind":
                case "level/loselevel":
                case "player/getSocialNetworkReward":
                    // nothing to change in this plain stand-in: the request is taken
                    break;
                case "level/creategraccount":
                    {
                        // a new sign-in account bound to this player; -3 = the account is taken
                        string name = Str(req, "account");
                        if (string.IsNullOrEmpty(name) || FindAccount(name) != null) { o["errorcode"] = -3; break; }
                        m_Accounts.Add(name, new Account { Id = ++m_NextAccount, Name = name, Password = Str(req, "password"), Player = pl });
                        pl.BindName = name;
                    }
                    break;
                default:
                    return null;
            }
            return o.ToJsonString();
        }

        public const int Unkonw = 4;

        // every account with a player once (an account is kept under each name it logged in with)
        IEnumerable<Account> Players()
        {
            return m_Accounts.Values.Distinct().Where(a => a.Player != null);
        }

        Account Contact(int id)
        {
            return Players().FirstOrDefault(a => a.Id == id);
        }

        // PlayerData.MaxFriendNum: the level's friend count plus the bought extensions
        int MaxFriends(Player p)
        {
            return (m_PlayerLevels.Count == 0 ? 10 : LevelData(p)[5]) + Setting("FriendCapacityExtension") * p.MaxFriend;
        }

        // a player's leading card: the first of the team
        static CardRec Lead(Player p)
        {
            return p.Cards.Find(c => p.CardGroup.Count > 0 && c.Id == p.CardGroup[0]) ?? p.Cards.FirstOrDefault();
        }

        // the fields CContactInfo reads
        static JsonObject ContactJson(Account a)
        {
            Player p = a.Player;
            CardRec lead = Lead(p);
            JsonObject card = new JsonObject();
            card["infoID"] = lead == null ? 0 : lead.InfoId; card["level"] = lead == null ? 0 : lead.Level;
            JsonObject o = new JsonObject();
            o["contactid"] = a.Id.ToString(); o["name"] = p.Name; o["level"] = p.Level;
            o["offlinetime"] = Now; o["lasthiretime"] = 0; o["isnew"] = false; o["card"] = card;
            return o;
        }

        // one list of CContactInfoListPack's PackData
        JsonObject ContactList(int type, List<int> ids)
        {
            JsonArray list = new JsonArray();
            foreach (int id in ids)
            {
                Account a = Contact(id);
                if (a != null) list.Add(ContactJson(a));
            }
            return new JsonObject { ["TypeID"] = type, ["List"] = list };
        }

        static string Answer(int error)
        {
            return Answer(error, error == OK ? "ok" : "error");
        }

        static string Answer(int error, string msg)
        {
            JsonObject o = new JsonObject();
            o["errorcode"] = error;
            o["msg"] = msg;
            return o.ToJsonString();
        }

        // the fields PlayerData.SerializeFromJson reads
        static JsonObject PlayerJson(Account a)
        {
            Player p = a.Player;
            JsonObject o = new JsonObject();
            o["account"] = a.Id;
            // the client posts the name as it is and reads it back as the hex of its UTF-8 bytes (PlayerData.SerializeFromJson)
            o["name"] = Convert.ToHexString(Encoding.UTF8.GetBytes(p.Name));
            o["level"] = p.Level;
            o["exp"] = p.Exp;
            o["stamina"] = p.Stamina;
            o["staminaLastUpdateTime"] = p.StaminaTime;
            o["maxFriend"] = p.MaxFriend;
            o["maxCard"] = p.MaxCard;
            o["silverCoin"] = p.SilverCoin;
            o["goldCoin"] = p.GoldCoin;
            o["friendshipValue"] = p.FriendshipValue;
            o["elementType"] = p.Element;
            o["catCoin"] = p.CatCoin;
            o["promotionTime"] = p.PromotionTime;
            o["inviteCodeUsed"] = p.InviteCodeUsed;
            return o;
        }

        // the fields MsgHelper.ReadCard reads
        JsonObject CardJson(CardRec c)
        {
            JsonObject o = new JsonObject();
            o["id"] = c.Id;
            o["infoID"] = c.InfoId;
            o["level"] = c.Level;
            o["refinedlist"] = new JsonArray();
            o["experience"] = c.Exp;
            o["activeSkillCD"] = m_SkillCDs.GetValueOrDefault(CardValue(c, ActiveSkill));
            o["valuable"] = c.Valuable;
            o["newGot"] = c.NewGot;
            return o;
        }

        // CharacterData columns
        const int Element = 2, MaxLevel = 9, ActiveSkill = 23, ExpType = 24, FeedExp = 25, SalePrice = 26;

        int CardValue(CardRec c, int column)
        {
            return int.Parse(m_CardInfos[c.InfoId][column]);
        }

        public static CardRec NewCard(Player p, int infoId)
        {
            CardRec c = new CardRec { Id = Guid.NewGuid().ToString(), InfoId = infoId };
            p.Cards.Add(c);
            p.CardRecords.Add(infoId);
            return c;
        }

        static string Str(JsonNode req, string name)
        {
            JsonNode n = req is JsonObject ? req[name] : null;
            return n == null ? string.Empty : n.ToString();
        }

        // the level's enemies, round by round from the round's fixed group; an enemy whose drop group (drawn by its
        // chance in 1000) gives a card drops it, one with coins a silver chest; the cards go into the player's level drops,
        // the enemies' exp and silver and the chests' coins into the level's gains
        JsonArray EnemyList(int levelId, Player pl)
        {
            JsonArray list = new JsonArray();
            pl.LevelDrops.Clear();
            pl.LevelExp = pl.LevelCoins = 0;
            foreach (int[] round in m_Rounds.Where(r => r[0] / 100 == levelId))
                foreach (int[] enemy in m_Enemies.Where(e => e[0] == round[1]).Take(round[2]))
                {
                    int[] card = enemy[3] > 0 && m_Random.Next(1000) < enemy[4] ? DrawCard(enemy[3]) : null;
                    if (card != null) pl.LevelDrops.Add(card[1]);
                    else pl.LevelCoins += enemy[2];
                    int[] gains = m_MonsterGains[enemy[1]];
                    pl.LevelExp += gains[0]; pl.LevelCoins += gains[1];
                    JsonObject drop = new JsonObject();
                    drop["type"] = card != null ? 1 : enemy[2] > 0 ? 2 : 0;
                    drop["data"] = card != null ? new JsonArray(card[1], card[2]) : new JsonArray(enemy[2]);
                    drop["chance"] = 100;
                    JsonObject e = new JsonObject();
                    e["roundID"] = round[0]; e["groupID"] = round[1]; e["enemyID"] = enemy[1]; e["dropData"] = drop;
                    list.Add(e);
                }
            return list;
        }

        // one card of the drop group, by the cards' chances in 1000
        int[] DrawCard(int group)
        {
            int roll = m_Random.Next(1000);
            foreach (int[] card in m_CardDrops.Where(d => d[0] == group))
                if ((roll -= card[3]) < 0) return card;
            return null;
        }

        static int Int(JsonNode req, string name)
        {
            int v;
            return int.TryParse(Str(req, name), out v) ? v : 0;
        }

        static List<string> StrList(JsonNode req, string name)
        {
            List<string> list = new List<string>();
            JsonArray a = req is JsonObject ? req[name] as JsonArray : null;
            if (a != null) foreach (JsonNode n in a) list.Add(n == null ? string.Empty : n.ToString());
            return list;
        }
    }
}
