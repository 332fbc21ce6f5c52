using Eldeto.Common;
using Eldeto.Game.MaJiang.Base;

/// <summary>
/// 麻将游戏模块: the table's state between EnterGame and ExitGame, and the game messages, which
/// travel as [uint MsgId][Pack bytes] under the game's main/sub ids.
/// </summary>
public class MaJiangGameModule : BaseModule
{
    private static readonly MaJiangGameModule s_Instance = new MaJiangGameModule();

    private bool m_IsGaming;
    private bool m_IsOffline;
    private bool m_HasReceiveMsgs;
    private uint m_ServerId;
    private int m_PrepareWaitSeconds = GamingData.WaitingSeconds;

    public MjGameStateType GameState;

    // the constructor without SetCallBacks: task results stay with HallModule
    private MaJiangGameModule() : base(null)
    {
    }

    public static MaJiangGameModule Instance
    {
        get { return s_Instance; }
    }

    /// <summary>
    /// From EnterGame until ExitGame.
    /// </summary>
    public bool IsGaming
    {
        get { return m_IsGaming; }
    }

    public bool IsOffline
    {
        get { return m_IsOffline; }
        set { m_IsOffline = value; }
    }

    /// <summary>
    /// Whether a game message came since EnterGame.
    /// </summary>
    public bool HasReceiveMsgs
    {
        get { return m_HasReceiveMsgs; }
    }

    public uint ServerId
    {
        get { return m_ServerId; }
    }

    /// <summary>
    /// Seconds a player has to get ready, as the server last said.
    /// </summary>
    public int PrepareWaitSeconds
    {
        get { return m_PrepareWaitSeconds; }
    }

    public void EnterGame(ushort serverId)
    {
        m_ServerId = serverId;
        m_IsGaming = true;
        m_IsOffline = false;
        m_HasReceiveMsgs = false;
        GameState = MjGameStateType.Inited;
    }

    /// <summary>
    /// Leaves the table; only the first call after EnterGame sends the room-left.
    /// </summary>
    public void ExitGame()
    {
        if (!m_IsGaming)
        {
            return;
        }
        m_IsGaming = false;
        m_IsOffline = false;
        GameState = MjGameStateType.Inited;
        // a game left on purpose is not to be re-entered from the hall
        GameMain.GAME_SERVER_ID = 0;
        GameMain.IsOfflineReIn = false;
        RoomModule.Singleton.SendRoomLeft((byte)WPServer_RoomLeft._TYPE.Normal);
    }

    /// <summary>
    /// The desk has changed: the new table starts from the beginning.
    /// </summary>
    public void ChangeDeskInit()
    {
        GameState = MjGameStateType.Inited;
        SendGetGameInfo();
    }

    public void SetGameState(MjGameStateType state)
    {
        GameState = state;
    }

    /// <summary>
    /// The table is ready for the game's messages (scene loaded, desk changed): a body-less request
    /// the server answers with the table's users and state.
    /// </summary>
    public void SendGetGameInfo()
    {
        byte[] body = System.BitConverter.GetBytes((uint)MessageCommand.GAME_GET_GAME_INFO);
        SendMsgUnknownStruct(body, (byte)MsgMainCode.MSG_MAIN_CODE_GAME, (byte)MsgSubCode.MSG_SUB_CODE_GAME);
    }

    public bool SendMsg(MsgBase msg)
    {
        return SendMsgUnknownStruct(MsgBase.ToWireBody(msg), (byte)MsgMainCode.MSG_MAIN_CODE_GAME, (byte)MsgSubCode.MSG_SUB_CODE_GAME);
    }

    public void SendUserChatContent(string content)
    {
        SendUserChat(content);
    }

    /// <summary>
    /// The typed message of a game item (its msg is the body as it came), null for an unknown id.
    /// </summary>
    public MsgBase HandleMaJiangMsg(MsgItem item)
    {
        byte[] body = (byte[])item.msg;
        m_HasReceiveMsgs = true;
        return MsgBase.FromWireBody(body, 0, body.Length);
    }

    public void HandlePrepareTimeMsg(WPServer_Hal_PropertyEX msg)
    {
        m_PrepareWaitSeconds = msg.iValue;
    }
}
