// Stand-in for the game server's tables: seats, the mahjong rules and a hand of the human and three seats of its own.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Eldeto.Common;
using Eldeto.Game.MaJiang.Base;

namespace EldetoServer
{
    /// <summary>
    /// The rooms' tables: one table per human (station 3) with three seats of the server's own.
    /// </summary>
    public class Tables
    {
        public const ushort GameId = 214;

        readonly Server server;
        readonly Dictionary<Connection, Table> seated = new Dictionary<Connection, Table>();
        readonly Dictionary<Connection, Table> reserved = new Dictionary<Connection, Table>();
        readonly Dictionary<Account, Table> away = new Dictionary<Account, Table>();
        int nextNumber;

        public Tables(Server server)
        {
            this.server = server;
            server.On<WP_WPServerFindSeatEx>(OnFindSeat);
            server.On<WP_WPServer_ComeInRoom>(OnComeInRoom);
            server.On<WPServer_RoomLeft>((c, m) => { Leave(c, true); c.Send(new WPServer_YouLeftRoom()); });
            server.On<WP_WPServe_User_CutGameServer>((c, m) => { Leave(c, true); c.Send(new WP_WPServe_User_CutGameServer_Ret()); });
            server.On<WPServer_HALL_UserChat>(OnChat);
        }

        /// <summary>The players (humans and the server's seats) at the tables of a room.</summary>
        public int Players(int room)
        {
            lock (seated)
                return seated.Values.Concat(away.Values).Count(t => t.Room == room) * 4;
        }

        /// <summary>The room of the hand the account left by losing its connection, 0 when none.</summary>
        public int AwayRoom(Account a)
        {
            Table t;
            lock (seated)
                return away.TryGetValue(a, out t) ? t.Room : 0;
        }

        /// <summary>Seats the connection again at the hand its account left (re-entry); null when there is none in its room.</summary>
        public Table Rejoin(Connection c)
        {
            Table t;
            lock (seated)
            {
                if (!away.TryGetValue(c.Account, out t) || t.Room != c.Room)
                    return null;
                away.Remove(c.Account);
                seated[c] = t;
            }
            t.Rejoin(c);
            return t;
        }

        /// <summary>A lost connection: a hand under way goes on without its player (the server plays for him) until he comes back.</summary>
        public void Lost(Connection c)
        {
            Table t;
            lock (seated)
            {
                reserved.Remove(c);
                if (seated.TryGetValue(c, out t) && t.Playing)
                {
                    seated.Remove(c);
                    away[t.Human] = t;
                    t.Away();
                    return;
                }
            }
            Leave(c, false);
        }

        /// <summary>Ends every table (the servers stop).</summary>
        public void CloseAll()
        {
            List<Table> all;
            lock (seated)
            {
                all = seated.Values.Concat(away.Values).Concat(reserved.Values).ToList();
                seated.Clear();
                away.Clear();
                reserved.Clear();
            }
            foreach (Table t in all)
                t.Close();
        }

        /// <summary>A table that ended drops out of the tables.</summary>
        public void Ended(Table t)
        {
            lock (seated)
                if (away.ContainsKey(t.Human) && away[t.Human] == t)
                    away.Remove(t.Human);
        }

        Table NewTable(Connection c)
        {
            lock (seated)
            {
                nextNumber = nextNumber % 255 + 1;
                return new Table(server, c, c.Room, (byte)nextNumber);
            }
        }

        /// <summary>Finding a seat seats the player at once; changing seat (op 2) keeps the new seat until ComeInRoom.</summary>
        void OnFindSeat(Connection c, WP_WPServerFindSeatEx m)
        {
            if (c.Account == null || c.Room == 0)
            {
                c.Send(new WP_WPServerFindSeatRes());
                return;
            }
            Table t = NewTable(c);
            c.Send(new WP_WPServerFindSeatRes { byRoomID = t.Number, byRoomStation = Table.Station });
            if (m.byRequest == WP_WPServerFindSeatEx.OP.EM_CHANGE_SEAT)
            {
                t.Joined = true;
                lock (seated)
                    reserved[c] = t;
                return;
            }
            Leave(c, false);
            Sit(c, t);
        }

        /// <summary>Enters the seat kept by a change; the seat a first FindSeat gave is entered already.</summary>
        void OnComeInRoom(Connection c, WP_WPServer_ComeInRoom m)
        {
            Table t, now;
            lock (seated)
            {
                if (seated.TryGetValue(c, out now) && now.Number == m.roomID && m.roomStation == Table.Station)
                    return;
                if (reserved.TryGetValue(c, out t) && t.Number == m.roomID && m.roomStation == Table.Station)
                    reserved.Remove(c);
                else
                    t = null;
            }
            if (t == null)
            {
                c.Send(new WPServer_ComeInRoomFail());
                return;
            }
            Leave(c, false);
            Sit(c, t);
        }

        void Sit(Connection c, Table t)
        {
            lock (seated)
                seated[c] = t;
            c.Send(t.ComeIn(Table.Station - 1));
        }

