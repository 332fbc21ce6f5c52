/*
 * Toggles a reward panel from a button. The first click builds it from a prefab with fixed texts,
 * an abandon button and five stars, and the next click destroys it. One static reference holds the
 * open panel, so at most one is tracked across all RewardTask objects.
 */
using UnityEngine;

public class RewardTask : MonoBehaviour
{
    /// <summary>
    /// Shared by every RewardTask; a panel opened by one instance is closed by a click on any
    /// other.
    /// </summary>
    static GameObject rewardPanel;

    void Start()
    {
        UIButtonMessage Message = transform.Find("RewardButton").GetComponent<UIButtonMessage>();
        Message.target = gameObject;
        Message.functionName = "clickButton";
    }

    /// <summary>
    /// Toggle: a null reference means no panel is open, so one is built; otherwise the open one is
    /// destroyed, and Unity then reports the reference as null, so the next click opens a new one.
    /// </summary>
    public void clickButton()
    {
        if (rewardPanel == null)
        {
            ShowRewardPanel(gameObject);
        }
        else Destroy(rewardPanel);
    }

    public void ShowRewardPanel(GameObject parentObject)
    {
        Destroy(rewardPanel);
        GameObject prefab = (GameObject)Resources.Load("WelraTia/Modules/Tasks/Prefabs/RewardPanel");
        rewardPanel = (GameObject)GameObject.Instantiate(prefab);
        rewardPanel.transform.parent = parentObject.transform;
        rewardPanel.transform.localScale = prefab.transform.localScale;
        rewardPanel.transform.localPosition = new Vector3(200, -200, -1);
        rewardPanel.transform.Find("taskDes").GetComponent<UILabel>().text = "清一色牌型取得胜利";
        rewardPanel.transform.Find("prize").GetComponent<UILabel>().text = "×" + 1000;
        rewardPanel.transform.Find("timeHint").GetComponent<UILabel>().text = "12:00后增加一个赏金任务";
        UIButtonMessage Message = rewardPanel.transform.Find("abandomButton").GetComponent<UIButtonMessage>();
        Message.target = gameObject;
        Message.functionName = "abandomTask";
        // Five is the half-star score, so five points draw star, star, half star, empty, empty.
        drawStar(rewardPanel, 5);
    }

    void drawStar(GameObject parentObject, int score)
    {

        GameObject prefab = (GameObject)Resources.Load("WelraTia/Modules/Tasks/Prefabs/star");

        // The star count is fixed at five, whatever the score.
        int number = 5;

        int offset = 34;
        for (int i = 0; i < number; i++)
        {
            GameObject star = (GameObject)GameObject.Instantiate(prefab);
            star.transform.parent = parentObject.transform;
            star.transform.localScale = prefab.transform.localScale;
            // Stars run left to right 34 units apart: x = -3, 31, 65, 99, 133 at y = 107.
            star.transform.localPosition = new Vector3(-3 + i * offset, 107, 0);
            UISprite sprite = star.GetComponent<UISprite>();
            if (score > 1) { sprite.spriteName = "star"; }
            else if (score > 0)
            {
                sprite.spriteName = "star_half";
            }
            else
            {
                sprite.spriteName = "star_empty";
            }
            // Each star uses two points. With score 3 the stars are full (3 > 1), half (1 > 0),
            // then empty for the rest, since the score is then -1, -3 and so on.
            score -= 2;
        }
    }

    void abandomTask()
    {
        DebugManager.Log("abandomTask");
    }

    public void HideRewardPanel()
    {
        Destroy(rewardPanel);
    }

    // Update is called once per frame
    void Update()
    {

    }


    #region Reward

    /// <summary>
    /// 通过特定方式完成任务时,服务器返回的奖励情况
    /// </summary>
    private class WPServer_Task_Reward_Resp
    {
        public int iTaskID;
        public int iTaskAreaType;
        public int iTaskIcon;
        public int iGoalNum;
        public int iRewardNum;
        public int iNextNoticeTime;
        public int[] iPriseID;
        public int iUserData;
        public string strTaskTitle;
        public string strTaskInfo;
    }

    #endregion
}
