/*
 * Keeps the client's copy of the player's tasks. Three server replies arrive separately through
 * setTaskInfo, setTaskPrizeInfo and setTaskStates. Each setter stores its list and calls
 * mergeData, which builds the TaskData objects only once all three are present and rebuilds them
 * on any later call. Merged tasks are indexed by ID in taskMap and split into daily and lifetime
 * lists. Later state notices and prize replies update tasks through taskMap, and the
 * completed-task count drives the hall's hint badge.
 */
using UnityEngine;
using System.Collections.Generic;
using Eldeto.Common;

/// <summary>
/// One task as shown to the player: definition fields from the task list, prize descriptions
/// resolved from the prize list, and progress and state from the state list.
/// </summary>
public class TaskData
{
    public const int USERTASK_UNACCPECTED = 0;	//------ 未接受	
    public const int USERTASK_ACCPECTED = 1;	//------ 已接受
    public const int USERTASK_COMPECTED = 2;	//------ 已完成	
    public const int USERTASK_INPRISE = 3;		//------ 已领奖	
    public const int USERTASK_CLOSE = 4;		//------ 已放弃
    public enum UserTaskStatus { COMPLETE = USERTASK_COMPECTED, GOTTEN = USERTASK_INPRISE, GETTING = 5 } // GETTING: claim sent, client side only

    public const int TASK_AREATYPE_NORMAL = 0;					//常规类型任务
    public const int TASK_AREATYPE_ACHIEVEMENT = 1;	 //成就类型任务
    public const int TASK_AREATYPE_REWARD = 2;	//悬赏类型任务

    /// <summary>
    /// Result codes of a prize claim reply; setTaskPrizeResponse treats any value other than
    /// PRISE_RESULT_OK as an error and shows the code.
    /// </summary>
    public const int PRISE_RESULT_OK = 0;
    public const int PRISE_RESULT_TASK_STATE_ERR = 1;
    public const int PRISE_RESULT_TASK_TIME = 2;
    public const int PRISE_RESULT_TYPE = 1000;
    public const int PRISE_RESULT_USERID = 1001;
    public const int PRISE_RESULT_NUM = 1002;
    public const int PRISE_RESULT_DBERROR = 1003;
    public const int PRISE_RESULT_NOTWIRELESS = 2000;
    public const int PRISE_RESULT_NOTALLOWIP = 2001;
    public int iTaskID;
    public int iTaskAreaType;// 任务类型
    public int iTaskIcon;// 任务图标
    public int iGoalNum;// 目标值
    public int[] iPriseID;// 奖励ID
    public List<string> priseString;// 奖励描述
    public int iTaskState;// 状态
    public int iAchiefNum;// 当前大小
    public string TaskTitle;// 任务标题
    public string TaskInfo;// 任务内容
}

public class TaskDataManager
{
    /// <summary>
    /// Maps task ID to TaskData. It is replaced on every merge and read by setTaskNotice and
    /// setTaskPrizeResponse, so it is empty before the first merge.
    /// </summary>
    private Dictionary<int, TaskData> taskMap = new Dictionary<int, TaskData>();
    /// <summary>
    /// Raw server lists; each stays null until its reply arrives and is then kept for every later
    /// merge.
    /// </summary>
    private List<TaskSimpleInfo> tasklist;
    private List<TaskPriseInfo> prizelist;
    private List<TaskState> statelist;
    /// <summary>
    /// Null until the first full merge; isDataPrepared and TaskUtil test it to know whether tasks
    /// exist.
    /// </summary>
    public List<TaskData> taskDataList;
    public List<TaskData> dayTaskList;
    public List<TaskData> lifeTaskList;


    private TaskDataManager()
    {

    }

    /// <summary>
    /// Created eagerly with the class, and the constructor is private, so getInstance returns this
    /// one object.
    /// </summary>
    private static TaskDataManager instance = new TaskDataManager();

    public static TaskDataManager getInstance()
    {
        return instance;
    }
    public bool isDataPrepared()
    {
        return (taskDataList != null);
    }