        /// <summary>Takes the connection's player away from its table (and the seat kept for a change).</summary>
        public void Leave(Connection c, bool requested)
        {
            Table t;
            lock (seated)
            {
                if (!requested)
                    reserved.Remove(c);
                if (!seated.TryGetValue(c, out t))
                    return;
                seated.Remove(c);
            }
            t.Close();
        }

        /// <summary>Chat goes to the table (back to the speaker too); a seat of the table answers.</summary>
        void OnChat(Connection c, WPServer_HALL_UserChat m)
        {
            Table t;
            c.Send(m);
            lock (seated)
                seated.TryGetValue(c, out t);
            if (t != null)
                t.Answer(m.ChatString);
        }

        public void OnGameMessage(Connection c, MsgBase m)
        {
            Table t;
            lock (seated)
                seated.TryGetValue(c, out t);
            if (t != null)
                t.Post(c, m);
        }
    }

    /// <summary>
    /// A table: the human at station 3 (seat West) and three seats of the server that draw and discard
    /// their drawn tile and win only by their own draw. Its wall is shuffled by System.Random(seed).
    /// </summary>
    public class Table
    {
        public const byte Station = 3;
        const int Me = Station - 1;
        const byte NULL = (byte)MjUICardType.NULL, BACK = (byte)MjUICardType.BACK;
        static readonly byte[] Timeouts = { 15, 20, 30 };
        static readonly string[] BotNames = { "东风", "南风", "西风", "北风" };
        static readonly string[] Phrases = { "大家好，很高兴见到各位！", "今天手气真不错！" };

        class Meld
        {
            public MjBaseDef Type;
            public byte Card;
            public int From;
        }

        class Seat
        {
            public uint Uid;
            public string Nick;
            public byte Sex;
            public int Money;
            public List<byte> Hand = new List<byte>();     // without the drawn tile
            public byte Drawn = NULL;
            public List<Meld> Melds = new List<Meld>();
            public List<byte> River = new List<byte>();
            public List<byte> All { get { List<byte> l = new List<byte>(Hand); if (Drawn != NULL) l.Add(Drawn); return l; } }
        }

        class ClosedException : Exception { }

        public readonly int Room;
        public readonly byte Number;
        public readonly Account Human;
        readonly Server server;
        readonly Seat[] seats = new Seat[4];
        // the table's thread holds sync except while it waits; requests queue in inbox
        readonly object sync = new object();
        readonly Queue<MsgBase> inbox = new Queue<MsgBase>();
        readonly Random rnd;
        int baseScore, turnSeconds = 15;
        Connection conn, rejoining;
        List<byte> wall;
        int banker = -1, turn;
        bool trust, closed, priced;
        Thread thread;

        /// <summary>A hand is under way.</summary>
        public bool Playing { get; private set; }
        /// <summary>The human came by changing desk: the table's seats were there and its first seat set the base score.</summary>
        public bool Joined;

        public Table(Server server, Connection conn, int room, byte number)
        {
            this.server = server;
            this.conn = conn;
            Room = room;
            Number = number;
            Human = conn.Account;
            baseScore = HttpStandIn.Levels[room - 1][1];
            rnd = server.Seed >= 0 ? new Random(server.Seed) : new Random();
            for (int s = 0; s < 4; s++)
                seats[s] = s == Me ? new Seat { Uid = Human.Uid, Nick = Human.Nick, Sex = Human.Sex, Money = Human.Coins }
                    : new Seat { Uid = 900000u + number * 4u + (uint)s, Nick = BotNames[s], Sex = (byte)(s % 2), Money = 100000 };
        }

        /// <summary>The hall's announcement of the player of a seat.</summary>
        public WP_WPServe_UserComeInRoomEX ComeIn(int s)
        {
            WP_WPServe_UserComeInRoomEX m = new WP_WPServe_UserComeInRoomEX { _userID = seats[s].Uid, roomID = Number, roomStation = (byte)(s + 1), bSex = seats[s].Sex, Money = seats[s].Money };
            if (s == Me)
            {
                m.dwWinNum = (uint)Human.Wins;
                m.dwTotalNum = (uint)Human.Games;
            }
            m.NickName = seats[s].Nick;
            return m;
        }

        /// <summary>
        /// A game message of the human: the first GetGameInfo starts the table, after a re-entry it brings the
        /// table's state; a trust request is echoed at once.
        /// </summary>
        public void Post(Connection c, MsgBase m)
        {
            lock (sync)
            {
                if (m is MsgGetGameInfo)
                {
                    bool back = rejoining == c;
                    if (back)
                    {
                        conn = c;
                        rejoining = null;
                        trust = false;
                    }
                    // a hand that ended before the player came back: the table starts again
                    if (thread == null || back && !thread.IsAlive)
                    {
                        thread = new Thread(Run) { IsBackground = true, Name = "table " + Number };
                        thread.Start();
                    }
                    else if (back)
                        SendState();
                    return;
                }
                MsgTrustBtn t = m as MsgTrustBtn;
                if (t != null)
                {
                    trust = t.IsTrust;
                    Send(new MsgTrustBtn { IsTrust = t.IsTrust, Seat = (SitDirection)Me });
                }
                inbox.Enqueue(m);
                Monitor.PulseAll(sync);
            }
        }

