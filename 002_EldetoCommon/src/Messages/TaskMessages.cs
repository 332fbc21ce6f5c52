/*
 * Declares the packed wire structs for tasks: three requests that name a game and a user, the
 * task, prize and state records, the three list replies that carry those records, a state notice,
 * and the request and reply for claiming a prize. Because of Pack = 1 and sequential layout, the
 * field order and field sizes alone set the bytes on the wire. Each list reply wraps its fixed
 * buffer in an Items property: the getter reads byNum records through StructItemHelper, and the
 * setter writes them through MsgBuf.PutItems.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Eldeto.Common
{
    // Tasks: definitions, prize texts, the user's task states, claiming a task prize.
    // Lists are byNum fixed-size records in listInfo, read and written through Items.

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Task_Antetype_Req
    {
        /// <summary>
        /// With Pack = 1 there is no padding, so this request is 6 bytes on the wire: 2 for
        /// wGameID, then 4 for dwUserID.
        /// </summary>
        public ushort wGameID;
        public uint dwUserID;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Task_PriseInfo_Req
    {
        public ushort wGameID;
        public uint dwUserID;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Task_Userinfo_Req
    {
        public ushort wGameID;
        public uint dwUserID;
    }

    /// <summary>
    /// A task: its goal and the ids of up to MAX_PRISE_NUM prizes (0 = none).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct TaskSimpleInfo
    {
        public int iTaskID;
        public int iTaskAreaType;
        public int iTaskIcon;
        public int iGoalNum;
        public fixed byte szTaskTitle[base_def.TASK_TITLE_LEN];
        public fixed byte szTaskInfo[base_def.TASK_INFO_LEN];
        /// <summary>
        /// The prize ids sit inline in the record, so each slot adds 4 bytes to the size of every
        /// TaskSimpleInfo in a list buffer.
        /// </summary>
        public fixed int iPriseIDs[base_def.MAX_PRISE_NUM];

        public string TaskTitle
        {
            get { fixed (byte* p = szTaskTitle) { return MsgBuf.GetString(p, base_def.TASK_TITLE_LEN); } }
            set { fixed (byte* p = szTaskTitle) { MsgBuf.SetString(p, base_def.TASK_TITLE_LEN, value); } }
        }

        public string TaskInfo
        {
            get { fixed (byte* p = szTaskInfo) { return MsgBuf.GetString(p, base_def.TASK_INFO_LEN); } }
            set { fixed (byte* p = szTaskInfo) { MsgBuf.SetString(p, base_def.TASK_INFO_LEN, value); } }
        }

        public int[] PriseIDs
        {
            // Returns all MAX_PRISE_NUM slots, the empty ones included, so callers must skip the
            // zeros themselves.
            get { fixed (int* p = iPriseIDs) { return Utils.CopyInts(p, base_def.MAX_PRISE_NUM); } }
            set
            {
                // Writes every slot. A null or shorter array fills the rest with 0, and a longer
                // array is cut off; for example, {7, 9} sets the first two slots and zeroes all
                // the others.
                for (int i = 0; i < base_def.MAX_PRISE_NUM; i++)
                {
                    iPriseIDs[i] = (value != null && i < value.Length) ? value[i] : 0;
                }
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct TaskPriseInfo
    {
        public int iPriseID;
        public fixed byte szPriseDesc[base_def.TASK_PRISE_DESC];

        public string PriseDesc
        {
            get { fixed (byte* p = szPriseDesc) { return MsgBuf.GetString(p, base_def.TASK_PRISE_DESC); } }
            set { fixed (byte* p = szPriseDesc) { MsgBuf.SetString(p, base_def.TASK_PRISE_DESC, value); } }
        }
    }

    /// <summary>
    /// The user's progress in a task; iTaskState is a TaskData.USERTASK_* value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct TaskState
    {
        public int iTaskID;
        public int iAchiefNum;
        public int iTaskState;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Task_Antetype_Resp
    {
        public byte byNum;
        public fixed byte listInfo[base_def.CONST_LISTBUF_LEN];

        public List<TaskSimpleInfo> Items
        {
            // byNum is the record count and the buffer length is passed as the bound. Because
            // byNum is a byte, a reply can never name more than 255 records.
            get { fixed (byte* p = listInfo) { return StructItemHelper<TaskSimpleInfo>.GetItems(p, byNum, base_def.CONST_LISTBUF_LEN); } }
            // byNum takes the value that PutItems returns, not value.Count.
            set { fixed (byte* p = listInfo) { byNum = (byte)MsgBuf.PutItems(p, base_def.CONST_LISTBUF_LEN, value); } }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Task_PriseInfo_Resp
    {
        public byte byNum;
        public fixed byte listInfo[base_def.CONST_LISTBUF_LEN];

        public List<TaskPriseInfo> Items
        {
            get { fixed (byte* p = listInfo) { return StructItemHelper<TaskPriseInfo>.GetItems(p, byNum, base_def.CONST_LISTBUF_LEN); } }
            set { fixed (byte* p = listInfo) { byNum = (byte)MsgBuf.PutItems(p, base_def.CONST_LISTBUF_LEN, value); } }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Task_Userinfo_Resp
    {
        public byte byNum;
        public fixed byte listInfo[base_def.CONST_LISTBUF_LEN];

        public List<TaskState> Items
        {
            get { fixed (byte* p = listInfo) { return StructItemHelper<TaskState>.GetItems(p, byNum, base_def.CONST_LISTBUF_LEN); } }
            set { fixed (byte* p = listInfo) { byNum = (byte)MsgBuf.PutItems(p, base_def.CONST_LISTBUF_LEN, value); } }
        }
    }

    /// <summary>
    /// A task changed state.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Task_NoticeState
    {
        public int iTaskID;
        public int iState;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Task_FetchPrise_Req
    {
        /// <summary>
        /// Unlike the three list requests, this carries no game id: the task is named by iTaskID
        /// alone, 8 bytes in all.
        /// </summary>
        public uint dwUserID;
        public int iTaskID;
    }

    /// <summary>
    /// iResult is a TaskData.PRISE_RESULT_* value (0: given).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Task_FetchPrise_Resp
    {
        public int iResult;
        public int iTaskID;
    }
}
