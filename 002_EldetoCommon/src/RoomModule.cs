namespace Eldeto.Common
{
    /// <summary>
    /// 房间模块: finding a seat, entering and leaving a table of the game server.
    /// </summary>
    public class RoomModule : BaseModule
    {
        public static readonly RoomModule Singleton = new RoomModule();

        // set by FindSeat: the seat the reply names is entered at once
        private volatile bool m_comeInOnSeat;

        // the constructor without SetCallBacks: task results stay with HallModule
        private RoomModule() : base(null)
        {
        }

        public void FindSeat()
        {
            m_comeInOnSeat = true;
            FindSeatEx(WP_WPServerFindSeatEx.OP.EM_FIND_SEAT);
        }

        public void SendRoomLeft(byte type)
        {
            SendMsg(new WPServer_RoomLeft((WPServer_RoomLeft._TYPE)type), 100);
        }

        public void SendComeinRoom(byte roomId, byte roomStation)
        {
            WP_WPServer_ComeInRoom send = new WP_WPServer_ComeInRoom();
            send.roomID = roomId;
            send.roomStation = roomStation;
            SendMsg(send, 100);
        }

        // network thread; everything goes on to the UI handlers
        protected override bool HandleMessages(ref byte idMain, ref byte idSub, ref object obj)
        {
            if (m_comeInOnSeat && obj is WP_WPServerFindSeatRes)
            {
                m_comeInOnSeat = false;
                WP_WPServerFindSeatRes res = (WP_WPServerFindSeatRes)obj;
                // 0 means no seat: the UI leaves the room
                if (res.byRoomID != 0 && res.byRoomStation != 0)
                {
                    Debug.Log("RoomModule: come in room {0}, station {1}", res.byRoomID, res.byRoomStation);
                    SendComeinRoom(res.byRoomID, res.byRoomStation);
                }
            }
            return false;
        }
    }
}
