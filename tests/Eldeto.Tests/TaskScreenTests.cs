/*
 * Tests the task screen by handing TaskUtil.HandleTaskMsgs the three task replies, then checking
 * TaskDataManager's day and lifetime lists and the labels in the Task scene. The constructor
 * builds a new Player and loads the Task scene for each test. Dispose clears the scene builder,
 * loads an empty scene and deletes the temporary prefs file. Deliver, Pages and Swipe build the
 * replies and drive and read the lifetime pager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Eldeto.Common;
using EldetoPlayer;
using UnityEngine;
using Xunit;

namespace Eldeto.Tests
{
    /// <summary>
    /// The task screen, which no job reaches (TaskUtil.hide switches it off): the task replies
    /// handed to TaskUtil.HandleTaskMsgs as the screen would get them, then the Task scene of the
    /// player, run here directly.
    /// </summary>
    public class TaskScreenTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates an empty file, and its path becomes the player's prefs file.
        /// </summary>
        private readonly string m_prefs = Path.GetTempFileName();
        private readonly Player m_player;

        public TaskScreenTests()
        {
            // Registers the code-page encodings, which .NET Core does not provide by default, so
            // the player can resolve them.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            m_player = new Player(Path.Combine(AppContext.BaseDirectory, "Resources"), m_prefs, false);
            EngineHost.LoadScene("Task");
        }

        public void Dispose()
        {
            // No scene is left behind for the direct tests after it, which make their own camera.
            EngineHost.SceneBuilder = null;
            EngineHost.LoadScene("");
            File.Delete(m_prefs);
        }

        /// <summary>Task replies: day tasks (area 0) and lifetime tasks (area 1), ids from 1; then the states.</summary>
        private static void Deliver(int dayTasks, int lifeTasks, params TaskState[] states)
        {
            List<TaskSimpleInfo> tasks = new List<TaskSimpleInfo>();
            for (int i = 0; i < dayTasks + lifeTasks; i++)
            {
                // Every task has a goal of 3, so a state with iAchiefNum 3 meets it. For example,
                // Deliver(2, 1) gives ids 1, 2 and 3 with the titles day0, day1 and life0.
                TaskSimpleInfo t = new TaskSimpleInfo { iTaskID = i + 1, iTaskAreaType = i < dayTasks ? 0 : 1, iGoalNum = 3 };
                // Titles count from 0 within each area, so i equal to dayTasks gives "life0".
                t.TaskTitle = (i < dayTasks ? "day" : "life") + (i < dayTasks ? i : i - dayTasks);
                tasks.Add(t);
            }
            WPServer_Task_Antetype_Resp taskResp = new WPServer_Task_Antetype_Resp();
            taskResp.Items = tasks;
            WPServer_Task_PriseInfo_Resp prizeResp = new WPServer_Task_PriseInfo_Resp();
            prizeResp.Items = new List<TaskPriseInfo>();
            WPServer_Task_Userinfo_Resp stateResp = new WPServer_Task_Userinfo_Resp();
            stateResp.Items = new List<TaskState>(states);
            TaskUtil.hide = false;
            try
            {
                // The states go in first, then the prizes, then the task list.
                TaskUtil.HandleTaskMsgs(new MsgItem(3, 213, stateResp));
                TaskUtil.HandleTaskMsgs(new MsgItem(3, 211, prizeResp));
                TaskUtil.HandleTaskMsgs(new MsgItem(3, 209, taskResp));
            }
            finally
            {
                // The finally block switches the screen off again even if a handler throws, so
                // later tests start with hide set.
                TaskUtil.hide = true;
            }
        }

        /// <summary>The titles on the lifetime pages under lifeAni.</summary>
        private static string Pages()
        {
            // Each child of lifeAni is one page, and each child of a page is one task item with a
            // Text label; the titles are joined in page order.
            Transform ani = GameObject.Find("lifeAni").transform;
            List<string> titles = new List<string>();
            for (int i = 0; i < ani.childCount; i++)
                for (int j = 0; j < ani.GetChild(i).childCount; j++)
                    titles.Add(ani.GetChild(i).GetChild(j).Find("Text").GetComponent<UILabel>().text);
            return string.Join(",", titles);
        }

        private static void Swipe(string method, float seconds)
        {
            EngineHost.SendMessage(GameObject.Find("task"), method, null);
            EngineHost.RunFor(seconds);
        }

        [Fact]
        public void StateOfAnUnlistedTaskLeavesTheListsBuilt()
        {
            // Task 99 is in neither list. The test checks that its state neither stops both lists
            // from being built nor keeps task 1's state from being applied.
            Deliver(1, 1, new TaskState { iTaskID = 1, iAchiefNum = 3, iTaskState = TaskData.USERTASK_COMPECTED }, new TaskState { iTaskID = 99, iTaskState = 1 });
            Assert.Single(TaskDataManager.getInstance().dayTaskList);
            Assert.Equal(TaskData.USERTASK_COMPECTED, TaskDataManager.getInstance().dayTaskList[0].iTaskState);
            Assert.Single(TaskDataManager.getInstance().lifeTaskList);
        }

        [Fact]
        public void NoLifetimeTasksStillShowsTheDayRate()
        {
            Deliver(2, 0, new TaskState { iTaskID = 2, iAchiefNum = 3, iTaskState = TaskData.USERTASK_COMPECTED });
            // The error count is taken before the frames run, so any error logged during the 0.2
            // seconds fails the test.
            int errors = EngineHost.Errors.Count;
            EngineHost.RunFor(0.2f);
            Assert.Equal(errors, EngineHost.Errors.Count);
            // One of the two day tasks is complete, which gives "1/2".
            Assert.Equal("1/2", GameObject.Find("CompleteRate").GetComponent<UILabel>().text);
        }

        [Fact]
        public void LifetimePagesSlideOneAtATimeAndBackFromTheThird()
        {
            Deliver(0, 13);
            EngineHost.RunFor(0.2f);
            // With 13 lifetime tasks and six per page, the pages hold life0 to life5, life6 to
            // life11, and life12.
            Assert.Equal("life0,life1,life2,life3,life4,life5", Pages());

            EngineHost.SendMessage(GameObject.Find("task"), "rightLifeTask", null);
            // The second press comes while the first slide is still running, yet only one page
            // advances.
            Swipe("rightLifeTask", 1.5f); // pressed again during the slide
            Assert.Equal("life6,life7,life8,life9,life10,life11", Pages());

            Swipe("rightLifeTask", 1.5f);
            Assert.Equal("life12", Pages());
            // The third page holds only life12, and sliding left from it returns to the second
            // page.
            Swipe("leftLifeTask", 1.5f);
            Assert.Equal("life6,life7,life8,life9,life10,life11", Pages());
        }
    }
}
