/*
 * Describes one step of a command task. It is either a message to send and wait for replies to, or
 * a local action (sleep or connect) chosen by cmdType. Replies collected for the step go into
 * msgRecvAry, and ToString prints a multi-line summary of the step and its replies.
 */
using System;
using System.Collections;

namespace Eldeto.Common
{
    public class MsgCmdItem
    {
        public enum CmdType
        {
            MSG,
            CMD_SLEEP,  // timeout --> sleep time in mseconds
            CMD_CONNECT, // msg must be a CmdConnect
            CMD_DEBUG
        }


        public CmdType cmdType;
        /// <summary>
        /// For MSG, how long to wait for replies in milliseconds. For CMD_SLEEP, the sleep time.
        /// The constructor defaults it to 10000.
        /// </summary>
        public int timeout;
        public object msg;
        public AckMsgHandler handler;

        public ArrayList msgRecvAry;    // 应答消息
        public bool needPrepare;       // 是否需要调用OnCmdReady

        public MsgCmdItem(object msg, AckMsgHandler handler = null, int timeout = 10000, CmdType cmdType = CmdType.MSG, bool needPrepare = false)
        {
            this.msg = msg;
            this.cmdType = cmdType;
            this.timeout = timeout;
            this.handler = handler;
            msgRecvAry = new ArrayList();
            this.needPrepare = needPrepare;
        }

        public override string ToString()
        {
            string x = string.Format("{4}  tp: {0}{4}  tm: {1}{4} msg: {2}{4} ack: {3}{4}", cmdType, timeout, msg!=null? msg.GetType().FullName : null,
                msgRecvAry!=null ? msgRecvAry.Count : 0, Environment.NewLine);
            // Adds the type name of each collected reply, one per line, below the summary.
            for (int i = 0; i < msgRecvAry.Count; i++ )
            {
                x += string.Format("      {0}{1}", msgRecvAry[i].GetType().FullName, Environment.NewLine);
            }
            return x;
        }
    }

}