        /// <summary>The seat after the human answers a chat with a quick phrase of its own, a moment later.</summary>
        public void Answer(string said)
        {
            string phrase = said == Phrases[0] ? Phrases[1] : Phrases[0];
            uint uid = seats[(Me + 1) % 4].Uid;
            System.Threading.Tasks.Task.Delay(server.BotDelay * 4).ContinueWith(_ => SendHall(new WPServer_HALL_UserChat(uid, phrase, 0, 0, 0)));
        }

        public void Close()
        {
            lock (sync)
            {
                closed = true;
                Monitor.PulseAll(sync);
            }
        }

        /// <summary>The player lost his connection: the server plays for him.</summary>
        public void Away()
        {
            lock (sync)
            {
                conn = null;
                trust = true;
                Monitor.PulseAll(sync);
            }
        }

        /// <summary>The player is back; the table talks to him again once his game scene asks (GetGameInfo).</summary>
        public void Rejoin(Connection c)
        {
            lock (sync)
                rejoining = c;
        }

        void Send(MsgBase m)
        {
            if (conn != null)
                conn.SendGame(m);
        }

        /// <summary>Sends a hall (main 3) struct to the player.</summary>
        void SendHall(object m)
        {
            if (conn != null)
                conn.Send(m);
        }

        /// <summary>A hall notice without body: (3,84) a game begins, (3,85) it ended.</summary>
        void Notice(byte sub)
        {
            if (conn != null)
                conn.SendRaw(Pub.MAIN_CLT2HALL, sub, new byte[0]);
        }

        void Pause(int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            for (int left = ms; left > 0 && !closed; left = (int)(end - DateTime.Now).TotalMilliseconds)
                Monitor.Wait(sync, left);
            if (closed)
                throw new ClosedException();
        }

        void Run()
        {
            lock (sync)
            {
                try
                {
                    Seats();
                    AskPrice();
                    while (true)
                    {
                        for (bool ready = false; !ready || !priced; )
                        {
                            MsgBase m = Take();
                            ready |= m is MsgUserReady;
                            SetPrice(m as MsgUserScoreSetting);
                        }
                        Send(new MsgUserReady { Idx = (SitDirection)Me });
                        if (!PlayHand() || conn == null)
                            return;
                        for (int s = 0; s < 4; s++)
                            if (s != Me)
                                Send(new MsgUserReady { Idx = (SitDirection)s });
                    }
                }
                catch (ClosedException) { }
                catch (Exception e) { Console.Out.WriteLine("table {0} error: {1}", Number, e); }
                finally
                {
                    Playing = false;
                    server.Hall.BoxRun(Human, false);
                    server.Tables.Ended(this);
                }
            }
        }

        /// <summary>The other seats, the base score and their ready marks.</summary>
        void Seats()
        {
            for (int s = 0; s < 4; s++)
                if (s != Me)
                    SendHall(ComeIn(s));
            Send(new MsgBaseScore { Score = (uint)baseScore });
            for (int s = 0; s < 4; s++)
                if (s != Me && !Playing)
                    Send(new MsgUserReady { Idx = (SitDirection)s });
        }

        /// <summary>
        /// The base score and turn time, once per table: the first to sit sets them (the human at a new table:
        /// NN_GAME_SET_PRICE_REQUEST); who joins a table accepts or refuses what its first seat set (_USER).
        /// </summary>
        void AskPrice()
        {
            if (priced)
                return;
            if (Joined)
            {
                priced = true;
                Send(new MsgUserScoreSetting { BaseScore = (uint)baseScore, TimeOut = (byte)turnSeconds, UserIdx = (SitDirection)0 });
            }
            else
                Send(new MsgRequstBaseScoreSetting { CanSetScores = Prices(), CanSetTimeout = Timeouts });
        }

        /// <summary>The scores offered: the room's base score, twice and five times it.</summary>
        uint[] Prices()
        {
            uint b = (uint)HttpStandIn.Levels[Room - 1][1];
            return new uint[] { b, 2 * b, 5 * b };
        }

        void SetPrice(MsgUserScoreSetting m)
        {
            if (priced || m == null || !Prices().Contains(m.BaseScore) || !Timeouts.Contains(m.TimeOut))
                return;
            baseScore = (int)m.BaseScore;
            turnSeconds = m.TimeOut;
            priced = true;
        }

        /// <summary>The table as it is, for a player who comes back in the middle of a hand.</summary>
        void SendState()
        {
            Seats();
            if (!Playing)
                return;
            Send(new MsgMjExtendInfo { Banker = (SitDirection)banker, LeftTimeOut = turnSeconds, BaseScore = (uint)baseScore, MyOperFlag = MjBaseDef.MJ_GRABTYPE_NULL, Turn = (SitDirection)turn });
            MsgMjPlayCardInfo info = new MsgMjPlayCardInfo { CardHand = new MjUICardList[4], CardRiver = new MjUICardList[4], CardPiles = new MjPileInfoList[4] };
            MsgUserName names = new MsgUserName();
            for (int s = 0; s < 4; s++)
            {
                Seat seat = seats[s];
                info.CardHand[s] = new MjUICardList(s == Me ? Sorted(seat.All).ToArray() : Enumerable.Repeat(BACK, seat.All.Count).ToArray());
                info.CardRiver[s] = new MjUICardList(seat.River.ToArray());
                info.CardPiles[s] = new MjPileInfoList(seat.Melds.Select(g => new MjPileInfo { OperType = g.Type, Card = (MjUICardType)g.Card, FromSeat = (SitDirection)g.From, Owner = (SitDirection)s }).ToArray());
                names[(SitDirection)s] = seat.Nick;
            }
            Send(info);
            Send(names);
            Send(new MsgGameState { GameState = MjGameStateType.PlayCard });
            Send(new MsgShowWallNum { Num = wall.Count });
            Send(new MsgGameSetTurn { NewTurn = (SitDirection)turn, Timeout = turnSeconds });
        }

