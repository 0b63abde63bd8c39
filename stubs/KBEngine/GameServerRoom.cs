// Stand-in for the KBEngine game server, its match part: the queue, rooms with lock-step
// frames, server-side opponents and the settlement after a match.
using System;
using System.Collections.Generic;

namespace KBEngine
{
    public partial class GameServer
    {
        public const float matchWait = 3f, frameTime = 0.06f;
        public const int winCoins = 100, flawlessCoins = 150, lossCoins = 30, weekMax = 1500;

        // Waiting for a second player until matched; frames run between gameStart and gameOver.
        class Room
        {
            public byte type;
            public List<Session> players = new List<Session>();
            public bool matched, started, over;
            public float timer;
            public List<object> actions = new List<object>();
        }

        List<Room> rooms = new List<Room>();
        int nextOpponent;

        // The server's time, driven by the client's frames.
        internal void tick(float deltaTime)
        {
            foreach (Room room in rooms.ToArray())
            {
                room.timer += deltaTime;
                if (!room.matched && room.timer >= matchWait)
                    match(room);
                while (room.started && !room.over && room.timer >= frameTime)
                {
                    room.timer -= frameTime;
                    List<object> frame = room.actions;
                    room.actions = new List<object>();
                    foreach (Session p in room.players)
                        send(p, "onRecieveAction", new List<object>(frame));
                }
            }
        }

        void roomCall(Session s, string method, object[] a)
        {
            Room room = s.room;
            switch (method)
            {
                case "reqEnterRoom":
                    leave(s);
                    byte type = Convert.ToByte(a[0]);
                    room = rooms.Find(x => !x.matched && x.type == type);
                    if (room == null)
                        rooms.Add(room = new Room { type = type });
                    room.players.Add(s);
                    s.room = room;
                    if (room.players.Count == 2)
                        match(room);
                    break;
                case "reqLeaveRoom":
                    if (room != null && !room.matched)
                        leave(s);
                    break;
                case "gameStart":
                    if (room != null && room.matched && !room.started)
                    {
                        room.started = true;
                        room.timer = 0;
                    }
                    break;
                case "recieveAction":
                    if (room != null && room.matched)
                        room.actions.Add(new Dictionary<string, object> { { "key", s.avatarId }, { "value", (string)a[0] } });
                    break;
                case "sendMark":
                    if (room != null)
                    {
                        foreach (Session p in room.players)
                            send(p, "onSendMark", Convert.ToInt32(a[0]));
                    }
                    break;
                case "gameOver":
                    if (room != null)
                        room.over = true;
                    leave(s);
                    settle(s, room == null ? (byte)0 : room.type, Convert.ToBoolean(a[0]), Convert.ToBoolean(a[1]));
                    break;
            }
        }

        // Seats by order of arrival; a server-side opponent takes a free seat.
        void match(Room room)
        {
            room.matched = true;
            room.timer = 0;
            List<object> ids = new List<object>();
            List<Dictionary<string, object>> infos = new List<Dictionary<string, object>>();
            foreach (Session p in room.players)
            {
                ids.Add(p.avatarId);
                infos.Add(new Dictionary<string, object> { { "name", p.rec.name }, { "level", p.rec.level }, { "legion", legionOut(p.rec.legion) } });
            }
            if (ids.Count == 1)
            {
                Opponent o = data.opponents[nextOpponent++ % data.opponents.Count];
                ids.Add(nextId++);
                infos.Add(new Dictionary<string, object> { { "name", o.name }, { "level", o.level }, { "legion", legionOut(o.legion) } });
            }
            for (int i = 0; i < room.players.Count; i++)
                send(room.players[i], "onEnterRoom", new List<object>(ids), infos[1 - i]);
        }

        void leave(Session s)
        {
            if (s.room == null)
                return;
            s.room.players.Remove(s);
            if (s.room.players.Count == 0)
                rooms.Remove(s.room);
            s.room = null;
        }

        void settle(Session s, byte type, bool vd, bool winOver)
        {
            Record r = s.rec;
            r.totalScreen++;
            if (vd)
            {
                r.wins++;
                if (winOver)
                    r.completeWins++;
                r.currentWinningStreak++;
                r.highestWinningStreak = Math.Max(r.highestWinningStreak, r.currentWinningStreak);
            }
            else
                r.currentWinningStreak = 0;
            // Coins within the weekly cap (weeks from Monday).
            int week = (int)((DateTime.UtcNow - new DateTime(2024, 1, 1)).TotalDays / 7);
            if (r.week != week)
            {
                r.week = week;
                r.weekCoins = 0;
            }
            int gain = Math.Min(vd ? (winOver ? flawlessCoins : winCoins) : lossCoins, weekMax - r.weekCoins);
            r.coins += (uint)gain;
            r.weekCoins += gain;
            // Segment rooms: five wins make a level; a loss below streak 0 costs one.
            if (type == 1)
            {
                if (vd)
                {
                    r.winningStreak++;
                    if (r.winningStreak >= 5)
                    {
                        r.level++;
                        r.winningStreak = 0;
                    }
                }
                else if (r.winningStreak > 0)
                    r.winningStreak--;
                else if (r.level > 1)
                {
                    r.level--;
                    r.winningStreak = 4;
                }
            }
            save();
            send(s, "onSettlementInfo", r.coins, r.level, r.winningStreak, (ushort)r.weekCoins, (ushort)weekMax);
        }
    }
}
