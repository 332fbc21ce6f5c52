/*
 * Restores a mahjong game after the client reconnects. HandleCutUserReturnMsg records the room and
 * station and loads the game scene with IsOfflineReIn set. HandleMsgMjExtendInfo then restores the
 * banker, timer, base score and turn. HandlePlayCardInfoMsg rebuilds every seat's hand, discards
 * and melds and redraws them. HandleChange3CardsMsg replays whatever stage of the three-card
 * exchange the server reports. These handlers write into GamingData.CardPlayers, so the seats and
 * their pai objects must already exist.
 */
using Eldeto.Common;
using Eldeto.Game.MaJiang.Base;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 断线回来的处理
/// </summary>
public class OfflineReComeIn
{
    /// <summary>
    /// 通杀麻将中用到的服务器发送过来OperFlag
    /// </summary>
    public static MjBaseDef OpFlag;
    public static MjUICardType PlayCard = MjUICardType.NULL;//通杀麻将需要，从MsgMjPlayCardInfo解析出手中牌

    #region 其他游戏
    /// <summary>
    /// 保险起见判断连接进来游戏服务器的具体ID
    /// </summary>
    /// <param name="result"></param>
    public static void CheckLoginRetServerId(SCMLoginResult result)
    {
        DebugManager.Log("---CheckLoginRetServerId---SCMLoginResult----serverID="+result.UserData.serverID);
        // The server id is accepted only if it is positive and listed in the hall's server list,
        // and otherwise the current GAME_SERVER_ID stays.
        if (result.UserData.serverID > 0 && HallLogic.m_serverlist.ContainsKey((UInt16)result.UserData.serverID))
        {
            GameMain.GAME_SERVER_ID = (int)result.UserData.serverID;
        }
    }
    #endregion

    #region 麻将

    public static void HandleCutUserReturnMsg(WP_WPServe_CutUser_Return ret)
    {
        DebugManager.LogToFile(string.Format("---offline rein----WP_WPServe_CutUser_Return---ret.roomStation={0}--HallLogic.curr_station={1}", ret.roomStation, ret.roomStation - 1));
        ChangeDesk.LastRoomId = (byte)ret.roomID;
        ChangeDesk.LastRoomStation = ret.roomStation;               
        // The server's station is one higher than the hall's: roomStation 3 gives curr_station 2,
        // matching the value in the log above.
        HallLogic.curr_station = (byte)(ret.roomStation -1);

        GameMain.GAME_SERVER_ID = (int)ret.roomID;//只要是断线重入的就必然是这个房间        
        // The flag is set before the scene loads, so the scene starts in reconnect mode.
        GameMain.IsOfflineReIn = true;
        ClickRoom.LoadGameScene();
    }

    public static void HandleMsgMjExtendInfo(MsgBase msgBase)//发送WP_WPMJ_Prepare_Req后所有人的回复
    {
        // Both values are cleared first, so a value from an earlier reconnection does not carry
        // over when this message arrives.
        OpFlag = MjBaseDef.MJ_GRABTYPE_NULL;
        PlayCard = MjUICardType.NULL;
        GameMain.IsOfflineReIn = true;
        MsgMjExtendInfo msg = msgBase as MsgMjExtendInfo;
        DebugManager.Log("----OfflineReComeIn----Handele---MsgMjExtendInfo----");
        GamingData.Banker = msg.Banker;
        ScoreSetting.time = msg.LeftTimeOut;
        TopBar.Score = (int)msg.BaseScore;
        // Seat headers are placed in the gaming layout before the clock is shown for the seat
        // whose turn it is.
        UserHeaderUtil.assignUser(UserHeaderUtil.UserHeaderPositionType.gaming);

        OpFlag = msg.MyOperFlag;

        //下一次行动玩家的位置=SetTurn;
        GamingData.SetTurn = msg.Turn;
        Clock.ShowClock(msg.Turn, msg.LeftTimeOut);
        PaiOperation.IsMulti = false;
    }


