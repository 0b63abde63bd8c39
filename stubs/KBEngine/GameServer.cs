// Stand-in for the KBEngine game server: accounts, lobby, shop and payments, run in process,
// its data kept as JSON in the data folder. Matches and settlement are in GameServerRoom.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace KBEngine
{
    public partial class GameServer
    {
        // The running server (the last one a KBEngineApp connected to).
        public static GameServer instance;

        public class Notice
        {
            public string head, body;
            public int type;
        }

        public class Record
        {
            public int dbid;
            public string account, password = "", name, phone = "";
            public uint level = 1, coins = 1500, gem = 50;
            public byte winningStreak;
            public List<int> heros = new List<int> { 0, 1, 2, 3, 4, 5, 6 };
            public Dictionary<string, int> legion = new Dictionary<string, int>();
            public int renames;
            public uint totalScreen, wins, completeWins, highestWinningStreak, currentWinningStreak;
            public int week, weekCoins;
        }

        public class Opponent
        {
            public string name;
            public uint level;
            public Dictionary<string, int> legion;
        }

        public class Data
        {
            public string serverVersion, serverScriptVersion;
            public int nextDbid = 10001;
            public Notice notice;
            public List<Record> accounts = new List<Record>();
            public List<Opponent> opponents = new List<Opponent>();
        }

        class Hero
        {
            public string name;
            public uint coins, gem;
            public bool open = true;
        }

        // A logged-in client: its account entity, then its avatar.
        class Session
        {
            public KBEngineApp app;
            public Record rec;
            public int accountId, avatarId;
            public string phone, code;
            public Room room;
        }

        static Hero[] heros =
        {
            new Hero { name = "蓝发小明", coins = 500, gem = 50 },
            new Hero { name = "狂拳小蜜蜂", coins = 500, gem = 50 },
            new Hero { name = "小黄牛巨人", coins = 800, gem = 80 },
            new Hero { name = "旋转猪猪", coins = 800, gem = 80 },
            new Hero { name = "铁锤拳王", coins = 800, gem = 80 },
            new Hero { name = "雷锋炮手", coins = 1000, gem = 100 },
            new Hero { name = "霰弹机甲", coins = 1000, gem = 100 },
            new Hero { name = "宇航导弹员", coins = 1000, gem = 100 },
            new Hero { name = "拉影童子", coins = 2000, gem = 200 },
            new Hero { name = "冰冻猫头鹰", coins = 2000, gem = 200 },
            new Hero { name = "冲锋小和尚", coins = 2000, gem = 200 },
            new Hero { name = "单刀刺客", coins = 3000, gem = 300 },
            new Hero { name = "幻影拳手", coins = 3000, gem = 300, open = false },
        };

        // Gems in each pack that reqOrderInfo sells.
        static uint[] gemPacks = { 60, 300, 680, 1280, 3280, 6480 };

        public Data data;
        string path;
        int nextId = 1;
        int nextOrder = 1;
        Random random = new Random();
        List<Session> sessions = new List<Session>();
        Dictionary<string, KeyValuePair<int, int>> orders = new Dictionary<string, KeyValuePair<int, int>>();
        static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        // Loads the data file of the folder, or creates it.
        public GameServer(string folder)
        {
            path = Path.Combine(folder, "gameserver.json");
            if (File.Exists(path))
            {
                data = JsonSerializer.Deserialize<Data>(File.ReadAllText(path), options);
                return;
            }
            data = new Data { serverVersion = KBEngineApp.version, serverScriptVersion = KBEngineApp.scriptVersion };
            data.opponents.Add(new Opponent { name = "小鱼儿", level = 1, legion = legionOf(0, 1, 2, 3, 4, 5, 6) });
            data.opponents.Add(new Opponent { name = "风一样的男子", level = 3, legion = legionOf(5, 6, 7, 8, 9, 10, 11) });
            data.opponents.Add(new Opponent { name = "无敌战神", level = 6, legion = legionOf(11, 10, 9, 2, 3, 7, 8) });
            save();
        }

        static Dictionary<string, int> legionOf(params int[] ids)
        {
            Dictionary<string, int> legion = new Dictionary<string, int>();
            for (int i = 0; i < ids.Length; i++)
                legion["n" + i] = ids[i];
            return legion;
        }

        void save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(data, options));
        }

        // Sends a notice to every logged-in avatar and keeps it for later logins.
        public static void SendNotice(string head, string body, int type)
        {
            if (instance == null)
                instance = new GameServer(UnityEngine.Application.persistentDataPath);
            instance.data.notice = new Notice { head = head, body = body, type = type };
            instance.save();
            foreach (Session s in instance.sessions)
            {
                if (s.avatarId != 0)
                    s.app.receive(s.avatarId, "onNotice", head, body, type);
            }
        }

        // A login name is a device account name or a bound phone number.
        internal ushort login(KBEngineApp app, string name, string password, out int id)
        {
            id = 0;
            Record rec = data.accounts.FirstOrDefault(r => r.account == name) ?? data.accounts.FirstOrDefault(r => r.phone != "" && r.phone == name);
            if (rec == null)
                return 23;
            if (rec.password != password)
                return 24;
            drop(app);
            Session s = new Session { app = app, rec = rec, accountId = nextId++ };
            sessions.Add(s);
            id = s.accountId;
            return 0;
        }

        internal ushort createAccount(string name, string password)
        {
            if (data.accounts.Any(r => r.account == name))
                return 25;
            Record rec = new Record { dbid = data.nextDbid++, account = name, password = password ?? "", legion = legionOf(0, 1, 2, 3, 4, 5, 6) };
            rec.name = "游客" + rec.dbid;
            data.accounts.Add(rec);
            save();
            return 0;
        }

        // The client is gone: its sessions leave the queue and their rooms.
        internal void drop(KBEngineApp app)
        {
            foreach (Session s in sessions.Where(s => s.app == app).ToArray())
            {
                leave(s);
                sessions.Remove(s);
            }
        }

        // A call from a client entity.
        internal void call(KBEngineApp app, int id, string method, object[] a)
        {
            Session s = sessions.FirstOrDefault(x => x.app == app && (x.accountId == id || x.avatarId == id));
            if (s == null)
                return;
            Record r = s.rec;
            switch (method)
            {
                case "reqAvatar":
                    if (s.avatarId == 0)
                        s.avatarId = nextId++;
                    app.receiveCreate("KBEngine.Avatar", s.avatarId);
                    Dictionary<string, object> info = new Dictionary<string, object>
                    {
                        { "name", r.name }, { "level", r.level }, { "winningStreak", r.winningStreak }, { "coins", r.coins }, { "gem", r.gem },
                    };
                    send(s, "onAvatarInfo", r.dbid.ToString(), info, legionOut(r.legion), r.phone);
                    if (data.notice != null)
                        send(s, "onNotice", data.notice.head, data.notice.body, data.notice.type);
                    break;
                case "reqStatistics":
                    send(s, "onStatistics", new Dictionary<string, object>
                    {
                        { "totalScreen", r.totalScreen }, { "wins", r.wins }, { "completeWins", r.completeWins }, { "highestWinningStreak", r.highestWinningStreak },
                    });
                    break;
                case "reqHeros":
                    send(s, "onHeros", r.heros.Select(h => (object)h).ToList(), Enumerable.Range(0, heros.Length).Where(h => !r.heros.Contains(h)).Select(h => (object)h).ToList());
                    break;
                case "reqUpdateLegion":
                    foreach (KeyValuePair<string, object> p in (Dictionary<string, object>)a[0])
                        r.legion[p.Key] = Convert.ToInt32(p.Value);
                    save();
                    break;
                case "reqHeroInfo":
                    int hid = Convert.ToInt32(a[0]);
                    if (hid >= 0 && hid < heros.Length)
                        send(s, "onHeroInfo", new Dictionary<string, object> { { "id", hid }, { "name", heros[hid].name }, { "coins", heros[hid].coins }, { "gem", heros[hid].gem } });
                    break;
                case "reqBuyHero":
                    send(s, "onBuyHero", buyHero(r, Convert.ToInt32(a[0]), Convert.ToInt32(a[1])), r.coins, r.gem);
                    break;
                case "changeName":
                    send(s, "onChangeName", changeName(r, (string)a[0]), r.name);
                    break;
                case "sendCode":
                    s.phone = (string)a[0];
                    s.code = random.Next(100000, 1000000).ToString();
                    UnityEngine.Debug.Log("SMS to " + s.phone + ": 验证码 " + s.code);
                    break;
                case "bindPhoneNumber":
                    send(s, "onBindPhoneNumber", bindPhone(s, (string)a[0]));
                    break;
                case "switchAccount":
                    byte state = s.code == null || s.code != (string)a[0] ? (byte)1 : data.accounts.Any(x => x.phone == s.phone) ? (byte)0 : (byte)2;
                    send(s, "onSwitchAccount", state);
                    break;
                case "reqRankingInfo":
                    send(s, "onRankingInfo", data.accounts.OrderByDescending(x => x.level).ThenByDescending(x => x.winningStreak).Take(20)
                        .Select(x => (object)new Dictionary<string, object> { { "name", x.name }, { "level", x.level }, { "winningStreak", x.winningStreak } }).ToList());
                    break;
                case "reqOrderInfo":
                    int pack = Convert.ToInt32(a[1]);
                    if (pack < 0 || pack >= gemPacks.Length)
                        break;
                    string order = "order_" + r.dbid + "_" + pack + "_" + nextOrder++;
                    orders[order] = new KeyValuePair<int, int>(r.dbid, pack);
                    send(s, "onOrderInfo", order);
                    break;
                case "appleOrderVerify":
                    string receipt = (string)a[0];
                    KeyValuePair<int, int> paid;
                    if (!AppStore.IsPaid(receipt) || !orders.TryGetValue(receipt.Split('|')[0], out paid) || paid.Key != r.dbid)
                        break;
                    orders.Remove(receipt.Split('|')[0]);
                    r.gem += gemPacks[paid.Value];
                    save();
                    send(s, "onPayCallback", paid.Value, r.gem);
                    break;
                default:
                    roomCall(s, method, a);
                    break;
            }
        }

        void send(Session s, string method, params object[] args)
        {
            s.app.receive(s.avatarId, method, args);
        }

        static Dictionary<string, object> legionOut(Dictionary<string, int> legion)
        {
            return legion.ToDictionary(p => p.Key, p => (object)p.Value);
        }

        int buyHero(Record r, int id, int buyState)
        {
            if (id < 0 || id >= heros.Length)
                return 2;
            if (r.heros.Contains(id))
                return 3;
            if (!heros[id].open)
                return 4;
            if (buyState == 0 ? r.coins < heros[id].coins : r.gem < heros[id].gem)
                return 1;
            if (buyState == 0)
                r.coins -= heros[id].coins;
            else
                r.gem -= heros[id].gem;
            r.heros.Add(id);
            save();
            return 0;
        }

        byte changeName(Record r, string name)
        {
            if (name.StartsWith("游客"))
                return 3;
            if (data.accounts.Any(x => x != r && x.name == name))
                return 2;
            if (r.renames >= 1)
                return 1;
            r.name = name;
            r.renames++;
            save();
            return 0;
        }

        byte bindPhone(Session s, string code)
        {
            if (s.code == null || s.code != code)
                return 1;
            if (data.accounts.Any(x => x != s.rec && x.phone == s.phone))
                return 2;
            s.rec.phone = s.phone;
            save();
            return 0;
        }
    }
}