        MsgBase Take()
        {
            while (inbox.Count == 0)
            {
                if (closed)
                    throw new ClosedException();
                Monitor.Wait(sync);
            }
            return inbox.Dequeue();
        }

        /// <summary>
        /// Waits for a request of the human that accept takes; null when he is on trust or away (the server
        /// plays for him, at once while he is away).
        /// </summary>
        MsgBase Ask(Func<MsgBase, bool> accept)
        {
            while (true)
            {
                if (trust)
                {
                    if (conn != null)
                        Pause(server.BotDelay);
                    return null;
                }
                if (inbox.Count > 0)
                {
                    MsgBase m = inbox.Dequeue();
                    if (!(m is MsgTrustBtn) && accept(m))
                        return m;
                }
                else if (closed)
                    throw new ClosedException();
                else
                    Monitor.Wait(sync);
            }
        }

        /// <summary>Plays one hand; false when the player must leave (too few coins).</summary>
        bool PlayHand()
        {
            wall = new List<byte>();
            for (byte t = 0; t < 29; t++)
                if (t % 10 != 9)
                    for (int k = 0; k < 4; k++)
                        wall.Add(t);
            for (int i = wall.Count - 1; i > 0; i--)
            {
                int j = rnd.Next(i + 1);
                byte x = wall[i];
                wall[i] = wall[j];
                wall[j] = x;
            }
            if (banker < 0)
                banker = rnd.Next(4);
            Playing = true;
            lock (Human)
                seats[Me].Money = Human.Coins;
            MsgUserName names = new MsgUserName();
            for (int s = 0; s < 4; s++)
            {
                seats[s].Hand.Clear();
                seats[s].Melds.Clear();
                seats[s].River.Clear();
                seats[s].Drawn = NULL;
                names[(SitDirection)s] = seats[s].Nick;
            }
            Send(new MsgGameState { GameState = MjGameStateType.Begin });
            Send(names);
            Send(new MsgBaseScore { Score = (uint)baseScore });
            Send(new MsgGameBegin2 { Banker = (SitDirection)banker });
            // the hall's game-begin notice (3,84) and the treasure box's time (3,162)
            server.Hall.BoxRun(Human, true);
            Notice(84);
            SendHall(new WPServer_GameBegin_Resp { dwServerID = (uint)Room, wRoomID = Number, iTimeLeft = server.Hall.BoxLeft(Human) });
            Send(new MsgMjDice { Dice1 = rnd.Next(1, 7), Dice2 = rnd.Next(1, 7) });
            for (int s = 0; s < 4; s++)
                for (int k = 0; k < 13; k++)
                    seats[s].Hand.Add(Draw());
            seats[banker].Drawn = Draw();
            Send(new MsgGameState { GameState = MjGameStateType.DealBaseCard });
            for (int s = 0; s < 4; s++)
                Send(new MsgMjDealCards { Turn = (SitDirection)s, MyCards = Cards(s == Me ? Sorted(seats[s].Hand) : Enumerable.Repeat(BACK, 13)) });
            Send(new MsgMjNewCard { Turn = (SitDirection)banker, Card = (MjUICardType)(banker == Me ? seats[banker].Drawn : BACK) });
            Send(new MsgShowWallNum { Num = wall.Count });
            SwapThree();
            Send(new MsgGameState { GameState = MjGameStateType.PlayCard });
            int winner = Play();
            return EndHand(winner);
        }

        byte Draw()
        {
            byte t = wall[wall.Count - 1];
            wall.RemoveAt(wall.Count - 1);
            return t;
        }

        static List<byte> Sorted(IEnumerable<byte> tiles)
        {
            List<byte> l = new List<byte>(tiles);
            l.Sort();
            return l;
        }

        static MjUICardType[] Cards(IEnumerable<byte> tiles)
        {
            return tiles.Select(t => (MjUICardType)t).ToArray();
        }