    private void mergeData()
    {
        // Returns without doing anything until all three lists are set, so reply order does not
        // matter: states arriving first are held until tasks and prizes come.
        if (tasklist != null && prizelist != null && statelist != null)
        {
            DebugManager.Log(" mergeDatalog  tasklist.Count " + tasklist.Count + "  prizelist.Count  " + prizelist.Count + " statelist.Count  " + statelist.Count);
            taskDataList = new List<TaskData>();
            

            Dictionary<int, TaskPriseInfo> prizeMap = new Dictionary<int, TaskPriseInfo>();
            taskMap = new Dictionary<int, TaskData>();
            
            // A duplicate prize ID keeps its first entry.
            foreach (TaskPriseInfo priseInfo in prizelist)
            {
                DebugManager.Log(" prizeMap_add " + priseInfo.iPriseID + " " + priseInfo.PriseDesc);
                if (!prizeMap.ContainsKey(priseInfo.iPriseID))
                    prizeMap.Add(priseInfo.iPriseID, priseInfo);
            }

           

            foreach (TaskSimpleInfo taskInfo in tasklist)
            {
                TaskData taskData = new TaskData();
                taskData.iTaskAreaType = taskInfo.iTaskAreaType;
                taskData.iTaskIcon = taskInfo.iTaskIcon;
                taskData.iTaskID = taskInfo.iTaskID;
                taskData.iGoalNum = taskInfo.iGoalNum;
                taskData.TaskTitle = taskInfo.TaskTitle;
                taskData.TaskInfo = taskInfo.TaskInfo;
                taskData.iPriseID = taskInfo.PriseIDs;
                taskData.priseString = new List<string>();
                // Builds one description per prize slot. ID 0 marks an empty slot and is skipped,
                // and an ID missing from prizeMap gets the " no prize " text. For PriseIDs {5, 0,
                // 9} with only 5 known, the result is [description of 5, " no prize "].
                for (int i = 0; i < taskData.iPriseID.Length; i++)
                {
                    if (taskData.iPriseID[i] == 0)
                        continue;

                    DebugManager.Log(" taskData.iPriseID " + taskData.TaskTitle + i + " " + taskData.iPriseID[i]);
                    if (prizeMap.ContainsKey(taskData.iPriseID[i]))
                        taskData.priseString.Add(prizeMap[taskData.iPriseID[i]].PriseDesc);

                    else
                        taskData.priseString.Add(" no prize ");
                }

                DebugManager.Log(" taskMap_add " + taskData.iTaskID + " " + taskData.TaskTitle + " " + taskData.TaskInfo + " " + taskData.iTaskAreaType + " " + taskData.iGoalNum + " " + taskData.iTaskIcon);
                // Only the first task with a given ID enters taskMap, yet every task enters
                // taskDataList, so a later duplicate receives no state from the loop below.
                if (!taskMap.ContainsKey(taskData.iTaskID)) {
                    taskMap.Add(taskData.iTaskID, taskData);
                }
                taskDataList.Add(taskData);
            }

            
            foreach (TaskState stateInfo in statelist)
            {
                // A state of a task that is not in the task list has nothing to update.
                if (taskMap.ContainsKey(stateInfo.iTaskID))
                {
                    TaskData taskData = taskMap[stateInfo.iTaskID];
                    taskData.iAchiefNum = stateInfo.iAchiefNum;
                    taskData.iTaskState = stateInfo.iTaskState;
                    DebugManager.Log(" taskMap_taskState " + taskData.iTaskID + " " + taskData.TaskTitle + " " + taskData.iAchiefNum + " " + taskData.iTaskState);
                }
            }


            dayTaskList = new List<TaskData>();
            lifeTaskList = new List<TaskData>();
            // Area type NORMAL goes to dayTaskList and ACHIEVEMENT to lifeTaskList; REWARD tasks
            // (type 2) and any other type stay only in taskDataList.
            foreach (TaskData taskData in taskDataList)
            {
                if (taskData.iTaskAreaType == TaskData.TASK_AREATYPE_NORMAL)
                {
                    dayTaskList.Add(taskData);
                }
                else if (taskData.iTaskAreaType == TaskData.TASK_AREATYPE_ACHIEVEMENT)
                {

                    lifeTaskList.Add(taskData);
                }
            }

            DebugManager.Log(" daylifeTaskList dayTaskList.Count " + dayTaskList.Count + " lifeTaskList.Count " + lifeTaskList.Count);

            DebugManager.Log(" loadedLevelName " + Application.loadedLevelName + " getCompleteTaskCount() " + getCompleteTaskCount() + " clickButton " + TaskUtil.clickButton);

            // In the hall, a merge that follows ShowTask (which set TaskUtil.clickButton) opens
            // the task scene and clears the flag, so later merges do not reopen it; any other
            // merge only refreshes the completed-task badge.
            if (Application.loadedLevelName.Equals(TaskUtil.HallSeneName))
            {
                if (TaskUtil.clickButton)
                {
                    StatisticsUtil.addUIEvent(TaskUtil.TaskSceneName);

                    Application.LoadLevel(TaskUtil.TaskSceneName);

                    TaskUtil.clickButton = false;
                }
                else
                {
                    ShowNewTaskHint(TaskUtil.taskHint, getCompleteTaskCount());
                }
            }

         



        }
    }


    /// <summary>
    /// Updates the hall badge. A count of 0 or less hides it, a positive count shows the number,
    /// and a count over 10 also switches the background sprite to newTaskBg2. A count of 10 or less
    /// leaves the sprite as it is, and a null badge is ignored.
    /// </summary>
    public static void ShowNewTaskHint(GameObject taskHint, int number)
    {
        DebugManager.Log(" drawShowNewTaskHint2  " + taskHint + number);
        if (taskHint == null)
            return;
        if (number <= 0)
        {
            taskHint.SetActive(false);
        }
        else
        {
            taskHint.SetActive(true);
            DebugManager.Log(" drawShowNewTaskHint2 222 " + taskHint + number);
            taskHint.transform.Find("number").GetComponent<UILabel>().text = number.ToString();

            if (number > 10)
            {
                taskHint.transform.Find("taskBg").GetComponent<UISprite>().spriteName = "newTaskBg2";
            }
        }

    }

