// Stand-in for the game's servers: one TCP listener plays center, proxy, hall, register and game server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Eldeto.Common;
using Eldeto.Game.MaJiang.Base;

namespace EldetoServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 0, http = 0, seed = -1;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--http") http = int.Parse(args[i + 1]);
                else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
            }
            // the server's console shows its own lines, not the client library's log
            Eldeto.Debug.LogInfo = false;
            Server server = new Server();
            server.Start(port, http, seed);
            Console.Out.WriteLine("servers on 127.0.0.1:{0}, web on 127.0.0.1:{1}", server.Port, server.HttpPort);
            var quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
            quit.WaitOne();
            server.Stop();
        }
    }

    /// <summary>
    /// The servers' stand-in: Start(port, httpPort, seed) listens on 127.0.0.1 (port 0 picks a free one),
    /// seed &lt; 0 shuffles the walls at random. Accounts live in Hall.
    /// </summary>
    public class Server
    {
        public const byte GameMain = (byte)MsgMainCode.MSG_MAIN_CODE_GAME, GameSub = (byte)MsgSubCode.MSG_SUB_CODE_GAME;

        public readonly Hall Hall;
        public readonly Tables Tables;
        /// <summary>Pause before each move of the server's own seats, in milliseconds.</summary>
        public int BotDelay = 300;
        /// <summary>Pause after the three tiles are swapped, while the client shows the dice, the swap and the tiles received, in milliseconds.</summary>
        public int SwapDelay = 9500;
        /// <summary>The seed each new table shuffles its walls with (&lt; 0: at random); a test may set another.</summary>
        public int Seed { get; set; }
        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }
        public int HttpPort { get { return http.Port; } }

        readonly Dictionary<int, Type> types = new Dictionary<int, Type>();
        readonly Dictionary<Type, Action<Connection, object>> handlers = new Dictionary<Type, Action<Connection, object>>();
        readonly List<Connection> connections = new List<Connection>();
        TcpListener listener;
        HttpStandIn http = new HttpStandIn();

        static Server()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public Server()
        {
            Hall = new Hall(this);
            Tables = new Tables(this);
        }

        public void Start(int port, int httpPort, int seed = -1)
        {
            Seed = seed;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            http.Start(httpPort);
            new Thread(Accept) { IsBackground = true, Name = "server" }.Start();
        }

        public void Stop()
        {
            listener.Stop();
            http.Stop();
            lock (connections)
                foreach (Connection c in connections.ToArray())
                    c.Close();
            Tables.CloseAll();
        }

        public Connection[] Connections
        {
            get { lock (connections) return connections.ToArray(); }
        }

        /// <summary>Registers the handler of a request struct under the ids the client's tables give it.</summary>
        public void On<T>(Action<Connection, T> handler)
        {
            Pub.TMsgIds ids;
            if (!Dicts.Singleton.GetMsgIds(typeof(T).FullName, out ids))
                throw new InvalidOperationException("no ids for " + typeof(T).FullName);
            types[ids.idMain << 8 | ids.idSub] = typeof(T);
            handlers[typeof(T)] = (c, o) => handler(c, (T)o);
        }

        void Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                Connection c = new Connection(this, client);
                lock (connections)
                    connections.Add(c);
                new Thread(c.Run) { IsBackground = true, Name = "conn" }.Start();
            }
        }

        internal void Closed(Connection c)
        {
            lock (connections)
                connections.Remove(c);
            Tables.Lost(c);
        }

        internal void Dispatch(Connection c, byte idMain, byte idSub, byte[] body)
        {
            if (idMain == GameMain && idSub == GameSub)
            {
                MsgBase msg = MsgBase.FromWireBody(body, 0, body.Length);
                if (msg == null)
                {
                    c.Log("unknown game message");
                    return;
                }
                c.Log(msg.GetType().Name);
                Tables.OnGameMessage(c, msg);
                return;
            }
            if (idMain == Pub.MAIN_LOCAL && idSub == Pub.SUB_HEART_BEAT)
            {
                c.Log("heartbeat");
                c.SendRaw(idMain, idSub, body);
                return;
            }
            Type t;
            if (!types.TryGetValue(idMain << 8 | idSub, out t))
            {
                c.Log(string.Format("unknown ({0},{1})", idMain, idSub));
                return;
            }
            c.Log(t.Name);
            handlers[t](c, Utils.BytesToStruct(body, t));
        }
    }

    /// <summary>
    /// One client connection. Packet: [u16 totalLen][u8 idMain][u8 idSub][u16 seed][u16 ackSeed] + body;
    /// replies carry the request's seed as ackSeed, pushes 0.
    /// </summary>
    public class Connection
    {
        static int counter;
        readonly Server server;
        readonly TcpClient client;
        readonly NetworkStream stream;
        readonly object sendLock = new object();
        readonly int id = Interlocked.Increment(ref counter);
        [ThreadStatic] static ushort ackSeed;

        /// <summary>The account logged in on this connection, or null; the room (level 1..3) it entered.</summary>
        public Account Account;
        public int Room;

        public Connection(Server server, TcpClient client)
        {
            this.server = server;
            this.client = client;
            stream = client.GetStream();
        }

        internal void Run()
        {
            Pub.CMsgIds cids;
            byte[] packet;
            try
            {
                while (SyComPacker.ReadPacket(stream, out cids, out packet))
                {
                    ackSeed = cids.seed;
                    try { server.Dispatch(this, cids.ids.idMain, cids.ids.idSub, SyComPacker.Body(packet)); }
                    catch (Exception e) { Log("error: " + e); }
                    ackSeed = 0;
                }
            }
            catch (IOException) { }
            catch (InvalidDataException) { }
            catch (ObjectDisposedException) { }
            Close();
            server.Closed(this);
        }

        public void Close()
        {
            client.Close();
        }

        public void Log(string what)
        {
            Console.Out.WriteLine("#{0} {1}{2}", id, Account != null ? Account.Name + " " : "", what);
        }

        /// <summary>Sends a wire struct under the ids the client's tables give it.</summary>
        public void Send(object msg)
        {
            Pub.TMsgIds ids;
            if (!Dicts.Singleton.GetMsgIds(msg.GetType().FullName, out ids))
                throw new InvalidOperationException("no ids for " + msg.GetType().FullName);
            SendRaw(ids.idMain, ids.idSub, Utils.StructToBytes(msg));
        }

        /// <summary>Sends a game message: [uint MsgId][Pack()].</summary>
        public void SendGame(MsgBase msg)
        {
            SendRaw(Server.GameMain, Server.GameSub, MsgBase.ToWireBody(msg));
        }

        public void SendRaw(byte idMain, byte idSub, byte[] body)
        {
            byte[] p = SyComPacker.Pack(idMain, idSub, body, 0, ackSeed);
            lock (sendLock)
            {
                try { stream.Write(p, 0, p.Length); }
                catch (Exception) { }
            }
        }
    }
}