        /// <summary>换三张: every seat gives 3 tiles of one suit; the second dice decide who gets them.</summary>
        void SwapThree()
        {
            Send(new MsgGameState { GameState = MjGameStateType.Change3Cards });
            Send(new MsgCheckHandCards());
            List<byte>[] given = new List<byte>[4];
            MsgChooseCards mine = (MsgChooseCards)Ask(m => m is MsgChooseCards && TakeThree(seats[Me], ((MsgChooseCards)m).ChooseCards, out given[Me]));
            if (mine == null)
                TakeThree(seats[Me], Cards(ChooseThree(seats[Me].All)), out given[Me]);
            for (int s = 0; s < 4; s++)
            {
                if (s != Me)
                    TakeThree(seats[s], Cards(ChooseThree(seats[s].Hand)), out given[s]);
                Send(new MsgChooseCards { Idx = (SitDirection)s, ChooseCards = s == Me ? Cards(given[s]) : Cards(Enumerable.Repeat(NULL, 3)) });
            }
            int d1 = rnd.Next(1, 7), d2 = rnd.Next(1, 7), sum = d1 + d2;
            // odd: across; sum % 4 == 2: each seat gets the tiles of the seat before it (s+3); else of the seat after it
            int from = sum % 2 == 1 ? 2 : sum % 4 == 2 ? 3 : 1;
            Send(new MsgDiceChangeCard { Dice1 = d1, Dice2 = d2 });
            for (int s = 0; s < 4; s++)
            {
                Seat seat = seats[s];
                seat.Hand.AddRange(given[(s + from) % 4]);
                if (seat.Hand.Count == 14)
                {
                    seat.Drawn = seat.Hand[13];
                    seat.Hand.RemoveAt(13);
                }
            }
            Send(new MsgShowChangeCard { ChangedCards = Cards(given[(Me + from) % 4]) });
            Pause(server.SwapDelay);
        }

        /// <summary>Three tiles of the suit with the fewest tiles (at least 3).</summary>
        static List<byte> ChooseThree(List<byte> tiles)
        {
            int suit = Enumerable.Range(0, 3).Where(x => tiles.Count(t => t / 10 == x) >= 3).OrderBy(x => tiles.Count(t => t / 10 == x)).First();
            return tiles.Where(t => t / 10 == suit).Take(3).ToList();
        }

        /// <summary>Takes 3 tiles of one suit out of the hand (the drawn tile last, as the client does).</summary>
        static bool TakeThree(Seat seat, MjUICardType[] cards, out List<byte> taken)
        {
            taken = null;
            if (cards == null || cards.Length != 3 || cards.Any(c => (byte)c / 10 != (byte)cards[0] / 10 || (byte)c >= 29))
                return false;
            List<byte> hand = new List<byte>(seat.Hand);
            byte drawn = seat.Drawn;
            foreach (MjUICardType c in cards)
            {
                if (!hand.Remove((byte)c))
                {
                    if (drawn != (byte)c)
                        return false;
                    drawn = NULL;
                }
            }
            seat.Hand = hand;
            seat.Drawn = drawn;
            taken = cards.Select(c => (byte)c).ToList();
            return true;
        }

        /// <summary>The turns until the wall is empty (-1) or a seat wins (its seat).</summary>
        int Play()
        {
            turn = banker;
            bool draw = false;
            while (true)
            {
                Seat seat = seats[turn];
                if (draw)
                {
                    if (wall.Count == 0)
                        return -1;
                    seat.Drawn = Draw();
                    Send(new MsgMjNewCard { Turn = (SitDirection)turn, Card = (MjUICardType)(turn == Me ? seat.Drawn : BACK) });
                    Send(new MsgShowWallNum { Num = wall.Count });
                }
                draw = true;
                Send(new MsgGameSetTurn { NewTurn = (SitDirection)turn, Timeout = turnSeconds });
                byte discard;
                if (turn == Me)
                {
                    int action = MyTurn(out discard);
                    if (action == 1)
                        return Win(Me, -1, discard);
                    if (action == 2)
                        continue;
                }
                else
                {
                    Pause(server.BotDelay);
                    if (seat.Drawn != NULL && HuType(seat.All, seat.Melds) != HuTypes.NULL)
                        return Win(turn, -1, seat.Drawn);
                    discard = seat.Drawn != NULL ? seat.Drawn : seat.Hand[seat.Hand.Count - 1];
                }
                seat.Hand = seat.All;
                seat.Hand.Remove(discard);
                seat.Drawn = NULL;
                seat.River.Add(discard);
                Send(new MsgMjPlayCard { Turn = (SitDirection)turn, Card = (MjUICardType)discard });
                if (turn == Me)
                {
                    SendTing();
                    Send(new MsgFlowerPig { IsPig = IsPig(seat) });
                }
                else
                {
                    int claim = Claim(turn, discard);
                    if (claim == 1)
                        return Win(Me, turn, discard);
                    if (claim >= 2)
                    {
                        turn = Me;
                        draw = claim == 3;
                        continue;
                    }
                }
                turn = (turn + 1) % 4;
            }
        }

