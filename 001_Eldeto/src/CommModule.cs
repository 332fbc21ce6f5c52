using System.Collections.Generic;
using Eldeto.Common;
using UnityEngine;

/// <summary>
/// The UI's way to the servers, kept on the GameObject "Camera" of the scenes that talk to them.
/// Requests go on to HallModule / RoomModule. Replies arrive on the network threads: they wait in
/// m_queue and are handed to the UI handlers of the live scene on Unity's main thread, in Update.
/// </summary>
public class CommModule : MonoBehaviour
{
    /// <summary>
    /// Messages not yet handed to the UI, one a frame: a handler that loads a scene leaves the
    /// messages behind it to the next scene (GameMsgHandleCenter.Init counts them).
    /// </summary>
    public static Queue<MsgItem> m_queue = new Queue<MsgItem>();

    /// <summary>
    /// Live instances; the first one empties the queue for all of them.
    /// </summary>
    private static readonly List<CommModule> s_Modules = new List<CommModule>();

    private UiMsgHandler m_UiMsgHandler;

    public static CommModule Singleton
    {
        get
        {
            if (s_Modules.Count == 0)
            {
                GameObject.Find("Camera").GetComponent<CommModule>();
            }
            return s_Modules[0];
        }
    }

    void Awake()
    {
        s_Modules.Add(this);
        // Every scene starts the hall module's UI chain afresh with the queue, so handlers of the
        // objects of earlier scenes drop out; others add theirs after it (RootPanel ...).
        HallModule.Singleton.RegisterMsgHandler(EnqueueMsg, EnqueueMsgUnknown);
    }

    void OnDestroy()
    {
        s_Modules.Remove(this);
    }

    void Update()
    {
        if (s_Modules[0] != this || !HasUiMsgHandler())
        {
            return;
        }
        MsgItem item;
        lock (m_queue)
        {
            if (m_queue.Count == 0)
            {
                return;
            }
            item = m_queue.Dequeue();
        }
        // Every handler of every live instance sees every message.
        foreach (CommModule module in s_Modules.ToArray())
        {
            if (module.m_UiMsgHandler != null)
            {
                module.m_UiMsgHandler(item);
            }
        }
    }

    private static bool HasUiMsgHandler()
    {
        foreach (CommModule module in s_Modules)
        {
            if (module.m_UiMsgHandler != null)
            {
                return true;
            }
        }
        return false;
    }

    // network threads
    private static bool EnqueueMsg(byte idMain, byte idSub, object obj)
    {
        lock (m_queue)
        {
            m_queue.Enqueue(new MsgItem(idMain, idSub, obj));
        }
        return true;
    }

    // network threads: the body of a message that is no struct (a game message) is copied out
    private static bool EnqueueMsgUnknown(byte[] data, int length, int offset, Pub.CMsgIds cids)
    {
        if (cids == null)
        {
            return false;
        }
        byte[] body = new byte[length];
        System.Array.Copy(data, offset, body, 0, length);
        return EnqueueMsg(cids.ids.idMain, cids.ids.idSub, body);
    }

    /// <summary>
    /// Adds a handler of the scene; registering the same handler again does not double it.
    /// </summary>
    public void RegUiMsgHandler(UiMsgHandler handler)
    {
        m_UiMsgHandler -= handler;
        m_UiMsgHandler += handler;
    }

    public void Login(string name, string password, ushort gameId, string verifyCode)
    {
        // A new login starts a new session: what is left of the old one is dropped.
        lock (m_queue)
        {
            m_queue.Clear();
        }
        HallModule.Singleton.UserLogin(name, password, gameId, verifyCode);
    }

    public void FastRegister(string password, string tagId)
    {
        HallModule.Singleton.DoTaskFastRegisterTuiGuang(password, tagId);
    }

    public void ModifyInfo(uint uid, byte sex, string loginName, string nickname, string password, string oldPassword)
    {
        HallModule.Singleton.ModifyInfo(uid, sex, loginName, nickname, password, oldPassword);
    }

    public void LORSANIXGetCheckCode(string mobile, ushort gameId)
    {
        HallModule.Singleton.DoTaskLORSANIXCheckCode(mobile, gameId);
    }

    public void LORSANIXGetNewPassword(string mobile, string checkCode, ushort gameId)
    {
        HallModule.Singleton.DoTaskLORSANIXGetNewPassword(mobile, checkCode, gameId);
    }

    public void SendBindMobileReq(byte op, string mobile, string oldMobile, string verifyCode)
    {
        HallModule.Singleton.SendBindMobileReq(op, mobile, oldMobile, verifyCode);
    }

    public void EnterRoom(ushort serverId)
    {
        HallModule.Singleton.EnterRoom(serverId);
    }

    /// <summary>
    /// Asks for a seat; RoomModule enters the table the reply names.
    /// </summary>
    public void FindSeat()
    {
        RoomModule.Singleton.FindSeat();
    }

    public void SendRoomLeft()
    {
        RoomModule.Singleton.SendRoomLeft((byte)WPServer_RoomLeft._TYPE.Normal);
    }
}