    /// <summary>
    /// Fills the lists with 39 sample tasks without any server data. State cycles by i % 3 and area
    /// type alternates by i % 2, so task 4 is CLOSE and daily, at 4 of 10.
    /// </summary>
    private void iniTestData()
    {
        taskDataList = new List<TaskData>();
        for (int i = 0; i < 39; i++)
        {
            TaskData taskData = new TaskData();
            
            taskData.iTaskID = i;
            taskData.iTaskIcon = i;
            taskData.TaskTitle = " title " + i;
            taskData.TaskInfo = " info " + i;
            taskData.iGoalNum = 10;
            taskData.iAchiefNum = i % 10;
            taskData.priseString = new List<string>();
            taskData.priseString.Add(i + "000金币");
            taskData.priseString.Add(i + "000金劵");
            if (i % 3 == 0)
            {

                taskData.iTaskState = TaskData.USERTASK_ACCPECTED;
            }
            else if (i % 3 == 1)
            {
                taskData.iTaskState = TaskData.USERTASK_CLOSE;
            }
            else
            {
                taskData.iTaskState = TaskData.USERTASK_COMPECTED;
            }
            taskDataList.Add(taskData);

            if (i % 2 == 0)
            {

                taskData.iTaskAreaType = TaskData.TASK_AREATYPE_NORMAL;
            }
            else
            {

                taskData.iTaskAreaType = TaskData.TASK_AREATYPE_ACHIEVEMENT;
            }


        }

        dayTaskList = new List<TaskData>();
        lifeTaskList = new List<TaskData>();
        foreach (TaskData taskData in taskDataList)
        {
            if (taskData.iTaskAreaType == TaskData.TASK_AREATYPE_NORMAL)
            {
                dayTaskList.Add(taskData);
            }
            else if (taskData.iTaskAreaType == TaskData.TASK_AREATYPE_ACHIEVEMENT)
            {
                
                lifeTaskList.Add(taskData);
            }
        }

    }

    /// <summary>
    /// Counts tasks in state USERTASK_COMPECTED, which comes before the prize state; returns 0
    /// before the first merge.
    /// </summary>
    internal int  getCompleteTaskCount()
    {
        int result = 0;

        if (taskDataList == null)
            return 0;

        foreach (TaskData data in taskDataList)
        {
            if (data.iTaskState == TaskData.USERTASK_COMPECTED)
            {
                result++;
            }
        }

        return result;
    }



    /// <summary>
    /// Each setter replaces its list and retries the merge, so a repeated reply rebuilds all tasks
    /// from the newest lists.
    /// </summary>
    internal void setTaskInfo(List<TaskSimpleInfo> list)
    {
        tasklist = list;
        mergeData();
    }

    internal void setTaskPrizeInfo(List<TaskPriseInfo> list)
    {
        prizelist = list;
        mergeData();
    }

    internal void setTaskStates(List<TaskState> list)
    {
        statelist = list;
        mergeData();
    }

    /// <summary>
    /// A state change pushed for one task. Unknown IDs are dropped; a known task gets the new
    /// state, is redrawn, and refreshes the badge when the hall scene is loaded.
    /// </summary>
    internal void setTaskNotice(WPServer_Task_NoticeState ret)
    {

        if (taskMap.ContainsKey(ret.iTaskID))
        {
            TaskData data = taskMap[ret.iTaskID];
            
            data.iTaskState = ret.iState;

            Task.redrawTask(ret.iTaskID);

            if (Application.loadedLevelName.Equals(TaskUtil.HallSeneName))
            {
                ShowNewTaskHint(TaskUtil.taskHint, getCompleteTaskCount());
            }
        }

    }

    /// <summary>
    /// On success, Task.setResponse handles the claimed task. On failure, the task title for the
    /// message comes from taskMap, so the ID must be there or the indexer throws
    /// KeyNotFoundException.
    /// </summary>
    internal void setTaskPrizeResponse(WPServer_Task_FetchPrise_Resp ret)
    {
         DebugManager.Log("ret.iResult " + ret.iResult + " ret.iTaskID  "+ret.iTaskID);
        if (ret.iResult == TaskData.PRISE_RESULT_OK)
        {
            Task.setResponse(ret.iTaskID);
        }
        else
        {
           
            TaskData data = taskMap[ret.iTaskID];

            Dialog.Show(data.TaskTitle +" 取得任务奖励错误 错误ID " + ret.iResult , null, true);
        }
    }
}