        /// <summary>
        /// The human's turn: the operate flag (play a tile, and hu / kong when he can), then his choice.
        /// 0: he discards (discard); 1: he wins on his draw (discard = the tile); 2: he made a kong and draws again.
        /// </summary>
        int MyTurn(out byte discard)
        {
            Seat me = seats[Me];
            while (true)
            {
                List<byte> all = me.All;
                bool canHu = me.Drawn != NULL && HuType(all, me.Melds) != HuTypes.NULL;
                List<byte> an = all.Distinct().Where(t => all.Count(x => x == t) == 4).ToList();
                List<byte> mx = me.Melds.Where(g => g.Type == MjBaseDef.MJ_GRABTYPE_PENG && all.Contains(g.Card)).Select(g => g.Card).ToList();
                if (wall.Count == 0)
                {
                    an.Clear();
                    mx.Clear();
                }
                MsgMjOperFlag flag = new MsgMjOperFlag { Flag = MjBaseDef.MJ_GRABTYPE_PLAYCARD, PlayedCard = (MjUICardType)me.Drawn };
                if (canHu)
                    flag.Flag |= MjBaseDef.MJ_GRABTYPE_HU;
                if (an.Count > 0)
                {
                    flag.Flag |= MjBaseDef.MJ_GRABTYPE_GANG_AN;
                    flag.OperCards[MjBaseDef.MJ_GRABTYPE_GANG_AN] = new MjUICardList(an.ToArray());
                }
                if (mx.Count > 0)
                {
                    flag.Flag |= MjBaseDef.MJ_GRABTYPE_GANG_MX;
                    flag.OperCards[MjBaseDef.MJ_GRABTYPE_GANG_MX] = new MjUICardList(mx.ToArray());
                }
                Send(flag);
                SendTingOnDiscard(all);
                MsgBase m = Ask(x => x is MsgMjPlayCard && all.Contains((byte)((MsgMjPlayCard)x).Card)
                    || x is MsgMjUserHu && canHu
                    || x is MsgMjUserGang && (an.Contains((byte)((MsgMjUserGang)x).OperCard) || mx.Contains((byte)((MsgMjUserGang)x).OperCard))
                    || x is MsgMjUserCancelGrab);
                if (m == null)
                {
                    discard = me.Drawn != NULL ? me.Drawn : me.Hand[me.Hand.Count - 1];
                    return canHu ? 1 : 0;
                }
                if (m is MsgMjUserCancelGrab)
                {
                    m = Ask(x => x is MsgMjPlayCard && all.Contains((byte)((MsgMjPlayCard)x).Card));
                    if (m == null)
                        m = new MsgMjPlayCard { Card = (MjUICardType)(me.Drawn != NULL ? me.Drawn : me.Hand[me.Hand.Count - 1]) };
                }
                if (m is MsgMjPlayCard)
                {
                    discard = (byte)((MsgMjPlayCard)m).Card;
                    return 0;
                }
                if (m is MsgMjUserHu)
                {
                    discard = me.Drawn;
                    return 1;
                }
                byte card = (byte)((MsgMjUserGang)m).OperCard;
                MjBaseDef kind = an.Contains(card) ? MjBaseDef.MJ_GRABTYPE_GANG_AN : MjBaseDef.MJ_GRABTYPE_GANG_MX;
                me.Hand = all;
                me.Drawn = NULL;
                me.Hand.RemoveAll(t => t == card);
                if (kind == MjBaseDef.MJ_GRABTYPE_GANG_AN)
                    me.Melds.Add(new Meld { Type = kind, Card = card, From = Me });
                else
                    me.Melds.First(g => g.Type == MjBaseDef.MJ_GRABTYPE_PENG && g.Card == card).Type = kind;
                Send(new MsgMjPlayGrab { OperID = kind, OperTurn = (SitDirection)Me, DestTurn = (SitDirection)Me, OperCard = (MjUICardType)card });
                discard = NULL;
                return 2;
            }
        }

        /// <summary>
        /// Offers the human the discard of another seat: hu, peng, kong.
        /// 0: he passes; 1: he wins on it; 2: he made a peng (plays next without a draw); 3: a kong (draws next).
        /// </summary>
        int Claim(int from, byte card)
        {
            Seat me = seats[Me];
            List<byte> with = new List<byte>(me.Hand) { card };
            int n = me.Hand.Count(t => t == card);
            MsgMjOperFlag flag = new MsgMjOperFlag { PlayedCard = (MjUICardType)card };
            if (HuType(with, me.Melds) != HuTypes.NULL)
                flag.Flag |= MjBaseDef.MJ_GRABTYPE_HU;
            if (n >= 2)
                flag.Flag |= MjBaseDef.MJ_GRABTYPE_PENG;
            if (n == 3 && wall.Count > 0)
            {
                flag.Flag |= MjBaseDef.MJ_GRABTYPE_GANG_ZG;
                flag.OperCards[MjBaseDef.MJ_GRABTYPE_GANG_ZG] = new MjUICardList(new[] { card });
            }
            if (flag.Flag == MjBaseDef.MJ_GRABTYPE_NULL)
                return 0;
            // on trust the server answers for him and offers nothing
            if (!trust)
                Send(flag);
            MsgBase m = Ask(x => x is MsgMjUserCancelGrab
                || x is MsgMjUserHu && (flag.Flag & MjBaseDef.MJ_GRABTYPE_HU) != 0
                || x is MsgMjUserPeng && (flag.Flag & MjBaseDef.MJ_GRABTYPE_PENG) != 0
                || x is MsgMjUserGang && (flag.Flag & MjBaseDef.MJ_GRABTYPE_GANG_ZG) != 0);
            if (m == null)
                return (flag.Flag & MjBaseDef.MJ_GRABTYPE_HU) != 0 ? 1 : 0;
            if (m is MsgMjUserCancelGrab)
                return 0;
            if (m is MsgMjUserHu)
                return 1;
            bool peng = m is MsgMjUserPeng;
            seats[from].River.RemoveAt(seats[from].River.Count - 1);
            for (int k = peng ? 2 : 3; k > 0; k--)
                me.Hand.Remove(card);
            me.Melds.Add(new Meld { Type = peng ? MjBaseDef.MJ_GRABTYPE_PENG : MjBaseDef.MJ_GRABTYPE_GANG_ZG, Card = card, From = from });
            Send(new MsgMjPlayGrab { OperID = peng ? MjBaseDef.MJ_GRABTYPE_PENG : MjBaseDef.MJ_GRABTYPE_GANG_ZG, OperTurn = (SitDirection)Me, DestTurn = (SitDirection)from, OperCard = (MjUICardType)card });
            return peng ? 2 : 3;
        }

