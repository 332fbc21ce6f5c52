using System.Collections;

namespace Eldeto.Common
{
    /// <summary>
    /// (1,2) result of the login task.
    /// </summary>
    public class SCMLoginResult
    {
        public bool Success;
        public string FailInfo;
        public int Timeout;
        public WPServer_Login_Ret LoginRet;
        public WPServer_Login_UserData UserData;

        public SCMLoginResult(bool success)
        {
            Success = success;
        }

        /// <summary>
        /// The server's refusal text, else the local failure text, else a generic one.
        /// </summary>
        public string ErrorInfo
        {
            get
            {
                string info = LoginRet.FailInfo;
                if (!string.IsNullOrEmpty(info)) return info;
                if (!string.IsNullOrEmpty(FailInfo)) return FailInfo;
                return Timeout != 0 ? "网络超时!" : "网络异常!";
            }
        }
    }

    /// <summary>
    /// (1,4) result of the fast register task.
    /// </summary>
    public class SCMFastRegResult
    {
        public bool Success;
        public VarFastReg ResData;
    }

    /// <summary>
    /// (1,3) result of the register task.
    /// </summary>
    public class SCMRegResult
    {
        public bool Success;
        public VarReg ResData;
    }

    /// <summary>
    /// (1,252) result of a task such as the change of table.
    /// </summary>
    public class SCMTaskResult
    {
        public bool Success;
        public byte ErrNo;
        public string ErrMsg;

        public SCMTaskResult(bool success, byte errno, string errmsg)
        {
            Success = success;
            ErrNo = errno;
            ErrMsg = errmsg;
        }
    }

    /// <summary>
    /// (1,255) from SyComPacker: a heartbeat reply missed (IsError false, the count so far), or
    /// the connection lost (IsError true).
    /// </summary>
    public class SCMDisconnectOrHeartMissed
    {
        public bool IsError;
        public int CountOfHeartBeatMissed;
    }

    /// <summary>
    /// The game servers of the login's server list, by wActID.
    /// </summary>
    public class SCMServerList
    {
        public static readonly SCMServerList Singleton = new SCMServerList();

        private readonly Hashtable m_nodes = new Hashtable();

        public void Clear()
        {
            lock (m_nodes) m_nodes.Clear();
        }

        public void AddNode(ServerNode node)
        {
            lock (m_nodes) m_nodes[node.wActID] = node;
        }

        /// <summary>
        /// A node with dwIP 0 when the id is unknown.
        /// </summary>
        public ServerNode GetNode(ushort wActID)
        {
            lock (m_nodes)
            {
                object o = m_nodes[wActID];
                return o == null ? new ServerNode() : (ServerNode)o;
            }
        }

        public ArrayList GetServers()
        {
            lock (m_nodes) return new ArrayList(m_nodes.Values);
        }
    }
}
