/*
 * Runs the task screen. It draws daily tasks as rows and lifetime tasks as grids of six per page
 * from TaskDataManager, keeps maps from each drawn object to its TaskData and from task ID to
 * object, and answers clicks. Claiming a completed task sends a fetch request, marks it GETTING
 * and redraws it; setResponse, called from outside, later marks it GOTTEN and shows a prize
 * message and the coin animation. Lifetime pages slide with a tween: a new page container is built
 * beside the current one, and animationEnd swaps them and updates the page index and dots. The
 * static helpers find the live instance only while the task scene is loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using Eldeto.Common;

using System;

public class Task : MonoBehaviour
{
    /// <summary>
    /// Width of one lifetime page in local units; page positions and tween targets are multiples of
    /// it.
    /// </summary>
    int LifeWidth = 824;

    /// <summary>
    /// Page indicator dots, rebuilt by drawDot after each slide.
    /// </summary>
    GameObject[] dotArray = null;
    /// <summary>
    /// The page container on screen; drawTask and animationEnd replace it.
    /// </summary>
    GameObject currentPageLifeTask = null;
    /// <summary>
    /// The incoming page during a slide, and null at all other times; leftLifeTask and
    /// rightLifeTask check it.
    /// </summary>
    GameObject pageLifeTask = null;

    /// <summary>
    /// Maps a drawn row or grid item to its TaskData for the click handlers get and dayGet.
    /// </summary>
    Dictionary<GameObject, TaskData> taskMap = new Dictionary<GameObject, TaskData>();
    /// <summary>
    /// Maps a task ID to its drawn object so redrawTheTask can update one task by ID.
    /// </summary>
    Dictionary<int, GameObject> idTaskMap = new Dictionary<int, GameObject>();

    /// <summary>
    /// Number of slides taken, negative after more left than right slides; the page shown is index
    /// modulo the page count.
    /// </summary>
    int index = 0;
    /// <summary>
    /// Direction of the running slide; animationEnd reads it to step index.
    /// </summary>
    bool left = false;

    GameObject messageObject = null;
    GameObject prizeMessageObject = null;
    public static CommModule common = null;

    float messageTime = 0f;
    bool messageStartTimer = false;

    float prizeMessageTime = 0f;
    bool prizeMessageStartTimer = false;

    // Update is called once per frame
    void Update()
    {
        if (messageStartTimer)
        {
            messageTime += Time.deltaTime;
            // The status message hides after 5 seconds and the prize message after 2; showing
            // either again starts its time anew.
            if (messageTime >= 5f)
            {
                messageObject.SetActive(false);
                messageStartTimer = false;
                messageTime = 0f;
            }
        }

        if (prizeMessageStartTimer)
        {
            prizeMessageTime += Time.deltaTime;
            if (prizeMessageTime >= 2f)
            {
                prizeMessageObject.SetActive(false);
                prizeMessageStartTimer = false;
                prizeMessageTime = 0f;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // The handler is registered before any drawing, so task messages reach TaskUtil even if
        // the data is not ready yet and drawTask returns early.
        common = GameObject.Find("Camera").GetComponent<CommModule>();
        common.RegUiMsgHandler(this.HandleMsgs);

        KeyEvent.Regist(new KeyEvent.ObjectKeyEvent(gameObject, KeyCode.Escape, delegate()
        {
            OnBack();
            return true;
        }));

        DebugManager.Log(" Start()  ");
        GameObject panel = GameObject.Find("Panel");
        panel.SetActive(false);

        messageObject = GameObject.Find("message");
        prizeMessageObject = GameObject.Find("prizeMessage");
        messageObject.SetActive(false);
        prizeMessageObject.SetActive(false);

        drawTask();
        // Lifetime content is drawn and then hidden, so the screen opens on the daily tab;
        // OnTabClick shows it later.
        transform.FindChild("main/content_lifeTask").gameObject.SetActive(false);
    }

    /// <summary>
    /// Given to CommModule as the UI handler; the message goes to TaskUtil and its result is
    /// returned.
    /// </summary>
    public bool HandleMsgs(MsgItem item)
    {
        //从这里将消息传入到task的类中
        return TaskUtil.HandleTaskMsgs(item);
    }

    #region interActive
    void sendGetPrizeMsg(int taskID)
    {
        WPServer_Task_FetchPrise_Req req = new WPServer_Task_FetchPrise_Req();
        req.dwUserID = (uint)TaskUtil.userID;
        req.iTaskID = taskID;
        HallModule.Singleton.SendMsg(req, 100);
        DebugManager.Log(" sendGetPrizeMsg taskID=" + taskID);
    }
    #endregion


    #region draw
    void drawTask()
    {
        // Nothing is drawn until the data is ready; redrawAllTask calls this again once server
        // data arrives.
        if (false == TaskDataManager.getInstance().isDataPrepared()) return;
        drawDayTask();
        // Offset 0 always builds page 0 at the current index position.
        currentPageLifeTask = drawLifeTask(0);
        drawDot();
        changeCompleteMessage(true);
    }

    void drawDayTask()
    {
        //这里获取的数据放在table中
        GameObject parentObject = transform.FindChild("main/content_dayTask").gameObject;
        GameObject prefab = (GameObject)Resources.Load("WelraTia/Modules/Tasks/Prefabs/DayTaskRow");
        int taskheight = 112;

        List<TaskData> dayList = TaskDataManager.getInstance().dayTaskList;

        for (int i = 0; i < dayList.Count; i++)
        {
            GameObject dayTaskRow = (GameObject)GameObject.Instantiate(prefab);
            dayTaskRow.transform.parent = parentObject.transform;
            dayTaskRow.transform.localScale = prefab.transform.localScale;
            // Rows stack 112 units apart: row 0 at y = 52, row 1 at -60, row 2 at -172.
            dayTaskRow.transform.localPosition = new Vector3(prefab.transform.localPosition.x, -taskheight * i + 52, 0);

            dayTaskRow.transform.Find("name").GetComponent<UILabel>().text = dayList[i].TaskTitle;
            dayTaskRow.transform.Find("info").GetComponent<UILabel>().text = dayList[i].TaskInfo;
            dayTaskRow.transform.Find("daySprite").GetComponent<UISprite>().spriteName = getDayImageName(dayList[i].iTaskIcon);


            dayTaskRow.transform.Find("prize").GetComponent<UILabel>().text = getPrizeString(dayList[i]);
            drawDayStatus(dayList[i], dayTaskRow);

            // Remove then Add replaces an older entry for the same ID, which would otherwise make
            // Add throw.
            if (idTaskMap.ContainsKey(dayList[i].iTaskID))
            {
                idTaskMap.Remove(dayList[i].iTaskID);
            }
            idTaskMap.Add(dayList[i].iTaskID, dayTaskRow);

            if (taskMap.ContainsKey(dayTaskRow))
            {
                taskMap.Remove(dayTaskRow);
            }
            taskMap.Add(dayTaskRow, dayList[i]);
        }
    }

    /// <summary>
    /// All three status parts are hidden first, then one is shown: COMPLETE shows the claim button,
    /// GOTTEN the "received" mark, and any other state the progress label.
    /// </summary>
    void drawDayStatus(TaskData taskData, GameObject dayTaskRow)
    {
        dayTaskRow.transform.Find("GetButton").gameObject.SetActive(false);
        dayTaskRow.transform.Find("process").gameObject.SetActive(false);
        dayTaskRow.transform.Find("hasGet").gameObject.SetActive(false);

        if (taskData.iTaskState == (int)TaskData.UserTaskStatus.COMPLETE)
        {
            dayTaskRow.transform.Find("GetButton").gameObject.SetActive(true);
            // The button's message goes to this object, so a click reaches dayGet here.
            dayTaskRow.transform.Find("GetButton").GetComponent<UIButtonMessage>().target = gameObject;
        }
        else if (taskData.iTaskState == (int)TaskData.UserTaskStatus.GOTTEN)
        {
            dayTaskRow.transform.Find("hasGet").gameObject.SetActive(true);
        }
        else
        {
            dayTaskRow.transform.Find("process").gameObject.SetActive(true);

            if (taskData.iTaskState == (int)TaskData.UserTaskStatus.GETTING)
            {
                dayTaskRow.transform.Find("process").GetComponent<UILabel>().text = "服务器处理中";
            }
            else
            {
                // Any state other than GETTING shows achieved/goal, for example "3/5".
                dayTaskRow.transform.Find("process").GetComponent<UILabel>().text = "进行中\n" + taskData.iAchiefNum + "/" + taskData.iGoalNum;
            }
        }
    }

    string getDayImageName(int imageID)
    {
        // Icon IDs outside 1..6 fall back to "day0".
        if (imageID > 6 || imageID < 1) { imageID = 0; }
        return "day" + imageID;
    }

    string getLifeImageName(int imageID)
    {
        // Icon IDs outside 1..3 fall back to "life1".
        if (imageID > 3 || imageID < 1) { imageID = 1; }
        return "life" + imageID;
    }

    /// <summary>
    /// Builds one lifetime page as a new child of "lifeAni" at x = index * LifeWidth + offset. The
    /// page number comes from index and the sign of offset, and up to six tasks are laid out in a 3
    /// by 2 grid.
    /// </summary>
    GameObject drawLifeTask(int offset)
    {
        List<TaskData> lifeList = TaskDataManager.getInstance().lifeTaskList;

        GameObject parentObject = GameObject.Find("lifeAni");

        //每页的对象由新建父节点进行管理
        GameObject aniObject = new GameObject();
        aniObject.transform.parent = parentObject.transform;
        aniObject.transform.localScale = new Vector3(1, 1, 1);
        aniObject.transform.localPosition = new Vector3(index * LifeWidth + offset, 0, 0);

        GameObject prefab = (GameObject)Resources.Load("WelraTia/Modules/Tasks/Prefabs/LifeTaskData");
        int offsetY = 54;
        int offsetX = 77;
        int offsetDistanceY = 40;
        int offsetDistanceX = 160;
        // Grid slots: x = -237, 0, 237 on a top row at y = 94 and a bottom row at y = -94.
        int[,] positionArray = new int[,]{	{-(offsetX + offsetDistanceX), (offsetY + offsetDistanceY)},
										{0, (offsetY + offsetDistanceY)},
										{(offsetX + offsetDistanceX), (offsetY + offsetDistanceY)},
										{-(offsetX + offsetDistanceX), -(offsetY + offsetDistanceY)},
										{0, -(offsetY + offsetDistanceY)},
										{(offsetX + offsetDistanceX), -(offsetY + offsetDistanceY)}
										};

        // Rounds up: 7 tasks make 2 pages. With no tasks this is 0 and page 0 is drawn empty.
        int pages = (lifeList.Count + 5) / 6;

        DebugManager.Log(" daylifeTaskList " + TaskDataManager.getInstance().lifeTaskList.Count + "  pages " + pages);
        // A positive offset draws the next page, a negative one the previous page, and zero always
        // draws page 0, whatever the index.
        int stepOff = (0 < offset) ? index + 1 : ((offset < 0) ? (index - 1) : 0);
        int numberIndex = pages == 0 ? 0 : stepOff % pages;
        // C# % keeps the sign of the left operand, so with 3 pages and stepOff -1 the result -1
        // becomes page 2.
        if (numberIndex < 0) { numberIndex = numberIndex + pages; }
        DebugManager.Log(" drawLifeTask  pages " + pages + " numberIndex  " + numberIndex + " index " + index);

        // Page k covers tasks 6k to 6k+5; the loop stops early at the end of the list, so the last
        // page may be partly filled.
        int itemBegin = numberIndex * 6;
        int itemEnd = (numberIndex + 1) * 6;
        for (int i = itemBegin; i < itemEnd; i++)
        {
            if (i >= lifeList.Count) break;
            GameObject lifeTaskData = (GameObject)GameObject.Instantiate(prefab);
            lifeTaskData.transform.parent = aniObject.transform;
            lifeTaskData.transform.localScale = prefab.transform.localScale;
            lifeTaskData.transform.localPosition = new Vector3(positionArray[i - itemBegin, 0], positionArray[i - itemBegin, 1], 0);
            lifeTaskData.transform.Find("lifePanel/SpriteData").GetComponent<UISprite>().spriteName = getLifeImageName(lifeList[i].iTaskIcon);
            lifeTaskData.transform.Find("lifePanel/SpriteData").GetComponent<UIButtonMessage>().target = gameObject;
            drawLifeStatus(lifeList[i], lifeTaskData);

            if (idTaskMap.ContainsKey(lifeList[i].iTaskID))
            {
                idTaskMap.Remove(lifeList[i].iTaskID);
            }
            idTaskMap.Add(lifeList[i].iTaskID, lifeTaskData);

            if (taskMap.ContainsKey(lifeTaskData))
            {
                taskMap.Remove(lifeTaskData);
            }
            taskMap.Add(lifeTaskData, lifeList[i]);
        }

        return aniObject;
    }

    /// <summary>
    /// Sets the title and the cover: COMPLETE and GETTING show the cover, GOTTEN hides it, and any
    /// other state removes the cover's sprite animation and leaves the cover as it is.
    /// </summary>
    void drawLifeStatus(TaskData taskData, GameObject lifeTaskData)
    {
        lifeTaskData.transform.Find("Text").GetComponent<UILabel>().text = taskData.TaskTitle;

        GameObject cover = lifeTaskData.transform.Find("lifePanel/lifeCover").gameObject;

        if (taskData.iTaskState == (int)TaskData.UserTaskStatus.COMPLETE || taskData.iTaskState == (int)TaskData.UserTaskStatus.GETTING)
        {
            cover.SetActive(true);
        }
        else if (taskData.iTaskState == (int)TaskData.UserTaskStatus.GOTTEN)
        {
            cover.SetActive(false);
        }
        else
        {
            UISpriteAnimation animation = cover.GetComponent<UISpriteAnimation>();
            DebugManager.Log(" drawLifeTask TaskData.USERTASK_CLOSE " + animation);
            Destroy(animation);
        }
    }

    void drawDot()
    {
        // Dots from the previous draw are destroyed before the array is replaced.
        destoryDot();
        List<TaskData> list = TaskDataManager.getInstance().lifeTaskList;
        GameObject parentObject = transform.FindChild("main/content_lifeTask").gameObject;
        GameObject prefab = (GameObject)Resources.Load("WelraTia/Modules/Tasks/Prefabs/dot");

        int pages = (list.Count + 5) / 6;
        // Same page number as the page on screen, with the same fix for negative remainders.
        int numberIndex = pages == 0 ? 0 : index % pages;
        if (numberIndex < 0) { numberIndex = numberIndex + pages; }
        DebugManager.Log(" drawDot  pages " + pages + " numberIndex " + numberIndex + " index " + index);

        int totalNumber = pages;
        dotArray = new GameObject[totalNumber];

        int currentID = numberIndex;
        int offset = 20;

        // Centres the dots. With 3 pages the origin is -20, giving x = -20, 0, 20; with 2 pages
        // integer division gives -10, so x = -10, 10. With no pages no dots are drawn.
        int originPointX = -offset * (totalNumber - 1) / 2;


        for (int i = 0; i < totalNumber; i++)
        {
            GameObject dot = (GameObject)GameObject.Instantiate(prefab);
            dot.transform.parent = parentObject.transform;
            dot.transform.localScale = prefab.transform.localScale;
            dot.transform.localPosition = new Vector3(originPointX + i * offset, 200, 0);

            if (currentID == i)
            {
                // Only the current page's dot changes sprite; the others keep the prefab's sprite.
                dot.GetComponent<UISprite>().spriteName = "dot_c";
            }

            dotArray[i] = dot;
        }
    }

    void destoryDot()
    {

        if (dotArray != null)
            foreach (GameObject dot in dotArray)
            {
                Destroy(dot);
            }
    }
    #endregion

    #region tabClickMethod
    void OnTabClick(GameObject obj)
    {
        // dig 日常任务
        SetShowState("dayTask", obj.name.Equals("dayTask"));
        SetShowState("lifeTask", obj.name.Equals("lifeTask"));
        changeCompleteMessage(obj.name.Equals("dayTask"));
    }

    void changeCompleteMessage(bool dayTask)
    {
        if (false == TaskDataManager.getInstance().isDataPrepared()) return;
        if (dayTask)
        {
            string completeRate = getCompleteRate(TaskDataManager.getInstance().dayTaskList);
            GameObject.Find("CompleteText").GetComponent<UILabel>().text = "今日已完成";
            GameObject.Find("CompleteRate").GetComponent<UILabel>().text = completeRate;
        }
        else
        {
            string completeRate = getCompleteRate(TaskDataManager.getInstance().lifeTaskList);
            GameObject.Find("CompleteText").GetComponent<UILabel>().text = "完成度";
            GameObject.Find("CompleteRate").GetComponent<UILabel>().text = completeRate;
        }
    }

    string getCompleteRate(List<TaskData> taskList)
    {
        int total = 0;
        for (int i = 0; i < taskList.Count; i++)
        {
            // A task counts as done once completed, even if its prize is still being fetched or
            // already received.
            if (taskList[i].iTaskState == (int)TaskData.UserTaskStatus.COMPLETE || taskList[i].iTaskState == (int)TaskData.UserTaskStatus.GOTTEN || taskList[i].iTaskState == (int)TaskData.UserTaskStatus.GETTING)
            {
                total++;
            }
        }
        return total + "/" + taskList.Count;
    }

    void get(GameObject obj)
    {
        // The click comes from lifePanel/SpriteData, so two steps up is the grid item's root,
        // which is the taskMap key.
        GameObject taskObject = obj.transform.parent.parent.gameObject;
        TaskData taskData = taskMap[taskObject];
        DebugManager.Log(" get " + taskData.TaskTitle);
        // Resetting the timer means each click keeps the message up for a full five seconds.
        messageTime = 0f;

        if (taskData.iTaskState == (int)TaskData.UserTaskStatus.COMPLETE)
        {
            messageObject.transform.Find("label").GetComponent<UILabel>().text = taskData.TaskTitle + " " + taskData.TaskInfo + ",奖励 " + getPopPrizeString(taskData) + " 领取中...";

            messageObject.SetActive(true);
            messageStartTimer = true;

            sendGetPrizeMsg(taskData.iTaskID);
            // The state moves to GETTING locally before any reply, so repeat clicks only show the
            // "processing" message; setTheResponse later sets GOTTEN.
            taskData.iTaskState = (int)TaskData.UserTaskStatus.GETTING;
            redrawTheTask(taskData.iTaskID);
        }
        else if (taskData.iTaskState == (int)TaskData.UserTaskStatus.GETTING)
        {
            messageObject.SetActive(true);
            messageObject.transform.Find("label").GetComponent<UILabel>().text = taskData.TaskTitle + " " + taskData.TaskInfo + " 正在处理中 ";
            messageStartTimer = true;
        }
        else if (taskData.iTaskState == (int)TaskData.UserTaskStatus.GOTTEN)
        {
            messageObject.SetActive(true);
            messageObject.transform.Find("label").GetComponent<UILabel>().text = taskData.TaskTitle + " " + taskData.TaskInfo + " 已完成 ";
            messageStartTimer = true;
        }
        else
        {
            messageObject.SetActive(true);
            messageObject.transform.Find("label").GetComponent<UILabel>().text = taskData.TaskTitle + " " + taskData.TaskInfo + ",奖励 " + getPopPrizeString(taskData) + " 完成度 " + taskData.iAchiefNum + "/" + taskData.iGoalNum;
            messageStartTimer = true;
        }
    }

    string getPopPrizeString(TaskData taskData)
    {
        string str = string.Empty;
        // Joins prize strings with commas and trims the last separator, so ["a", "b"] gives "a,b";
        // null or empty input gives an empty string.
        if (null == taskData.priseString) return str;
        foreach (string prizeString in taskData.priseString)
        {
            str += prizeString + ",";
        }
        if (str.Length == 0) return str;
        return str.Substring(0, str.Length - 1);
    }

    string getPrizeString(TaskData taskData)
    {
        string str = string.Empty;
        if (null == taskData.priseString) return str;
        foreach (string prizeString in taskData.priseString)
        {
            // Same as getPopPrizeString but one prize per line, for the daily row label.
            str += prizeString + "\n";
        }
        if (str.Length == 0) return str;
        return str.Substring(0, str.Length - 1);
    }

    void dayGet(GameObject obj)
    {
        // The claim button is a direct child of the row, so its parent is the taskMap key.
        GameObject taskObject = obj.transform.parent.gameObject;
        TaskData taskData = taskMap[taskObject];

        // Only COMPLETE tasks are claimed; clicks in other states do nothing.
        if (taskData.iTaskState == (int)TaskData.UserTaskStatus.COMPLETE)
        {
            DebugManager.Log(" dayGet " + taskData.TaskTitle + " " + idTaskMap.Count);
            sendGetPrizeMsg(taskData.iTaskID);
            taskData.iTaskState = (int)TaskData.UserTaskStatus.GETTING;
            redrawTheTask(taskData.iTaskID);
        }
    }

    void OnPress(GameObject obj)
    {
        UISprite sprite = obj.GetComponent<UISprite>();
        // Sprites whose name contains "1" are left alone. Others shrink to 52 high and move to y =
        // -44 while pressed, and OnRelease restores 56 and y = -42.
        if (sprite.spriteName.IndexOf("1") == -1)
        {

            obj.transform.localScale = new Vector3(156, 52, 1);
            Vector3 pos = obj.transform.localPosition;
            pos.y = -44;
            obj.transform.localPosition = pos;
        }

    }

    void OnRelease(GameObject obj)
    {
        UISprite sprite = obj.GetComponent<UISprite>();
        if (sprite.spriteName.IndexOf("1") == -1)
        {
            obj.transform.localScale = new Vector3(156, 56, 1);
            Vector3 pos = obj.transform.localPosition;
            pos.y = -42;
            obj.transform.localPosition = pos;
        }
    }

    void SetShowState(string name, bool state)
    {
        GameObject tab = transform.FindChild("Top/" + name).gameObject;
        GameObject content = transform.FindChild("main/content_" + name).gameObject;


        UISprite sprite = tab.GetComponent<UISprite>();

        // The shown tab uses its "_1" sprite and the hidden tab its "_2" sprite, resized to pixel
        // size.
        string tabName = name + (state ? "_1" : "_2");
        sprite.spriteName = tabName;
        sprite.MakePixelPerfect();

        Vector3 pos = tab.transform.localPosition;

        pos.y = state ? -52 : -52;

        tab.transform.localPosition = pos;

        content.SetActive(state);
    }

    void OnBack()
    {
        GameMain.LoadAppScenes("hall");
    }
    #endregion

    #region animationMethod
    // A press while a slide runs (its new page not yet current) is ignored, so each slide ends
    // before the next begins.
    public void leftLifeTask()
    {
        if (pageLifeTask != null) return;
        left = true;
        animationLifeTask();
    }

    public void rightLifeTask()
    {
        if (pageLifeTask != null) return;
        left = false;
        animationLifeTask();
    }

    void animationLifeTask()
    {
        // A left slide moves "lifeAni" right by one width, so the new page is built one width to
        // the left of the current one, and the other way for a right slide.
        int offset = left ? LifeWidth : -LifeWidth;
        pageLifeTask = drawLifeTask(-offset);

        startAnimation(offset);
    }

    public void animationEnd()
    {
        // Runs only when the tween ends; until then leftLifeTask and rightLifeTask ignore a press.
        Destroy(currentPageLifeTask);
        currentPageLifeTask = pageLifeTask;
        pageLifeTask = null;
        // index changes only after the tween, so drawLifeTask and startAnimation both see the
        // index from before the slide.
        index = left ? index - 1 : index + 1;
        DebugManager.Log(" animationEnd  index  " + index + " currentPageLifeTask " + currentPageLifeTask);

        drawDot();
    }

    public void startAnimation(int offset)
    {
        // Moves "lifeAni" so the new page lands at x = 0. With index 0 and a right slide, the page
        // sits at 824 and the target is -824.
        int leftOffset = -index * LifeWidth;
        // A one-second tween; callWhenFinished calls animationEnd on this object when it ends.
        TweenPosition tweenPosition = TweenPosition.Begin(GameObject.Find("lifeAni"), 1, new Vector3(leftOffset + offset, 0, 0));
        tweenPosition.eventReceiver = gameObject;
        tweenPosition.callWhenFinished = "animationEnd";
    }
    #endregion

    #region other Outside method
    /// <summary>
    /// 给外部调用的方法以实现界面更新
    /// </summary>
    /// <param name="taskID">Task I.</param>
    static internal void redrawTask(int taskID)
    {
        Task task = getTask();
        if (null != task)
        {
            task.redrawTheTask(taskID);
        }
    }

    /// <summary>
    /// Returns null, with an error log, whenever the loaded scene is not the task scene, so callers
    /// must check for null.
    /// </summary>
    static internal Task getTask()
    {
        if (true == Application.loadedLevelName.Equals(TaskUtil.TaskSceneName))
        {
            GameObject obj = GameObject.Find("task");
            return obj.GetComponent<Task>();
        }
        else
        {
            DebugManager.LogErr(" getTask_null ");
        }
        return null;
    }

    /// <summary>
    /// Looks the ID up in both lists and redraws the object stored for it with the matching status
    /// drawer; IDs with no drawn object are skipped.
    /// </summary>
    void redrawTheTask(int taskID)
    {
        DebugManager.Log(" redrawTheTask_M  taskID " + taskID);

        List<TaskData> list = TaskDataManager.getInstance().dayTaskList;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].iTaskID == taskID && idTaskMap.ContainsKey(taskID))
            {
                GameObject dayTaskRow = idTaskMap[taskID];
                if (null != dayTaskRow)
                {
                    drawDayStatus(list[i], dayTaskRow);
                }
            }
        }

        list = TaskDataManager.getInstance().lifeTaskList;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].iTaskID == taskID && idTaskMap.ContainsKey(taskID))
            {
                GameObject lifeTaskData = idTaskMap[taskID];
                if (null != lifeTaskData)
                {
                    drawLifeStatus(list[i], lifeTaskData);
                }
            }
        }
    }

    /// <summary>
    /// 给外部调用的方法以实现服务器在展示后发来数据的刷新
    /// </summary>
    static internal void redrawAllTask()
    {
        Task task = getTask();
        if (null != task)
        {
            task.drawTask();
        }
    }

    static internal void setResponse(int taskID)
    {
        Task task = getTask();
        if (null != task)
        {
            task.setTheResponse(taskID);
            task.redrawTheTask(taskID);
        }
    }

    void setTheResponse(int taskID)
    {
        DebugManager.Log(" setTheResponse_M   " + taskID);
        // Searches the full task list, not only the daily and lifetime lists that are drawn.
        List<TaskData> list = TaskDataManager.getInstance().taskDataList;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].iTaskID == taskID)
            {
                prizeMessageObject.transform.Find("label").GetComponent<UILabel>().text = "恭喜你获得 " + getPopPrizeString(list[i]);
                prizeMessageObject.SetActive(true);

                // Setting GOTTEN here lets the redraw in setResponse show the received state.
                list[i].iTaskState = (int)TaskData.UserTaskStatus.GOTTEN;

                MoneyAni.showAni();

                // The prize message timer restarts at 0 for each response, so it hides two seconds
                // after the latest one.
                prizeMessageStartTimer = true;
                prizeMessageTime = 0f;
            }
        }

    }
    #endregion
}
