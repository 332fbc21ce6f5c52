/*
 * Runs one client TCP connection: Reconnect drops any old socket, connects within a timeout,
 * publishes the client and stream under m_lock, and starts a background reader. The reader runs
 * ReadPacket, then Dispatch, which decodes the body through Dicts and passes it to the handlers
 * under m_dispatchLock. Sends go from SendMsg (ids looked up in Dicts) to SendMsgUnknownStruct
 * (marshal, next seed), then Pack, then Write, which is serialized on m_lock. A timer on
 * m_heartLock sends heartbeats that Dispatch acknowledges. A lost connection is reported as
 * (1,255) from either the reader or the timer, but not after an intentional Close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

namespace Eldeto.Common
{
    /// <summary>
    /// The one TCP connection and its packets. A packet is an 8-byte little-endian header
    /// [u16 totalLen][u8 idMain][u8 idSub][u16 seed][u16 ackSeed] and the body: a marshalled
    /// struct for the types in Dicts, bytes as given otherwise. A reader thread hands every
    /// received message to every registered module handler, then to MsgAckQueue while a task runs.
    /// </summary>
    public class SyComPacker
    {
        /// <summary>
        /// The length field counts the header too, so an empty body gives a total of 8, and the
        /// largest body that fits is 65535 - 8 = 65527 bytes.
        /// </summary>
        public const int HEADER_LEN = 8;
        /// <summary>
        /// Tracing OnHeartBeat with no echoes: tick 1 only marks waiting, ticks 2 and 3 report 1
        /// and 2 misses, and tick 4 reaches 3 and closes the connection.
        /// </summary>
        public const int MAX_HEART_BEAT_MISSED = 3;

        public static readonly SyComPacker Singleton = new SyComPacker();

        private readonly object m_lock = new object();          // connection and writes
        /// <summary>
        /// This lock also guards both handler lists, so registering a handler never overlaps with a
        /// dispatch.
        /// </summary>
        private readonly object m_dispatchLock = new object();  // one handler call at a time
        private readonly object m_heartLock = new object();
        private TcpClient m_client;
        private NetworkStream m_stream;
        /// <summary>
        /// Incremented before use, so the first struct message carries seed 1; it wraps from 65535
        /// to 0 and is never reset by reconnecting. Heartbeats and raw sends do not use it.
        /// </summary>
        private ushort m_seed;

        private readonly List<MsgHandler> m_handlers = new List<MsgHandler>();
        private readonly List<MsgHandlerUnknown> m_handlersUnknown = new List<MsgHandlerUnknown>();

        private Timer m_heartTimer;
        /// <summary>
        /// True from the moment a heartbeat is sent until its echo arrives in Dispatch.
        /// </summary>
        private bool m_heartWaiting;
        private int m_heartMissed;

        private SyComPacker()
        {
        }

        public bool Connected
        {
            // Becomes false once Close runs or once the reader finds that its own connection has
            // ended.
            get { lock (m_lock) return m_stream != null; }
        }

        public void RegisterMsgHandler(MsgHandler h, MsgHandlerUnknown hu)
        {
            lock (m_dispatchLock)
            {
                // Delegates compare by target and method, so registering the same handler twice
                // still gets it called only once per message.
                if (h != null && !m_handlers.Contains(h)) m_handlers.Add(h);
                if (hu != null && !m_handlersUnknown.Contains(hu)) m_handlersUnknown.Add(hu);
            }
        }

        #region connection

        public bool Connect(string host, int port)
        {
            return Reconnect(host, port, null);
        }

        public bool Connect(uint ip, int port)
        {
            return Reconnect(ip, port, null);
        }

        public bool Reconnect(uint ip, int port, CbOnConnect onConnect = null)
        {
            return Reconnect(Utils.IpString(ip), port, onConnect);
        }

        /// <summary>
        /// Closes the current connection (no error event), connects and returns once the outcome
        /// is known (at most base_def.CONNECTION_TIMEOUT seconds).
        /// </summary>
        public bool Reconnect(string host, int port, CbOnConnect onConnect = null)
        {
            // Closing first clears m_client. The old reader then sees a client that is no longer
            // current and exits without raising the lost-connection event. The heartbeat is
            // stopped as well and is not restarted here.
            Close();
            TcpClient client = new TcpClient();
            Pub.SocketResult result = Pub.SocketResult.Ok;
            try
            {
                System.Threading.Tasks.Task t = client.ConnectAsync(host, port);
                // On timeout the connect attempt is left pending; client.Close below ends it. A
                // faulted connect surfaces from Wait as an AggregateException.
                if (!t.Wait((int)base_def.CONNECTION_TIMEOUT * 1000)) result = Pub.SocketResult.Timeout;
            }
            catch (AggregateException e)
            {
                // Unwraps the exception so that the SocketException inside it can be mapped to a
                // result.
                result = ResultOf(e.InnerException);
            }
            catch (Exception e)
            {
                result = ResultOf(e);
            }

            bool success = result == Pub.SocketResult.Ok;
            string ipPort = host + ":" + port;
            if (success)
            {
                client.NoDelay = true;
                IPEndPoint remote = (IPEndPoint)client.Client.RemoteEndPoint;
                // ipPort reports the actual remote endpoint rather than the host string, with an
                // IPv4-mapped IPv6 address shown as plain IPv4.
                ipPort = (remote.Address.IsIPv4MappedToIPv6 ? remote.Address.MapToIPv4() : remote.Address) + ":" + remote.Port;
                // The stream is published before the reader starts, so sends can go out as soon as
                // this block ends.
                lock (m_lock)
                {
                    m_client = client;
                    m_stream = client.GetStream();
                }
                // The reader keeps its own client reference and compares it with m_client when it
                // stops, to tell a loss from a replacement.
                Thread reader = new Thread(() => ReadLoop(client));
                reader.IsBackground = true;
                reader.Name = "SyComPacker reader";
                reader.Start();
            }
            else
            {
                client.Close();
            }
            Debug.Log("Connect {0}:{1} -> {2}", host, port, result);

            // This runs after the reader has started, so incoming messages may already be
            // dispatched before onConnect is called.
            if (onConnect != null) onConnect(success, result, host, ipPort);
            if (success) MsgConnEvent.Set();
            return success;
        }

        private static Pub.SocketResult ResultOf(Exception e)
        {
            SocketException se = e as SocketException;
            // Any exception that is not a socket error maps to Error.
            if (se == null) return Pub.SocketResult.Error;
            switch (se.SocketErrorCode)
            {
                case SocketError.ConnectionRefused: return Pub.SocketResult.Refused;
                case SocketError.TimedOut: return Pub.SocketResult.Timeout;
                // All three resolver failures are grouped under HostNotFound.
                case SocketError.HostNotFound:
                case SocketError.TryAgain:
                case SocketError.NoData: return Pub.SocketResult.HostNotFound;
                default: return Pub.SocketResult.Error;
            }
        }

        /// <summary>
        /// An intentional close: no (1,255) event.
        /// </summary>
        public void Disconnect(CbOnDisconnect onDisconnect)
        {
            Close();
            if (onDisconnect != null) onDisconnect();
        }

        private void Close()
        {
            TcpClient client;
            // The fields are swapped under the lock and the socket is closed outside it. The
            // reader of that socket then fails, finds itself no longer current, and stays silent.
            lock (m_lock)
            {
                client = m_client;
                m_client = null;
                m_stream = null;
            }
            StopHeartBeat();
            if (client != null) client.Close();
        }

        private void ReadLoop(TcpClient client)
        {
            try
            {
                Stream s = client.GetStream();
                Pub.CMsgIds cids;
                byte[] packet;
                while (ReadPacket(s, out cids, out packet))
                {
                    Dispatch(cids, packet);
                }
            }
            catch (Exception e)
            {
                // IOException and ObjectDisposedException are the expected outcomes of a closed
                // socket and are not logged. Others are logged, such as the InvalidDataException
                // from a bad length field. Both paths fall through to the check below.
                if (!(e is IOException || e is ObjectDisposedException)) Debug.LogError("SyComPacker reader: {0}", e);
            }

            // Still the current connection: the server closed it or it broke.
            bool lost;
            lock (m_lock)
            {
                lost = m_client == client;
                if (lost)
                {
                    m_client = null;
                    m_stream = null;
                }
            }
            if (lost)
            {
                client.Close();
                StopHeartBeat();
                Debug.Log("Connection lost");
                // A count of 0 marks a loss seen by the reader; a heartbeat timeout reports its
                // miss count instead.
                FireHeartMissed(true, 0);
            }
        }

        #endregion

        #region sending

        public bool SendMsg(object msg)
        {
            Pub.TMsgIds ids;
            // Ids are found by the type's full name; a null message or an unmapped type is logged
            // and nothing is sent.
            if (msg == null || !Dicts.Singleton.GetMsgIds(msg.GetType().FullName, out ids))
            {
                Debug.LogWarning("SendMsg: {0} is not in Dicts", msg);
                return false;
            }
            return SendMsgUnknownStruct(msg, ids.idMain, ids.idSub);
        }

        /// <summary>
        /// obj: a whole packet (header included), sent as it is.
        /// </summary>
        public bool SendMsgUnknown(object obj)
        {
            // Anything that is not a byte[] returns false; the packet's own header and seed are
            // kept unchanged.
            byte[] packet = obj as byte[];
            return packet != null && Write(packet);
        }

        /// <summary>
        /// Sends obj under the given ids: a byte[] as the body verbatim, else the marshalled struct.
        /// </summary>
        public bool SendMsgUnknownStruct(object obj, byte idMain, byte idSub)
        {
            byte[] body;
            try
            {
                // A byte[] becomes the body as it is. Any other object is marshalled, and a
                // marshalling failure is logged and returns false.
                body = obj as byte[] ?? Utils.StructToBytes(obj);
            }
            catch (Exception e)
            {
                Debug.LogError("SendMsgUnknownStruct ({0},{1}) {2}: {3}", idMain, idSub, obj, e.Message);
                return false;
            }
            ushort seed;
            lock (m_lock) seed = ++m_seed;
            Debug.Log("send ({0},{1}) {2}", idMain, idSub, obj);
            return Write(Pack(idMain, idSub, body, seed));
        }

        /// <summary>
        /// Raw write of the first length bytes.
        /// </summary>
        public bool SendData(byte[] data, int length, CbOnSendOk onSendOk)
        {
            // A length larger than data throws from Buffer.BlockCopy. onSendOk is called only
            // after a successful write.
            byte[] raw = new byte[length];
            Buffer.BlockCopy(data, 0, raw, 0, length);
            bool ok = Write(raw);
            if (ok && onSendOk != null) onSendOk();
            return ok;
        }

        private bool Write(byte[] bytes)
        {
            lock (m_lock)
            {
                // A failed or not-yet-connected write only returns false. It does not close the
                // connection; the reader is what detects a broken socket.
                if (m_stream == null) return false;
                try
                {
                    // Holding m_lock for the whole write keeps packets from different threads from
                    // interleaving on the stream.
                    m_stream.Write(bytes, 0, bytes.Length);
                    return true;
                }
                catch (Exception e)
                {
                    Debug.LogError("SyComPacker write: {0}", e.Message);
                    return false;
                }
            }
        }

        #endregion

        #region receiving

        private void Dispatch(Pub.CMsgIds cids, byte[] packet)
        {
            // Heartbeat echoes stop here: they reset the miss count and never reach the handlers
            // or MsgAckQueue.
            if (cids.ids == new Pub.TMsgIds(Pub.MAIN_LOCAL, Pub.SUB_HEART_BEAT))
            {
                lock (m_heartLock)
                {
                    m_heartWaiting = false;
                    m_heartMissed = 0;
                }
                return;
            }

            // Decoding runs outside the dispatch lock; only the handler calls are serialized.
            object obj = Decode(cids, packet);
            byte idMain = cids.ids.idMain, idSub = cids.ids.idSub;
            lock (m_dispatchLock)
            {
                if (obj != null)
                {
                    // The snapshot lets a handler register another handler during dispatch; the
                    // lock is reentrant on the same thread. A handler added this way is first
                    // called on the next message.
                    foreach (MsgHandler h in m_handlers.ToArray())
                    {
                        // Each handler is isolated: an exception is logged and the remaining
                        // handlers still run.
                        try { h(idMain, idSub, obj); }
                        catch (Exception e) { Debug.LogError("handler of {0}: {1}", cids.ids, e); }
                    }
                }
                else
                {
                    // Unknown handlers receive the whole packet, the body length, and the body
                    // offset; a 20-byte packet gives length 12 at offset 8.
                    int length = packet.Length - HEADER_LEN;
                    foreach (MsgHandlerUnknown h in m_handlersUnknown.ToArray())
                    {
                        try { h(packet, length, HEADER_LEN, cids); }
                        catch (Exception e) { Debug.LogError("handler of {0}: {1}", cids.ids, e); }
                    }
                    // The ack queue then receives the body bytes rather than null.
                    obj = Body(packet);
                }
                // After the handlers, so that a task ending on this reply sees what they stored.
                // IsDoingTask, not isRunning: a worker's thread is still set for a moment after its task is done.
                if (MsgCmdManager.Singleton.IsDoingTask) MsgAckQueue.Singleton.Add(new MsgAck(cids.ids, obj));
            }
        }

        private void FireHeartMissed(bool isError, int missed)
        {
            SCMDisconnectOrHeartMissed e = new SCMDisconnectOrHeartMissed();
            e.IsError = isError;
            e.CountOfHeartBeatMissed = missed;
            // Takes the dispatch lock so that this event never overlaps a message dispatch. Only
            // typed handlers receive it.
            lock (m_dispatchLock)
            {
                foreach (MsgHandler h in m_handlers.ToArray())
                {
                    try { h(Pub.MAIN_UI_MSG, Pub.SUB_UI_HEART_MISSED, e); }
                    catch (Exception ex) { Debug.LogError("handler of (1,255): {0}", ex); }
                }
            }
        }

        #endregion

        #region heartbeat

        /// <summary>
        /// (Re)starts the heartbeat: every intervalMs a heartbeat packet, which the server echoes.
        /// Each interval without the echo sends (1,255) with the count of misses; at
        /// MAX_HEART_BEAT_MISSED the connection is closed and (1,255) carries IsError.
        /// </summary>
        public void StartHeartBeat(int intervalMs)
        {
            lock (m_heartLock)
            {
                m_heartWaiting = false;
                m_heartMissed = 0;
                // The timer is created once and afterwards only rescheduled; its first tick comes
                // after intervalMs, not at once.
                if (m_heartTimer == null) m_heartTimer = new Timer(OnHeartBeat, null, intervalMs, intervalMs);
                else m_heartTimer.Change(intervalMs, intervalMs);
            }
        }

        public void StopHeartBeat()
        {
            lock (m_heartLock)
            {
                // A callback already in progress may still run after Dispose, which is why
                // OnHeartBeat checks for a null timer.
                if (m_heartTimer != null) m_heartTimer.Dispose();
                m_heartTimer = null;
            }
        }

        private void OnHeartBeat(object state)
        {
            int missed;
            lock (m_heartLock)
            {
                if (m_heartTimer == null) return;
                // The count rises only when the previous heartbeat is still unanswered, so an echo
                // received between ticks keeps it at 0.
                if (m_heartWaiting) m_heartMissed++;
                m_heartWaiting = true;
                missed = m_heartMissed;
            }
            if (missed >= MAX_HEART_BEAT_MISSED)
            {
                Debug.Log("Heartbeat missed {0} times: connection closed", missed);
                // Close also stops the timer, so no further ticks follow; the event carries the
                // final count, for example 3.
                Close();
                FireHeartMissed(true, missed);
                return;
            }
            // The miss is reported before the next heartbeat goes out.
            if (missed > 0) FireHeartMissed(false, missed);
            // An 8-byte packet with seed 0. If the stream is gone, Write returns false and the
            // tick does nothing more.
            Write(Pack(Pub.MAIN_LOCAL, Pub.SUB_HEART_BEAT, new byte[0]));
        }

        #endregion

        #region packets (shared with the servers' stand-in and the tests)

        public static byte[] Pack(byte idMain, byte idSub, byte[] body, ushort seed = 0, ushort ackSeed = 0)
        {
            int total = HEADER_LEN + body.Length;
            // The total has to fit the 16-bit length field.
            if (total > ushort.MaxValue) throw new ArgumentException("packet too long: " + total);
            byte[] packet = new byte[total];
            // Little-endian: a total of 300 (0x012C) is stored as packet[0] = 0x2C and packet[1] =
            // 0x01.
            packet[0] = (byte)total;
            packet[1] = (byte)(total >> 8);
            packet[2] = idMain;
            packet[3] = idSub;
            packet[4] = (byte)seed;
            packet[5] = (byte)(seed >> 8);
            packet[6] = (byte)ackSeed;
            packet[7] = (byte)(ackSeed >> 8);
            Buffer.BlockCopy(body, 0, packet, HEADER_LEN, body.Length);
            return packet;
        }

        /// <summary>
        /// Reads one whole packet (header included); false at the end of the stream.
        /// </summary>
        public static bool ReadPacket(Stream s, out Pub.CMsgIds cids, out byte[] packet)
        {
            cids = null;
            packet = null;
            byte[] head = new byte[HEADER_LEN];
            if (!ReadExactly(s, head, 0, HEADER_LEN)) return false;
            // A total below 8 cannot hold its own header. The throw ends ReadLoop, which then
            // reports the connection as lost.
            int total = head[0] | head[1] << 8;
            if (total < HEADER_LEN) throw new InvalidDataException("bad packet length " + total);
            packet = new byte[total];
            Buffer.BlockCopy(head, 0, packet, 0, HEADER_LEN);
            // If the stream ends partway through a body, the method returns false and the reader
            // stops.
            if (!ReadExactly(s, packet, HEADER_LEN, total - HEADER_LEN)) return false;
            cids = new Pub.CMsgIds(new Pub.TMsgIds(head[2], head[3]), (ushort)(head[4] | head[5] << 8), (ushort)(head[6] | head[7] << 8));
            return true;
        }

        private static bool ReadExactly(Stream s, byte[] buf, int offset, int count)
        {
            while (count > 0)
            {
                int n = s.Read(buf, offset, count);
                // Read returns 0 at the end of the stream.
                if (n <= 0) return false;
                offset += n;
                count -= n;
            }
            return true;
        }

        /// <summary>
        /// The struct of a packet whose ids are in Dicts; null for other packets. A body shorter
        /// than the struct leaves the rest zero.
        /// </summary>
        public static object Decode(Pub.CMsgIds cids, byte[] packet)
        {
            Pub.TMsgTypeDelegate mtd;
            // Unknown ids and reference types return null, so the caller treats the packet as
            // unknown.
            if (!Dicts.Singleton.GetTypeFromIds(cids.ids, out mtd) || mtd.type == null || !mtd.type.IsValueType) return null;
            try
            {
                // A body shorter than the struct is padded with zeros; an 8-byte struct with a
                // 6-byte body gets its last 2 bytes as 0.
                byte[] body = new byte[Math.Max(Marshal.SizeOf(mtd.type), packet.Length - HEADER_LEN)];
                Buffer.BlockCopy(packet, HEADER_LEN, body, 0, packet.Length - HEADER_LEN);
                return Utils.BytesToStruct(body, mtd.type);
            }
            catch (Exception e)
            {
                Debug.LogError("Decode {0} as {1}: {2}", cids.ids, mtd.name, e.Message);
                return null;
            }
        }

        public static byte[] Body(byte[] packet)
        {
            // The packet must be at least HEADER_LEN bytes long; ReadPacket rejects anything
            // shorter.
            byte[] body = new byte[packet.Length - HEADER_LEN];
            Buffer.BlockCopy(packet, HEADER_LEN, body, 0, body.Length);
            return body;
        }

        #endregion
    }
}
