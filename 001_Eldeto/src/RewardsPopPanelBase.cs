/*
 * Base for reward pop-up panels. Subclasses fill the prize fields in SetData, and a click on the
 * draw button disables it and calls the DoDrawPrize callback set by the owner.
 */
using UnityEngine;

public abstract class RewardsPopPanelBase : MonoBehaviour
{
    public delegate void DrawPrizeOp();
    public DrawPrizeOp DoDrawPrize = null;

    public UIImageButton DrawBtn = null;

    //领取奖励的数量
    public int PrizeNum = 0;
    public int PrizeCategory = 0;
    public int PrizeType = 0;
    void Start()
    {
    }
    void Update()
    {
    }
    public abstract bool SetData(object awardData);
    #region click handler
    // 检测返利礼包领取按钮事件
    void OnClickDraw()
    {
        if (!DrawBtn.enabled)
        {
            return;
        }
        Debug.Log("--click to draw---");
        // The button is disabled before the callback runs, so later clicks return early until
        // other code enables it again.
        DrawBtn.enabled = false;
        if (null != DoDrawPrize)
        {
            DoDrawPrize();
        }
    }
    #endregion
}
