using UnityEngine;

/// <summary>
/// 游戏按钮消息帮助类
/// </summary>
public class GameButtonMessager : MonoBehaviour
{
    /// <summary>
    /// Lives on PanelRoot; the private methods are reached by name through NGUI UIButtonMessage
    /// functionName.
    /// </summary>
    void Start()
    {
    }

    void Update()
    {

    }
    /// <summary>
    /// 查听
    /// </summary>
    void ChaTing()
    {
        ChaTingUtil.ChaTing();
    }
    /// <summary>
    /// 吃胡
    /// </summary>
    void ChaHu()
    {
        ChaHuUtil.ChaHu();
    }
    /// <summary>
    /// 操作线碰牌
    /// </summary>
    void PengAction()
    {
        ButtonPanelUtil.PengAction();
    }
    /// <summary>
    /// 操作杠牌
    /// </summary>
    void GangAction()
    {
        ButtonPanelUtil.GangAction();
    }
    /// <summary>
    /// 听牌操作
    /// </summary>
    void TingAction()
    {
    }
    /// <summary>
    /// 执行胡操作
    /// </summary>
    void HuAction()
    {
        ButtonPanelUtil.HuAction();
    }
    /// <summary>
    /// 取消操作
    /// </summary>
    void PassAction()
    {
        ButtonPanelUtil.PassAction();
    }
    /// <summary>
    /// 准备
    /// </summary>
    void Prepare()
    {
        PrepareUtil.PrepareAction();
    }
}
