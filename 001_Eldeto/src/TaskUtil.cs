/*
 * Static entry points for the task feature. sendGetAllTaskDataMsg asks the server for task
 * definitions, prizes and user states, and HandleTaskMsgs routes the replies to TaskDataManager
 * for merging. ShowTask re-requests states with clickButton set, so the next merge opens the task
 * scene. While the static hide flag is true, ShowTask, sendGetAllTaskDataMsg and HandleTaskMsgs
 * return at once, and ShowNewTaskHint switches the task object off.
 */
using UnityEngine;
using Eldeto.Common;
//任务工具类

public class TaskUtil : MonoBehaviour
{
    public static GameObject rewardButtonPanel;
    public static string TaskSceneName = "Task";
    public static string HallSeneName = "hall";

    /// <summary>
    /// Set by sendGetAllTaskDataMsg and reused by sendGetTaskStatusMsg, so states are requested for
    /// the same game and user.
    /// </summary>
    public static int gameID;
    public static int userID;
    public static bool hide = true;
    public static GameObject taskHint;
    /// <summary>
    /// Set when ShowTask requests states; TaskDataManager.mergeData opens the task scene and clears
    /// it.
    /// </summary>
    public static bool clickButton = false;
    public static void ShowTask()
    {
        if (hide)
        {
            return;
        }
        // The task view can open only after a first full merge; until then a dialog is shown
        // instead.
        if (!TaskDataManager.getInstance().isDataPrepared())
        {
            Dialog.Show("还没有得到任务数据", null, true);
            return;
        }
            sendGetTaskStatusMsg();
    }

    private static void sendGetTaskStatusMsg()
    {
        DebugManager.Log(" sendGetTaskStatusMsg  ");

        clickButton = true;

        WPServer_Task_Userinfo_Req stateReq = new WPServer_Task_Userinfo_Req();
        // gameID is cast to ushort and userID to uint, so only their low 16 and 32 bits are sent:
        // a gameID of 70000 goes out as 4464.
        stateReq.wGameID = (ushort)gameID;
        stateReq.dwUserID = (uint)userID;
        HallModule.Singleton.SendMsg(stateReq, 100);

    }

    /// <summary>
    /// 获取task数据
    /// </summary>
    /// <param name="gameIDP"></param>
    /// <param name="userIDP"></param>
    public static void sendGetAllTaskDataMsg(int gameIDP, int userIDP)
    {
        DebugManager.Log("TaskUtil_sendGetAllTaskDataMsg  gameIDP " + gameIDP + " userIDP " + userIDP);
        if (hide)
        {
            return;
        }

        // Once a merge has produced taskDataList, later calls send nothing.
        if (TaskDataManager.getInstance().taskDataList != null)
        {

            DebugManager.Log("TaskUtil_sendGetAllTaskDataMsg has data and return ");
            return;
        }
        gameID = gameIDP;
        userID = userIDP;
        // The three requests go out back to back; their replies may come in any order because
        // mergeData waits for all three.
        WPServer_Task_Antetype_Req taskInfoReq = new WPServer_Task_Antetype_Req();
        taskInfoReq.wGameID = (ushort)gameID;
        taskInfoReq.dwUserID = (uint)userID;

        HallModule.Singleton.SendMsg(taskInfoReq, 100);

        WPServer_Task_PriseInfo_Req priseInfoReq = new WPServer_Task_PriseInfo_Req();
        priseInfoReq.wGameID = (ushort)gameID;
        priseInfoReq.dwUserID = (uint)userID;

        HallModule.Singleton.SendMsg(priseInfoReq, 100);

        WPServer_Task_Userinfo_Req stateReq = new WPServer_Task_Userinfo_Req();
        stateReq.wGameID = (ushort)gameID;
        stateReq.dwUserID = (uint)userID;

        HallModule.Singleton.SendMsg(stateReq, 100);


    }

    public static void ShowNewTaskHint(GameObject taskHintP)
    {
        DebugManager.Log("TaskUtil_ShowNewTaskHint  taskHintP " + taskHintP);
        // The badge is stored even when hidden, so TaskDataManager can refresh it later through
        // taskHint.
        taskHint = taskHintP;
        if (hide)
        {
            // GameObject.Find needs an active object named task in the scene, and the whole task
            // entry is then switched off.
            GameObject.Find("task").SetActive(false);
            DebugManager.Log("TaskUtil_hide" );
            return;
        }

        TaskDataManager.ShowNewTaskHint(taskHint,TaskDataManager.getInstance().getCompleteTaskCount());
    }

    public static void HideRewardPanel()
    {
        // Needs addRewardTaskButton to have created rewardButtonPanel first.
        rewardButtonPanel.GetComponent<RewardTask>().HideRewardPanel();
    }

    public static void addRewardTaskButton(GameObject parentObject, Vector3 postion)
    {

        // Only one reward button exists at a time: the previous one is destroyed before a new copy
        // is made.
        GameObject.Destroy(rewardButtonPanel);

        GameObject rewardButtonPrefab = (GameObject)Resources.Load("SydazoCommon/Modules/Tasks/Prefabs/RewardButton");

        rewardButtonPanel = (GameObject)GameObject.Instantiate(rewardButtonPrefab);

        rewardButtonPanel.transform.parent = parentObject.transform;
        // Assigning transform.parent keeps the world scale, so the prefab's scale and the given
        // position are set as local values afterwards.
        rewardButtonPanel.transform.localScale = rewardButtonPrefab.transform.localScale;
        rewardButtonPanel.transform.localPosition = postion;
    }

    public static bool HandleTaskMsgs(MsgItem item)
    {

        if (hide)
        {
            return false;
        }

        DebugManager.Log("TaskUtil_HandleTaskMsgs in    item " + item);

        // Only hall messages are handled. Sub IDs 209, 211 and 213 carry the task, prize and state
        // lists, 214 a single state change, and 216 a prize claim reply.
        if (item.idMain != Pub.MAIN_CLT2HALL) return false;

        DebugManager.Log("TaskUtil_HandleTaskMsgs2 ");
        if (item.idSub == 209 ||
            item.idSub == 211 ||
            item.idSub == 213 ||
            item.idSub == 214 ||
            item.idSub == 216)
        {
            DebugManager.Log("TaskUtil_HandleTaskMsgsTask    item " + item);
        }
        //获得任务数据
        if (item.idSub == 209)
        {

            WPServer_Task_Antetype_Resp ret = (WPServer_Task_Antetype_Resp)item.msg;
            TaskDataManager.getInstance().setTaskInfo(ret.Items);
        }
        else if (item.idSub == 211)
        {

            WPServer_Task_PriseInfo_Resp ret = (WPServer_Task_PriseInfo_Resp)item.msg;
            TaskDataManager.getInstance().setTaskPrizeInfo(ret.Items);

        }
        else if (item.idSub == 213)
        {


            WPServer_Task_Userinfo_Resp ret = (WPServer_Task_Userinfo_Resp)item.msg;
            TaskDataManager.getInstance().setTaskStates(ret.Items);
        }
        else if (item.idSub == 214)
        {
            WPServer_Task_NoticeState ret = (WPServer_Task_NoticeState)item.msg;
            TaskDataManager.getInstance().setTaskNotice(ret);
        }
        else if (item.idSub == 216)
        {
            WPServer_Task_FetchPrise_Resp ret = (WPServer_Task_FetchPrise_Resp)item.msg;
            TaskDataManager.getInstance().setTaskPrizeResponse(ret);
        }

        return false;
    }


}
