using System.Threading;

namespace Eldeto.Common
{
    /// <summary>
    /// Task step: connect to host:port (MsgCmdItem.CmdType.CMD_CONNECT). A class, so that
    /// BaseModule.onCmdReady can point it at the proxy in place.
    /// </summary>
    public class CmdConnect
    {
        public string host;
        public int port;

        public CmdConnect(string host, int port)
        {
            this.host = host;
            this.port = port;
        }

        public CmdConnect(uint ip, int port) : this(Utils.IpString(ip), port)
        {
        }
    }

    /// <summary>
    /// Task step that sends nothing and only waits for a message with the given ids.
    /// </summary>
    public class CmdNull
    {
        private Pub.TMsgIds m_waitFor;

        public CmdNull(Pub.TMsgIds waitFor)
        {
            m_waitFor = waitFor;
        }

        public void GetTypeBySelf(out Pub.TMsgTypeDelegate mtd)
        {
            mtd = new Pub.TMsgTypeDelegate();
            mtd.name = GetType().FullName;
            mtd.type = GetType();
            mtd.ids = new Pub.TMsgIds(Pub.MAIN_LOCAL, Pub.SUB_CMD_NULL);
            mtd.m_ackMsgIdsAry = new Pub.TMsgIds[] { m_waitFor };
        }
    }

    /// <summary>
    /// Put in a step's msgRecvAry when it failed: a reply or a connect did not come in time.
    /// </summary>
    public class ErrTimeout
    {
        public int MilliSeconds;
        public string Info;

        public ErrTimeout(int milliSeconds, string info)
        {
            MilliSeconds = milliSeconds;
            Info = info;
        }

        public override string ToString()
        {
            return string.Format("ErrTimeout({0}, {1})", MilliSeconds, Info);
        }
    }

    /// <summary>
    /// Put in a step's msgRecvAry when the task was stopped.
    /// </summary>
    public class AbortOperation
    {
    }

    /// <summary>
    /// Signalled when a connect has succeeded.
    /// </summary>
    public static class MsgConnEvent
    {
        private static readonly ManualResetEvent s_event = new ManualResetEvent(false);

        public static bool Set() { return s_event.Set(); }
        public static bool Reset() { return s_event.Reset(); }
        public static bool WaitOne(int ms) { return s_event.WaitOne(ms); }
    }

    /// <summary>
    /// Signalled on every reply queued in MsgAckQueue. Auto-reset: each wait consumes one signal,
    /// so MsgCmdManager counts its 50 ms steps only while nothing arrives.
    /// </summary>
    public static class MsgRecvEvent
    {
        private static readonly AutoResetEvent s_event = new AutoResetEvent(false);

        public static bool Set() { return s_event.Set(); }
        public static bool Reset() { return s_event.Reset(); }
        public static bool WaitOne(int ms) { return s_event.WaitOne(ms); }
    }
}