    public static void HandlePlayCardInfoMsg(MsgBase msgBase)//发送WP_WPMJ_Prepare_Req后所有人的回复
    {
        PrepareUtil.completePrepare();
        MsgMjPlayCardInfo msg = msgBase as MsgMjPlayCardInfo;
        DebugManager.Log("----OfflineReComeIn----HandlePlayCardInfoMsg----CurrentIndex="+GamingData.CurrentIdx);
        ShowOnesPai showOnesPai = ShowOnesPai.Instance;
        MaJiangPaiDefaultComparer comparer = MaJiangPaiDefaultComparer.Instance;
        MjUICardList[] mjLists = msg.CardHand;
        //按index的顺序初始化，手牌、摸牌、牌堆从网络CardHand恢复
        for (int i = 0; i < mjLists.Length; i++)
        {
            // An empty or null entry leaves that seat's previous hand in place.
            if (mjLists[i] == null || mjLists[i].Length == 0)
            {
                continue;
            }
            List<MaJiangPai> list = new List<MaJiangPai>();
            for (int j = 0; j < mjLists[i].Length; j++)
            {
                MaJiangPai shipai = MaJiangPai.Convert(mjLists[i][j]);
                list.Add(shipai);
            }
            // The hand is sorted with the default comparer so it draws in order; index i is the
            // seat number.
            GamingData.CardPlayers[i].pai.shouzhong = new MajiangShouZhong(list);
            GamingData.CardPlayers[i].pai.shouzhong.MjList.Sort(comparer);
            DebugManager.Log("----OfflineReComeIn----HandlePlayCardInfoMsg----GamingData.CardPlayers["+i+"].pai.shouzhong.MjList.Count="+GamingData.CardPlayers[i].pai.shouzhong.MjList.Count);

        }
        mjLists = msg.CardRiver;
        for (int i = 0; i < mjLists.Length; i++)
        {
            if (mjLists[i] == null || mjLists[i].Length == 0)
            {
                continue;
            }
            List<MaJiangPai> list = new List<MaJiangPai>();
            for (int j = 0; j < mjLists[i].Length; j++)
            {
                MaJiangPai shipai = MaJiangPai.Convert(mjLists[i][j]);
                list.Add(shipai);
            }
            GamingData.CardPlayers[i].pai.dachu = new MajiangDaChu(list);
        }

        MjPileInfoList[] pengMjList = msg.CardPiles;
        for (int i = 0; i < pengMjList.Length; i++)
        {
            // Unlike the hand and discards, the meld list is always replaced, so a seat with no
            // melds ends up with an empty list.
            GamingData.CardPlayers[i].pai.pengGangList = new List<MajiangPengGang>();
            if (pengMjList[i] == null || pengMjList[i].Length == 0)
            {
                continue;
            }
            for (int j = 0; j < pengMjList[i].Length; j++)
            {
                GamingData.CardPlayers[i].pai.pengGangList.Add(MajiangPengGang.Convert(pengMjList[i][j]));
            }
        }
        // A tile taken from the move message is pulled out of the local hand and shown as the
        // freshly drawn tile.
        if (PlayCard != MjUICardType.NULL)
        {
            PaiOperation.MoveFromMjListAsMoPai(PlayCard, GamingData.CurrentIdx);
        }

        for (int i = 0; i < 4; i++)
        {
            showOnesPai.showMajiangPai((SitDirection)(byte)i, DrawMJPai_Type.drawAll);
        }
        // Every seat is redrawn only after all three lists are rebuilt, and only then does the
        // game state move to Begin.
        MaJiangGameModule.Instance.SetGameState(MjGameStateType.Begin);
    }
    /// <summary>
    /// 隐藏3选牌
    /// </summary>
    static void HideSelect3CardsTip()
    {
        // Removes the three-card selection label and confirm button and leaves multi-select mode.
        UnityEngine.Object.Destroy(PaiOperation.Label);
        UnityEngine.Object.Destroy(PaiOperation.ConfirmButton);
        PaiOperation.IsMulti = false;
    }

