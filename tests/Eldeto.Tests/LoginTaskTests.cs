/*
 * Tests the client's network core in the test process, with a loopback Peer playing the center,
 * proxy and register servers. The constructor points Pub's center address at the Peer and forwards
 * login results (1,2), heartbeat and disconnect notices (1,255) and fast-register results (1,4)
 * into blocking collections, which tests take from with timeouts. Peer frames messages with the
 * same SyComPacker and Dicts lookups the client uses, so each test scripts both sides byte for
 * byte. The command manager and reply queue are internal singletons, reached by reflection.
 * Dispose clears the task and disconnects, so the next test starts with an idle core.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq.Expressions;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Eldeto.Common;
using Xunit;

namespace Eldeto.Tests
{
    /// <summary>
    /// The login task as HallModule.UserLogin runs it (MsgCmdManager, SyComPacker), against a
    /// peer that the test plays on 127.0.0.1 as the center and the proxy server.
    /// </summary>
    [Collection("network")]
    public class LoginTaskTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own listener on a free port.
        /// </summary>
        private readonly Peer m_peer = new Peer();
        private readonly BlockingCollection<SCMLoginResult> m_results = new BlockingCollection<SCMLoginResult>();
        private readonly BlockingCollection<SCMDisconnectOrHeartMissed> m_missed = new BlockingCollection<SCMDisconnectOrHeartMissed>();
        private readonly BlockingCollection<bool> m_fastRegs = new BlockingCollection<bool>();

        public LoginTaskTests()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Pub.CENTER_SERVER_HOST = "127.0.0.1";
            Pub.CENTER_SERVER_PORT = m_peer.Port;
            // The handler returns true for every message, including ids the tests ignore.
            HallModule.Singleton.RegisterMsgHandler((main, sub, obj) =>
            {
                if (main == 1 && sub == 2) m_results.Add((SCMLoginResult)obj);
                if (main == 1 && sub == 255) m_missed.Add((SCMDisconnectOrHeartMissed)obj);
                if (main == 1 && sub == 4) m_fastRegs.Add(((SCMFastRegResult)obj).Success);
                return true;
            });
        }

        public void Dispose()
        {
            // The running task is cleared before disconnecting. Then the Peer closes its accepted
            // sockets and listener.
            HallModule.Singleton.ClearTask();
            HallModule.Singleton.Disconnect();
            m_peer.Dispose();
        }

        private SCMLoginResult NextResult(int ms = 5000)
        {
            SCMLoginResult r;
            // TryTake fails the test after the timeout instead of blocking forever.
            Assert.True(m_results.TryTake(out r, ms), "no (1,2) login result");
            return r;
        }

        // The login up to the login request: center, proxy (the same peer), version check.
        private NetworkStream LoginUpToRequest(string name, bool visitor = false)
        {
            if (visitor) HallModule.Singleton.DoTaskLogin(name, "secret", 214, true);
            else HallModule.Singleton.UserLogin(name, "secret", 214);
            NetworkStream center = m_peer.Accept();
            Assert.IsType<WCServer_Client_Request_Proxy>(Peer.Read(center));
            // The proxy address is loopback (0x7F000001) and this same Peer's port, so the
            // client's next connection comes back to the same listener.
            Peer.Send(center, new WCServer_Client_Request_Proxy_Ret { localIP = 0x7F000001, localPort = (ushort)m_peer.Port });
            NetworkStream proxy = m_peer.Accept();
            Assert.IsType<WPServer_CONNECT_MS>(Peer.Read(proxy));
            Peer.Send(proxy, new WPServer_ProxyReg_Ret());
            Assert.IsType<WPServer_CheckHallVer>(Peer.Read(proxy));
            Peer.Send(proxy, new WPServer_CheckHallVer_Ret());
            WPServer_Login login = (WPServer_Login)Peer.Read(proxy);
            Assert.Equal(name, login.Name);
            // The visitor flag bit must match the kind of login started.
            Assert.Equal(visitor, (login.wLoginWay & WPServer_Login.LOGIN_TYPE_VISITOR) != 0);
            return proxy;
        }

        // The command manager and the reply queue are internal to the core: reached by reflection.
        private static object Core(string type)
        {
            // Reads the static Singleton field of an internal core type by name.
            return typeof(HallModule).Assembly.GetType("Eldeto.Common." + type).GetField("Singleton").GetValue(null);
        }

        private static object Call(object o, string method, params object[] args)
        {
            return o.GetType().GetMethod(method).Invoke(o, args);
        }

        private static object Ack(Pub.TMsgIds ids, object msg)
        {
            return Activator.CreateInstance(typeof(HallModule).Assembly.GetType("Eldeto.Common.MsgAck"), ids, msg);
        }

        private static bool NoTaskWithin(int ms)
        {
            object cmds = Core("MsgCmdManager");
            // True once no task is running within the time; false on timeout.
            return SpinWait.SpinUntil(() => !(bool)cmds.GetType().GetProperty("IsDoingTask").GetValue(cmds), ms);
        }

        private static WPServer_Login_UserData UserData(uint id, string nick)
        {
            WPServer_Login_UserData u = new WPServer_Login_UserData { _userID = id, serverID = 7 };
            u.NickName = nick;
            return u;
        }

        [Fact]
        public unsafe void LoginSucceedsWithUserDataAndRoomList()
        {
            NetworkStream proxy = LoginUpToRequest("alice");

            ServerNode node = new ServerNode { wActID = 101, wGameID = 214, wFlagId = ServerNode.FLAG_SCORE_ROOM, wUsers = 5, wMaxUsers = 100, dwIP = 0x7F000001, dwPort = 9000 };
            node.ServerName = "Room 1";
            WPServer_ServerListRet list = new WPServer_ServerListRet();
            // PutItems writes the node into the fixed-size list buffer and returns how many were
            // written.
            list.count = MsgBuf.PutItems(list.listInfo, base_def.CONST_LISTBUF_LEN, new[] { node });
            // all replies in one write: several packets in one read
            Peer.Send(proxy, new WPServer_Login_Ret(), UserData(42, "Alice"), list);

            SCMLoginResult r = NextResult();
            Assert.True(r.Success);
            Assert.Equal(42u, r.UserData._userID);
            Assert.Equal("Alice", HallLogic.m_selfinfo.nickname);
            // The one server-list row is built from the node's fields.
            Assert.Equal(new[] { "101", "Room 1", "5", "100", "0" }, (string[])Assert.Single(HallLogic.serverlist));
        }

        [Fact]
        public void LoginRefusedEndsInFailure()
        {
            NetworkStream proxy = LoginUpToRequest("bob");

            // iRes −1 is the refusal; user data still follows, as in a real reply.
            WPServer_Login_Ret refused = new WPServer_Login_Ret { iRes = -1 };
            refused.FailInfo = "密码错误";
            Peer.Send(proxy, refused, UserData(0, ""));

            SCMLoginResult r = NextResult();
            Assert.False(r.Success);
            Assert.Equal("密码错误", r.ErrorInfo);
        }

        [Fact]
        public void ReplyThatNeverComesTimesOut()
        {
            Stopwatch sw = Stopwatch.StartNew();
            HallModule.Singleton.UserLogin("carol", "secret", 214);
            // The center connection is read but never answered.
            Assert.IsType<WCServer_Client_Request_Proxy>(Peer.Read(m_peer.Accept()));

            Assert.False(NextResult(15000).Success);
            Assert.InRange(sw.ElapsedMilliseconds, 9500, 15000);   // the step's 10 s
        }

        [Fact]
        public void TaskRunWhileOneRunsIsIgnored()
        {
            HallModule.Singleton.UserLogin("dave", "secret", 214);
            // The center's reply never comes, so the login task stays busy.
            Peer.Read(m_peer.Accept());   // the login now waits for the center's reply

            using (Peer register = new Peer())
            {
                Pub.WRS_IP = "127.0.0.1";
                Pub.WRS_PORT = register.Port;
                // While the login runs, a fast-register task must not start: the register listener
                // gets no connection within a second.
                HallModule.Singleton.DoTaskFastRegisterTuiGuang("pw", "tg");
                Thread.Sleep(1000);
                Assert.False(register.Pending);
            }
        }

        [Fact]
        public void VisitorLoginCarriesTheVisitorFlag()
        {
            LoginUpToRequest("guest", true);
        }

        [Fact]
        public void EmptyTaskLeavesTheNextTaskFreeToRun()
        {
            // An empty command list is run. It must not leave the manager marked busy, or the
            // register below would never connect.
            Call(Core("MsgCmdManager"), "RunTask", new MsgCmdItem[0], null, true);
            NoTaskWithin(1000);
            Pub.WRS_IP = "127.0.0.1";
            Pub.WRS_PORT = m_peer.Port;
            HallModule.Singleton.DoTaskFastRegisterTuiGuang("pw", "tg");
            Assert.IsType<WRServer_Register_TGIDFast>(Peer.Read(m_peer.Accept()));
        }

        [Fact]
        public void FastRegisterReportsTheServersAnswer()
        {
            Pub.WRS_IP = "127.0.0.1";
            Pub.WRS_PORT = m_peer.Port;
            // Runs a failing answer (iRes 1), then a succeeding one (iRes 0). Before each, it
            // waits for the previous task to finish.
            foreach (bool ok in new[] { false, true })
            {
                Assert.True(NoTaskWithin(2000));
                HallModule.Singleton.DoTaskFastRegister("pw");
                NetworkStream s = m_peer.Accept();
                Assert.IsType<WRServer_Register_Fast>(Peer.Read(s));
                WRServer_Register_Fast_Res res = new WRServer_Register_Fast_Res { iRes = ok ? 0 : 1 };
                res.LoginName = "guest1";
                Peer.Send(s, res);
                bool success;
                Assert.True(m_fastRegs.TryTake(out success, 5000), "no (1,4) fast register result");
                Assert.Equal(ok, success);
            }
        }

        [Fact]
        public void RepliesToSeveralIdsAreMatchedWithoutAMatchArray()
        {
            object queue = Core("MsgAckQueue");
            Pub.TMsgIds ret = new Pub.TMsgIds(3, 6), user = new Pub.TMsgIds(3, 7);
            Call(queue, "Clear");
            Call(queue, "Add", Ack(ret, "ret"));
            Call(queue, "Add", Ack(user, "user"));
            ArrayList got = new ArrayList();
            // Find collects the replies for both ids in the order given, with null as its last
            // argument.
            Assert.True((bool)Call(queue, "Find", new[] { ret, user }, got, null));
            Assert.Equal(new object[] { "ret", "user" }, got.ToArray());
        }

        [Fact]
        public void RepliesQueuedWhileTheCommandThreadTakesThemAreAllTaken()
        {
            object queue = Core("MsgAckQueue");
            Type ack = typeof(HallModule).Assembly.GetType("Eldeto.Common.MsgAck");
            ParameterExpression item = Expression.Parameter(typeof(object));
            // Compiled delegates keep the producer and consumer fast enough to race. The consumer
            // takes while the producer runs, then drains the rest; none of the 500000 may be lost.
            Action<object> add = Expression.Lambda<Action<object>>(Expression.Call(Expression.Constant(queue),
                queue.GetType().GetMethod("Add"), Expression.Convert(item, ack)), item).Compile();
            Func<object> next = Expression.Lambda<Func<object>>(Expression.Call(Expression.Constant(queue),
                queue.GetType().GetMethod("Next"))).Compile();
            object[] replies = new object[500000];
            for (int i = 0; i < replies.Length; i++) replies[i] = Ack(new Pub.TMsgIds(3, 7), i);
            Call(queue, "Clear");
            Thread receive = new Thread(() =>
            {
                foreach (object r in replies) add(r);
            });
            receive.Start();
            int taken = 0;
            while (receive.IsAlive)
                if (next() != null) taken++;
            while (next() != null) taken++;
            Assert.Equal(replies.Length, taken);
        }

        [Fact]
        public void StatusWaitEndsOnlyWhenEachExpectedReplyHasCome()
        {
            Pub.TMsgIds cmd = new Pub.TMsgIds(3, 5), ret = new Pub.TMsgIds(3, 6), user = new Pub.TMsgIds(3, 7);
            TStatusInfo status = new TStatusInfo();
            // SetInfo expects ret and user for cmd within 1000 ms. GetStatus is true only once
            // each has come, so a repeated ret does not finish it. Each SetInfo starts the wait
            // again.
            status.SetInfo(cmd, 1000, ret, user);
            Assert.False(status.GetStatus(ret));
            Assert.False(status.GetStatus(ret));   // retransmitted
            Assert.True(status.GetStatus(user));

            status.SetInfo(cmd, 1000, ret, user);
            Assert.False(status.GetStatus(ret));   // then this wait times out
            status.SetInfo(cmd, 1000, ret, user);
            Assert.False(status.GetStatus(ret));
            Assert.True(status.GetStatus(user));
        }

        [Fact]
        public void PacketSplitAcrossReadsIsReassembled()
        {
            HallModule.Singleton.UserLogin("erin", "secret", 214);
            NetworkStream center = m_peer.Accept();
            Peer.Read(center);

            byte[] packet = Peer.Packet(new WCServer_Client_Request_Proxy_Ret { localIP = 0x7F000001, localPort = (ushort)m_peer.Port });
            // The reply is written as 3 bytes, a pause, then the rest, so the client must join the
            // pieces before decoding.
            center.Write(packet, 0, 3);
            Thread.Sleep(200);
            center.Write(packet, 3, packet.Length - 3);

            // the client goes on to the proxy port carried in the split reply
            Assert.IsType<WPServer_CONNECT_MS>(Peer.Read(m_peer.Accept()));
        }

        [Fact]
        public void EchoedHeartbeatsKeepTheLinkAndMissedOnesAreCountedUntilItDrops()
        {
            // Connects directly, without a task, and beats every 300 ms. The first three beats are
            // echoed back unchanged.
            Assert.True(SyComPacker.Singleton.Connect("127.0.0.1", m_peer.Port));
            NetworkStream server = m_peer.Accept();
            SyComPacker.Singleton.StartHeartBeat(300);
            for (int i = 0; i < 3; i++)
            {
                Pub.CMsgIds cids;
                byte[] beat;
                Assert.True(SyComPacker.ReadPacket(server, out cids, out beat));
                server.Write(beat, 0, beat.Length);
            }
            Assert.Empty(m_missed);

            SCMDisconnectOrHeartMissed e;

            // With no more echoes, misses are reported one by one as 1, 2, …, up to
            // MAX_HEART_BEAT_MISSED. Only the last is an error, and then the link is down.
            for (int n = 1; n <= SyComPacker.MAX_HEART_BEAT_MISSED; n++)
            {
                Assert.True(m_missed.TryTake(out e, 2000), "no (1,255) for miss " + n);
                Assert.Equal(n, e.CountOfHeartBeatMissed);
                Assert.Equal(n == SyComPacker.MAX_HEART_BEAT_MISSED, e.IsError);
            }
            Assert.False(SyComPacker.Singleton.Connected);
        }

        /// <summary>
        /// A listener on a free loopback port, speaking the client's packets.
        /// </summary>
        private sealed class Peer : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system pick a free port, read back through Port.
            /// </summary>
            private readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
            private readonly List<TcpClient> m_clients = new List<TcpClient>();

            public Peer()
            {
                m_listener.Start();
            }

            public int Port
            {
                get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; }
            }

            public bool Pending
            {
                // True when a connection waits unaccepted. Used to show no client connected.
                get { return m_listener.Pending(); }
            }

            /// <summary>
            /// Fails after 5 s without a connection. Accepted clients are kept for Dispose, and the
            /// 5 s read timeout makes a missing message fail instead of hang.
            /// </summary>
            public NetworkStream Accept()
            {
                Task<TcpClient> t = m_listener.AcceptTcpClientAsync();
                Assert.True(t.Wait(5000), "the client did not connect");
                m_clients.Add(t.Result);
                NetworkStream s = t.Result.GetStream();
                s.ReadTimeout = 5000;
                return s;
            }

            public static object Read(Stream s)
            {
                Pub.CMsgIds cids;
                byte[] packet;
                Assert.True(SyComPacker.ReadPacket(s, out cids, out packet));
                return SyComPacker.Decode(cids, packet);
            }

            public static byte[] Packet(object msg)
            {
                Pub.TMsgIds ids;
                // The message ids come from its type's full name, the same lookup the client uses.
                Assert.True(Dicts.Singleton.GetMsgIds(msg.GetType().FullName, out ids));
                return SyComPacker.Pack(ids.idMain, ids.idSub, Utils.StructToBytes(msg));
            }

            public static void Send(Stream s, params object[] msgs)
            {
                // All messages go out in one write, so the client can receive several packets in a
                // single read.
                MemoryStream all = new MemoryStream();
                foreach (object m in msgs)
                {
                    byte[] p = Packet(m);
                    all.Write(p, 0, p.Length);
                }
                s.Write(all.ToArray(), 0, (int)all.Length);
            }

            public void Dispose()
            {
                foreach (TcpClient c in m_clients) c.Close();
                m_listener.Stop();
            }
        }
    }
}
