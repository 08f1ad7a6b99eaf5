// Stand-in for the game's web game server and OAuth sign-in service: accounts, sessions and players kept in memory.
// Each action reads the JSON the client posts (ServerAssist / CAccount) and answers the fields the client's reply code reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class WebGame
    {
        public const string ClientVersion = "1.00";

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
        }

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
                if (page == "login_guest_json.html" && string.IsNullOrEmpty(user))
                {
                    // a guest's sign-in name is its uid at the client's guest domain (LoginManager.FastLoginIs520Account)
                    user = "guest" + (m_NextAccount + 1) + "@dorvinex.com";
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
                p.StaminaTime = Now;
                // the starter cat of the chosen element (ServerAssist.CreatPlayerData: 5 → 0, 331 → 1, else 2)
                CardRec starter = NewCard(p, p.Element == 0 ? 5 : p.Element == 1 ? 331 : 405);
                p.CardGroup.Add(starter.Id);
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
                    o["stamina"] = pl.Stamina; o["time"] = pl.StaminaTime;
                    break;
                case "player/gettime":
                    o["time"] = Now;
                    break;
                case "player/getbindinfo":
                    o["outerName"] = ""; o["reward"] = 0;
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
                    o["cardlist"] = new JsonArray(pl.CardGroup.Select(s => (JsonNode)JsonValue.Create(s)).ToArray());
                    break;
                case "player/cardformgroup":
                    {
                        List<string> ids = StrList(req, "cardlist");
                        if (ids.All(id => pl.Cards.Any(c => c.Id == id))) pl.CardGroup = ids;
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
                    o["invitecode"] = pl.InviteCode;
                    break;
                case "player/validateInvitationCode":
                    {
                        string code = Str(req, "invitationcode");
                        bool found = m_Accounts.Values.Any(a => a.Player != null && a.Player.InviteCode == code);
                        if (!found) o["errorcode"] = Unkonw;
                    }
                    break;
                case "contact/contactlist":
                    o["friendlist"] = new JsonArray();
                    break;
                default:
                    return null;
            }
            return o.ToJsonString();
        }

        public const int Unkonw = 4;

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
            o["name"] = Convert.ToHexString(System.Text.Encoding.UTF8.GetBytes(p.Name)); // the client reads the name as hex UTF-8 (PlayerData.SerializeFromJson)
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
            o["promotionTime"] = 0;
            o["inviteCodeUsed"] = p.InviteCodeUsed;
            return o;
        }

        // the fields MsgHelper.ReadCard reads
        static JsonObject CardJson(CardRec c)
        {
            JsonObject o = new JsonObject();
            o["id"] = c.Id;
            o["infoID"] = c.InfoId;
            o["level"] = c.Level;
            o["refinedlist"] = new JsonArray();
            o["experience"] = c.Exp;
            o["activeSkillCD"] = 0;
            o["valuable"] = c.Valuable;
            o["newGot"] = c.NewGot;
            return o;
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