        /// <summary>The human's waits after his discard (查听), with fan and tiles not yet seen by him.</summary>
        void SendTing()
        {
            Send(new MsgChaTing { TingHuCardList = Waits(seats[Me].Hand).ToArray() });
        }

        /// <summary>On his turn: for each discard that leaves him waiting, the tiles he would wait on.</summary>
        void SendTingOnDiscard(List<byte> all)
        {
            List<TingBaseInfo> list = new List<TingBaseInfo>();
            foreach (byte t in all.Distinct())
            {
                List<byte> rest = new List<byte>(all);
                rest.Remove(t);
                List<CanHuCardInfo> waits = Waits(rest);
                if (waits.Count > 0)
                    list.Add(new TingBaseInfo { CanPlayCard = (MjUICardType)t, CanHuCardList = waits.ToArray() });
            }
            Send(new MsgChaTingWhenPlayCard { TingPlayCardList = list.ToArray() });
        }

        List<CanHuCardInfo> Waits(List<byte> hand)
        {
            Seat me = seats[Me];
            List<CanHuCardInfo> waits = new List<CanHuCardInfo>();
            for (byte t = 0; t < 29; t++)
            {
                HuTypes type = HuType(new List<byte>(hand) { t }, me.Melds);
                if (type == HuTypes.NULL)
                    continue;
                int seen = hand.Count(x => x == t) + seats.Sum(s => s.River.Count(x => x == t) + s.Melds.Where(g => g.Card == t).Sum(g => g.Type == MjBaseDef.MJ_GRABTYPE_PENG ? 3 : 4));
                waits.Add(new CanHuCardInfo { Card = (MjUICardType)t, Fan = Fan(type), CardNum = Math.Max(0, 4 - seen) });
            }
            return waits;
        }

        /// <summary>The hu of a seat: MJ_RESULT_WIN and its hu tile; the hand ends with it.</summary>
        int Win(int winner, int fangPao, byte card)
        {
            Seat w = seats[winner];
            List<byte> all = fangPao < 0 ? w.All : new List<byte>(w.Hand) { card };
            HuTypes type = HuType(all, w.Melds);
            int fan = Fan(type), coins = fan * baseScore;
            if (fangPao >= 0)
                seats[fangPao].River.RemoveAt(seats[fangPao].River.Count - 1);
            MjBaseResult[] list = new MjBaseResult[4];
            for (int s = 0; s < 4; s++)
                if (s == winner || fangPao < 0 || s == fangPao)
                    list[s] = new MjBaseResult { FangPao = fangPao, HuCard = (MjUICardType)card, HuType = s == winner ? (fangPao < 0 ? type | HuTypes.ZM : type) : HuTypes.NULL,
                        Score = s == winner ? coins * (fangPao < 0 ? 3 : 1) : -coins };
            Send(new MsgUserHu { HuRstList = list, CardHand = new MjUICardList[0], CardPiles = new MjPileInfoList[0] });
            Send(new MsgHuCardInfo { Idx = (SitDirection)winner, HuCardList = new[] { new MjHuBaseData { Idx = (SitDirection)(fangPao < 0 ? winner : fangPao), Card = (MjUICardType)card, Fan = fan } } });
            hu = list;
            huFan = fan;
            return winner;
        }

        MjBaseResult[] hu;
        int huFan;