    /// <summary>
    /// 处理掉牌的相关信息
    /// </summary>
    /// <param name="msgBase"></param>
    public static void HandleChange3CardsMsg(MsgBase msgBase)
    {
        // Exchange messages are ignored once play has started.
        if (MaJiangGameModule.Instance.GameState == MjGameStateType.PlayCard)
        {
            return;
        }
        MsgChangCardUserComeIn2 msg = msgBase as MsgChangCardUserComeIn2;
        DebugManager.Log("----OfflineReComeIn----HandleChange3CardsMsg----MsgChangCardUserComeIn2--");

        switch (msg.ModuleProcess)
        {
            case MsgChangCardUserComeIn2.ProcessState.WaitingChoose:
            case MsgChangCardUserComeIn2.ProcessState.Dice:
            case MsgChangCardUserComeIn2.ProcessState.Move:
            case MsgChangCardUserComeIn2.ProcessState.Show:
                MaJiangGameModule.Instance.SetGameState(MjGameStateType.Begin);
                break;
        }
        if (msg.ModuleProcess == MsgChangCardUserComeIn2.ProcessState.Begin || msg.ModuleProcess == MsgChangCardUserComeIn2.ProcessState.End)
        {
            return;
        }

        HideSelect3CardsTip();
        bool isNeedMj = false;
        // The player counts as having chosen only when exactly three cards arrive and the first is
        // not NULL.
        if (msg.ChangeCards != null && msg.ChangeCards.Length == 3 && msg.ChangeCards[0] != MjUICardType.NULL)
        {
            isNeedMj = true;
        }

        byte currentIdx = (byte)GamingData.CurrentIdx;
        // In the Show stage a hand of 13 or more still holds its three cards and gets no restore
        // work.
        if (isNeedMj && msg.ModuleProcess == MsgChangCardUserComeIn2.ProcessState.Show &&
            GamingData.CardPlayers[currentIdx].pai.shouzhong.MjList.Count >= 13)
        {
            return;
        }

        MsgChooseCards data = new MsgChooseCards();
        if (msg.ModuleProcess == MsgChangCardUserComeIn2.ProcessState.WaitingChoose) // WP_WPMJ_ChooseCards_Req
        {
            if (isNeedMj)
            {//已选
                data.Idx = GamingData.CurrentIdx;
                // A hand of 13 or more means the chosen cards are still in it, so the choice is
                // replayed; otherwise they are already out and only the set-aside pile is shown at
                // this seat's screen position.
                if (GamingData.CardPlayers[currentIdx].pai.shouzhong.MjList.Count >= 13)//不成功时
                {
                    data.ChooseCards = msg.ChangeCards;
                    PaiOperation.HandleMsgChooseCards(data);
                }
                else
                {
                    Change3Cards.ShowHeap(GamingData.translateTheDir(data.Idx));
                }
                HideSelect3CardsTip();
            }
            else
            {
                //未选
                //再次请求手牌，判断是否需要选择
                MsgCheckHandCards ret = new MsgCheckHandCards();
                // With no choice recorded, the client asks again whether a choice is needed.
                PaiOperation.HandleMsgCheckHandCards(ret); //WP_WPMJ_CheckhandCards_Req
            }
            return;
        }

        if (isNeedMj)
        {
            data.ChooseCards = msg.ChangeCards;
        }
        else
        {
            // Without known cards, three NULL cards are passed for every seat.
            data.ChooseCards = new MjUICardType[] { MjUICardType.NULL, MjUICardType.NULL, MjUICardType.NULL };
        }

        // The same data object is reused for all four seats, and only Idx changes before each
        // call.
        for (int i = 0; i < 4; i++)//4个玩家的同一状态
        {
            data.Idx = (SitDirection)(byte)i;
            if (GamingData.CardPlayers[i].pai.shouzhong.MjList.Count >= 13)//不成功时
            {
                PaiOperation.HandleMsgChooseCards(data);
            }
            else
            {
                Change3Cards.ShowHeap(GamingData.translateTheDir(data.Idx));
            }
        }

        if (msg.ModuleProcess == MsgChangCardUserComeIn2.ProcessState.Move)
        {
            // In the Move stage the exchange animation jumps straight to its end position.
            Change3Cards.JumpMoveAnimToSetBottom();
        }
    }
    #endregion
}
