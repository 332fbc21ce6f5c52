/*
 * Declares the callback signatures of the message layer: bool-returning message handlers, connect,
 * disconnect, send and error notifications, and hooks for a ready command step and a finished
 * task.
 */
using System.Collections;
using System.Collections.Generic;

namespace Eldeto.Common
{
    public delegate bool MsgHandler(byte idMain, byte idSub, object obj);
    /// <summary>
    /// Callers may leave out offset and cids, which then default to 0 and null.
    /// </summary>
    public delegate bool MsgHandlerUnknown(byte[] data, int length, int offset = 0, Pub.CMsgIds cids = null);
    public delegate bool AckMsgHandler(bool success, Pub.TMsgIds ids, ArrayList ary);
    public delegate bool UiMsgHandler(MsgItem item);

    public delegate void CbOnConnect(bool success, Pub.SocketResult errId, string dns = "", string ip_port = "");
    public delegate void CbOnDisconnect();
    public delegate void CbOnSendOk();
    public delegate void CbOnError();
    public delegate object CbOnCmdReady(Pub.TMsgIds ids, object obj);
    public delegate void CbOnTaskDone(bool success, Queue<MsgCmdItem> taskResult);
}