        /// <summary>
        /// The result: a win pays its fan (by every other seat for a self-draw); an empty wall makes a 花猪
        /// (three suits) pay 2 fan to every other seat and a seat not waiting pay every waiting seat its best fan.
        /// </summary>
        bool EndHand(int winner)
        {
            int[] lose = new int[4], cj = new int[4], pig = new int[4], win = new int[4];
            if (winner >= 0)
            {
                for (int s = 0; s < 4; s++)
                    if (hu[s] != null && s != winner)
                    {
                        lose[s] -= huFan;
                        win[winner] += huFan;
                    }
            }
            else
            {
                bool[] pigs = new bool[4];
                int[] best = new int[4];
                for (int s = 0; s < 4; s++)
                {
                    List<byte> all = seats[s].All;
                    pigs[s] = IsPig(seats[s]);
                    best[s] = pigs[s] ? 0 : Enumerable.Range(0, 29).Select(t => HuType(new List<byte>(all) { (byte)t }, seats[s].Melds)).Where(h => h != HuTypes.NULL).Select(Fan).DefaultIfEmpty(0).Max();
                }
                for (int s = 0; s < 4; s++)
                    for (int o = 0; o < 4; o++)
                    {
                        if (o == s)
                            continue;
                        if (pigs[s] && !pigs[o])
                        {
                            pig[s] -= 2;
                            pig[o] += 2;
                        }
                        if (!pigs[s] && best[s] == 0 && best[o] > 0)
                        {
                            cj[s] -= best[o];
                            cj[o] += best[o];
                        }
                    }
                Send(new MsgFlowerPig { IsPig = pigs[Me] });
            }
            MjBaseResult[] result = new MjBaseResult[4];
            for (int s = 0; s < 4; s++)
            {
                int total = win[s] + lose[s] + cj[s] + pig[s];
                int coins = Math.Max(total * baseScore, -seats[s].Money);
                result[s] = new MjBaseResult { FangPao = hu != null && hu[s] != null ? hu[s].FangPao : 0, HuCard = hu != null && hu[s] != null ? hu[s].HuCard : MjUICardType.NULL,
                    HuType = hu != null && hu[s] != null ? hu[s].HuType : HuTypes.NULL, Score = coins,
                    ExtendDefine = new MjBaseResult.ExtendInfo { TotalScore = total, LoseScore = lose[s], CjScore = cj[s], PigScore = pig[s] } };
                seats[s].Money += coins;
            }
            hu = null;
            Playing = false;
            lock (Human)
            {
                Human.Coins = Math.Max(0, Human.Coins + result[Me].Score);
                seats[Me].Money = Human.Coins;
                Human.Games++;
                if (result[Me].Score > 0)
                    Human.Wins++;
            }
            if (winner >= 0)
                banker = winner;
            server.Hall.BoxRun(Human, false);
            Notice(85);
            Pause(server.BotDelay * 3);
            Send(new MsgGameState { GameState = MjGameStateType.GameEnd });
            Send(new MsgMjGameResult { HuRstList = result });
            for (int s = 0; s < 4; s++)
                SendHall(new WP_WPServerUpdateScoreMoney { _userID = seats[s].Uid, eMoney = seats[s].Money });
            if (Human.Coins >= HttpStandIn.Levels[Room - 1][2])
                return true;
            SendHall(new WPServer_YouLeftRoom_Score());
            return false;
        }

        /// <summary>花猪: the seat holds tiles of all three suits.</summary>
        static bool IsPig(Seat seat)
        {
            return seat.All.Concat(seat.Melds.Select(g => g.Card)).Select(t => t / 10).Distinct().Count() == 3;
        }

        /// <summary>The fan of a hu type, as the client counts it.</summary>
        static int Fan(HuTypes t)
        {
            return (t & HuTypes.QINGDDH) != 0 ? 10 : (t & HuTypes.QING) != 0 ? 6 : (t & HuTypes.DDH) != 0 ? 4 : 1;
        }

        /// <summary>
        /// The hu of a concealed hand (with the winning tile) and its sets: 4 sets and a pair, or seven pairs, of
        /// at most two suits (one suit is lacking). BASE, QING (one suit), DDH (pungs only), QINGDDH; NULL for no hu.
        /// </summary>
        static HuTypes HuType(List<byte> hand, List<Meld> melds)
        {
            if (hand.Count % 3 != 2)
                return HuTypes.NULL;
            int suits = hand.Concat(melds.Select(g => g.Card)).Select(t => t / 10).Distinct().Count();
            int[] c = new int[29];
            foreach (byte t in hand)
                c[t]++;
            bool pairs = hand.Count == 14 && c.All(x => x % 2 == 0);
            if (suits > 2 || !pairs && !Sets(c, true, false))
                return HuTypes.NULL;
            bool pungs = !pairs && Sets(c, true, true);
            return suits == 1 ? (pungs ? HuTypes.QINGDDH : HuTypes.QING) : pungs ? HuTypes.DDH : HuTypes.BASE;
        }

        /// <summary>Whether the counts split into pungs (and chows unless pungsOnly) and, if pair, one pair.</summary>
        static bool Sets(int[] c, bool pair, bool pungsOnly)
        {
            int i = Array.FindIndex(c, x => x > 0);
            if (i < 0)
                return !pair;
            bool ok = false;
            if (pair && c[i] >= 2)
            {
                c[i] -= 2;
                ok = Sets(c, false, pungsOnly);
                c[i] += 2;
            }
            if (!ok && c[i] >= 3)
            {
                c[i] -= 3;
                ok = Sets(c, pair, pungsOnly);
                c[i] += 3;
            }
            if (!ok && !pungsOnly && i % 10 <= 6 && c[i + 1] > 0 && c[i + 2] > 0)
            {
                c[i]--; c[i + 1]--; c[i + 2]--;
                ok = Sets(c, pair, pungsOnly);
                c[i]++; c[i + 1]++; c[i + 2]++;
            }
            return ok;
        }
    }
}
