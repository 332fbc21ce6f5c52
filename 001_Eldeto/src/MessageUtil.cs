/*
 * Handles incoming game and room messages: each Handle method casts the message to its concrete
 * type, logs it, updates GamingData or player records, and passes the result to the UI helpers for
 * buttons, dice, ting lists, win display and headers. HandleCommonMsg dispatches room, fee, hint,
 * kick and connection messages by runtime type through one if/else chain, and routes server
 * notices to HandleServerNotifyMsg. getPlayerByID and userLeave search the four seats of
 * GamingData.CardPlayers, skipping empty ones. The convert methods turn server ting lists into
 * TingMaJiangPai lists and AllTingMjPai maps.
 */
using System.Collections;
using System;
using Eldeto.Common;
using Eldeto.Game.MaJiang.Base;
using UnityEngine;

public class MessageUtil
{
    public const string myDebugTag = "@@@@renbebex@@@@  ";

    public MessageUtil()
    {
    }

    public static void HandleMsgMjOperFlag(MsgMjOperFlag mjOperFlagMsg)
    {
        DebugManager.Log("@@@@renbebex@@@@    message  mjOperFlagMsg");
        // The operation flags go straight to ButtonPanelUtil.ShowPanel; nothing is stored here.
        ButtonPanelUtil.ShowPanel(mjOperFlagMsg);
    }

    public static void HandleMsgFlowerPig(MsgBase msgBase)
    {
        MsgFlowerPig msgFloweyPig = (MsgFlowerPig) msgBase;
        DebugManager.Log("@@@@renbebex@@@@    message  MsgFlowerPig " + msgFloweyPig.IsPig);
        // Only the pig status is forwarded, as a bool; PigUtil decides whether to start an arrival
        // or a leave.
        PigUtil.checkPigAni(msgFloweyPig.IsPig);
    }

    public static void HandleMsgUserReady(MsgBase msgBase)
    {
        MsgUserReady msgUserReady = (MsgUserReady) msgBase;
        DebugManager.Log("@@@@renbebex@@@@    message  MsgUserReady " + msgUserReady.Idx);
        // Idx is cast through byte to index CardPlayers; an empty seat is skipped, but the hint is
        // still refreshed.
        UserInfo user = GamingData.CardPlayers[(int) ((byte) msgUserReady.Idx)];
        if (user != null)
        {
            user.prepared = true;
        }
        PrepareUtil.showPreparedHint();
    }

    public static void HandleMsgBanker(MsgBase msgBase)
    {
        MsgBanker msgBankder = (MsgBanker) msgBase;
        // GamingData.Banker is overwritten by both this message and MsgGameBegin2.
        GamingData.Banker = msgBankder.Banker;
        DebugManager.Log("@@@@renbebex@@@@    message  MsgBanker " + GamingData.Banker);
    }

    public static void HandleMsgGameBegin2(MsgBase msgBase)
    {
        MsgGameBegin2 msg = (MsgGameBegin2) msgBase;
        GamingData.Banker = msg.Banker;
        DebugManager.Log("@@@@renbebex@@@@    message  MsgGameBegin2 " + GamingData.Banker);

        // Headers switch to the in-game layout before DiceUtil.ShowPaiQiang runs.
        UserHeaderUtil.assignUser(UserHeaderUtil.UserHeaderPositionType.gaming);
        DiceUtil.ShowPaiQiang();
    }

    public static void HandleMsgMjDice(MsgBase msgBase)
    {
        // Ready hints are removed as soon as the dice message arrives.
        PrepareUtil.hidePreparedHint();
        MsgMjDice msgDice = (MsgMjDice) msgBase;
        // The two dice values go to the animation as one array, with no completion callback.
        int[] dice = new int[] {msgDice.Dice1, msgDice.Dice2};
        DebugManager.Log("@@@@renbebex@@@@    message  MsgMjDice " + msgDice.Dice1 + msgDice.Dice2);
        DiceUtil.diceAnimate(dice, null);
    }

    public static void HandleMsgChaTing(MsgBase msgBase)
    {
        MsgChaTing msgChaTing = (MsgChaTing) msgBase;
        DebugManager.Log("@@@@renbebex@@@@    message  MsgChaTing ");
        CanHuCardInfo[] TingHuCardList = msgChaTing.TingHuCardList;
        // A null or empty list clears the stored ting cards instead of storing an empty list.
        if (TingHuCardList == null || TingHuCardList.Length == 0)
        {
            DebugManager.Log("@@@@renbebex@@@@   MsgChaTing TingHuCardList == null and return ");
            ChaTingUtil.clearTingList();
            return;
        }
        ArrayList huCardList = convertTingMaJiangPaiList(TingHuCardList);
        ChaTingUtil.setTingList(huCardList);
    }
    
    public static void HandleMsgChaTingWhenPlayCard(MsgBase msgBase)
    {
        MsgChaTingWhenPlayCard msgChaTing = (MsgChaTingWhenPlayCard) msgBase;
        DebugManager.Log("@@@@renbebex@@@@    message  MsgChaTingWhenPlayCard ");
        // Each entry pairs a card that may be played with the cards that would then win.
        TingBaseInfo[] tingPlayCardLis = msgChaTing.TingPlayCardList;
        if (tingPlayCardLis == null || tingPlayCardLis.Length == 0)
        {
            DebugManager.Log("@@@@renbebex@@@@   MsgChaTingWhenPlayCard tingPlayCardLis == null and return ");
            ChaTingUtil.clearAllTingMjPai();
            return;
        }
        AllTingMjPai allTingMjPai = convertAllTingMjPai(tingPlayCardLis);
        ChaTingUtil.setAllTingMjPai(allTingMjPai);
    }

    public static void HandleMsgUserHu(MsgBase msgBase)
    {
        MsgUserHu msgUserHu = (MsgUserHu) msgBase;
        // ShowChaHuButton is called here and again after addHuPai, so the button is shown both
        // before and after the win is recorded.
        ChaHuUtil.ShowChaHuButton();
        
        DebugManager.Log("@@@@renbebex@@@@    message  MsgUserHu ");
        MjBaseResult[] huRstList = msgUserHu.HuRstList;
        // The per-seat results are merged into one HuResult, with scores, winners and the target
        // seat.
        HuResult huResult = HuUtil.dealWithHuMsg(huRstList);
        DebugManager.Log("@@@@renbebex@@@@    HuUtil.dealWithHuMsg (huRstList) ");
        DebugManager.Log("@@@@renbebex@@@@    ChaHuUtil.addHuPai(huResult) ");
        ActionUtil.HuAction(huResult);
        ChaHuUtil.addHuPai(huResult);
        ChaHuUtil.ShowChaHuButton();
        // If any sub-result's winning seat is the local seat, hasHu is set and the local hand is
        // redrawn as drawHand.
        foreach (HuResult.SubHuResult subResult in huResult.subHuList)
        {
            if (subResult.OprTurn.Equals(GamingData.CurrentIdx))
            {
                HuUtil.hasHu = true;
                ActionUtil.ShowSomebodyPai(GamingData.CurrentIdx, DrawMJPai_Type.drawHand);
            }
        }
    }

    public static void HandleMsgHuCardInfo(MsgBase msgBase)
    {
        DebugManager.Log("@@@@renbebex@@@@    message  MsgHuCardInfo msgBase.MsgId " + msgBase.MsgId);
        MsgHuCardInfo msgHuCardInfo = (MsgHuCardInfo) msgBase;
        MjHuBaseData[] HuCardData = msgHuCardInfo.HuCardList;
        SitDirection Idx = msgHuCardInfo.Idx;
        DebugManager.Log("@@@@renbebex@@@@    message  MsgHuCardInfo " + Idx + " " + HuCardData.Length);
        // The button and cards are added only when at least one card is listed; the local-seat
        // check below runs either way.
        if (HuCardData.Length > 0)
        {
            ChaHuUtil.ShowChaHuButton();
            ChaHuUtil.addHuCard(Idx, HuCardData);
        }
        // A message for the local seat marks it as having won, whatever the card count.
        if(Idx.Equals(GamingData.CurrentIdx))
        {
            HuUtil.hasHu = true;
            ActionUtil.ShowSomebodyPai(GamingData.CurrentIdx, DrawMJPai_Type.drawHand);
        }
    }

    public static void HandleCommonMsg(object commonMsgBase)
    {
        if (commonMsgBase is WP_WPServe_UserComeInRoomEX)
        {
            WP_WPServe_UserComeInRoomEX msg = (WP_WPServe_UserComeInRoomEX) commonMsgBase;
            DebugManager.Log("@@@@renbebex@@@@    WP_WPServe_UserComeInRoomEX -uid=" + msg._userID + "; Nickname " + msg.NickName +
                "; station " + msg.roomStation + "; money=" + msg.Money);

            // Users entering other rooms are logged as errors and dropped.
            if (msg.roomID != ChangeDesk.LastRoomId)
            {
                DebugManager.LogErr("---MessageUtil.cs-----HandleCommonMsg---WP_WPServe_UserComeInRoomEX---not my room user--");
                return;
            }

            // Stations are 1-based and 0 is ignored: station 3 stores the player in
            // CardPlayers[2].
            if (msg.roomStation == 0)
            {
                DebugManager.Log("@@@@renbebex@@@@    WP_WPServe_UserComeInRoomEX commonMsg.roomStation == 0 ");
                return;
            }
            UserInfo playerInfo = new UserInfo();
            playerInfo.Uid = msg._userID;
            // A bSex of 1 maps to true; any other value maps to false.
            playerInfo.Sex = msg.bSex == 1;
            playerInfo.Nickname = msg.NickName;
            playerInfo.Money = msg.Money;
            int logiSit = msg.roomStation - 1;
            GamingData.CardPlayers[msg.roomStation - 1] = playerInfo;
            playerInfo.winNumber = (int) msg.dwWinNum;
            playerInfo.totalGameNumber = (int) msg.dwTotalNum;
            // Win and total counts are filled in before the player is passed to caculateWin.
            UserHeaderUtil.caculateWin(playerInfo);
            // The run-away value is shown as a percentage string, so 5 becomes "5%".
            playerInfo.escape = msg.bRunAway + "%";
            UserHeaderUtil.comeIn(logiSit);
        }
        else if (commonMsgBase is WP_WPServer_UserLeftRoom)
        {
            WP_WPServer_UserLeftRoom msg = (WP_WPServer_UserLeftRoom) commonMsgBase;
            DebugManager.Log("@@@@renbebex@@@@    WP_WPServer_UserLeftRoom  userid" + msg._userID);
            userLeave(msg._userID);
        }
        else if (commonMsgBase is WP_WPServerUpdateScoreMoney)
        {
            WP_WPServerUpdateScoreMoney msg = (WP_WPServerUpdateScoreMoney) commonMsgBase;
            DebugManager.Log("@@@@renbebex@@@@    message  WP_WPServerUpdateScoreMoney commonMsg._userID" + msg._userID + " commonMsg.eMoney " + msg.eMoney);
            // _userID is cast to int for the seat search.
            UserInfo user = getPlayerByID((int)msg._userID);
            if (user == null)
            {
                DebugManager.Log("@@@@renbebex@@@@   null user  ");
                return;
            }
            DebugManager.Log("@@@@renbebex@@@@   user.Nickname  " + user.Nickname + " user.Money  " + user.Money);
            user.Money = msg.eMoney;
            // For the local user, the hall's self info and GameMain.Coin get the same amount, so
            // both screens agree.
            if (user.Uid == GameMain.CurrentUser.Uid)
            {
                HallLogic.m_selfinfo.iMoney = msg.eMoney;
                GameMain.Coin = user.Money;
            }
            DebugManager.Log("@@@@renbebex@@@@   user.Money  " + user.Money);
        }
        else if (commonMsgBase is WPServer_Hal_ServerInfo21)
        {
            WPServer_Hal_ServerInfo21 msg = (WPServer_Hal_ServerInfo21) commonMsgBase;
            DebugManager.Log("@@@@renbebex@@@@   game message  WPServer_Hal_ServerInfo21 fGameFeePerSecond  " + msg.fGameFeePerSecond
                             + " sLowLimitOnlineTime  " + msg.sLowLimitOnlineTime + " byGameFeeMethod  " + msg.byGameFeeMethod);
            ClickRoom.showRoomFeeRule(msg);
        }
        else if (commonMsgBase is WPServer_Room_OnlineFee)
        {
            WPServer_Room_OnlineFee msg = (WPServer_Room_OnlineFee) commonMsgBase;
            DebugManager.Log("@@@@renbebex@@@@   message  WPServer_Room_OnlineFee sRoundOnlineNum  " + msg.sRoundOnlineNum + " sTotalOnlineNum  " +
                             msg.sTotalOnlineNum);
            ClickRoom.showFee(msg.sRoundOnlineNum);
        }
        else if (commonMsgBase is WPServer_Room_GameFee)
        {
            WPServer_Room_GameFee msg = (WPServer_Room_GameFee) commonMsgBase;
            // The fee figures are written to the log file and to the console before a pop-up
            // message is shown.
            DebugManager.LogToFile("@@@@renbebex@@@@   message  WPServer_Room_OnlineFee iRoundGameFee=" + msg.iRoundGameFee +
                             " iRoundGameTime=" + msg.iRoundGameTime +
                             " iTotalGameFee=" + msg.iTotalGameFee +
                             " iTotalGameTime=" + msg.iTotalGameTime);
            DebugManager.Log("@@@@renbebex@@@@   message  WPServer_Room_OnlineFee iRoundGameFee=" + msg.iRoundGameFee +
                             " iRoundGameTime=" + msg.iRoundGameTime +
                             " iTotalGameFee=" + msg.iTotalGameFee +
                             " iTotalGameTime=" + msg.iTotalGameTime);
            PopMessageUtil.showPopMessage(GameMain.Get("recover_money"));
        }
        else if (commonMsgBase is WPServer_YouLeftRoom_Score)
        {
            DebugManager.Log("@@@@renbebex@@@@   message  WPServer_YouLeftRoom_Score   ");
            string content = GameMain.Get("fewMoney");
            // Both kick messages show a dialog whose callback, leave, exits to the hall only on
            // confirmation.
            Dialog.Show(content, leave, true);
        }
        else if (commonMsgBase is WPServer_YouLeftRoom)
        {
            DebugManager.Log("@@@@renbebex@@@@   message  WPServer_YouLeftRoom   ");
            Dialog.Show(GameMain.Get("kickout"), leave, true);
        }
        else if (commonMsgBase is WP_WPServer_Hint_Msg)
        {
            WP_WPServer_Hint_Msg msg = (WP_WPServer_Hint_Msg) commonMsgBase;
            DebugManager.Log("@@@@renbebex@@@@   message  WP_WPServer_Hint_Msg   " + msg.HintString);
            PopMessageUtil.showPopMessage(msg.HintString);
        }
        else if (commonMsgBase is WP_WPServer_Hint_Msg_Ex)
        {
            WP_WPServer_Hint_Msg_Ex msg = (WP_WPServer_Hint_Msg_Ex) commonMsgBase;
            DebugManager.Log("@@@@renbebex@@@@   message  WP_WPServer_Hint_Msg_Ex   " + msg.HintString);
            PopMessageUtil.showPopMessage(msg.HintString);
        }
        else if (commonMsgBase is WPServer_Message)
        {
            HandleServerNotifyMsg((WPServer_Message)commonMsgBase);
        }
        else if (commonMsgBase is SCMDisconnectOrHeartMissed)
        {
            SCMDisconnectOrHeartMissed msg = (SCMDisconnectOrHeartMissed) commonMsgBase;
            // Each missed heartbeat lowers the signal by 30: 0 missed gives 100, 2 give 40 and 4
            // give -20, and no clamping happens here.
            TopBar.SetSignal(100 - msg.CountOfHeartBeatMissed * 30);
        }
        else if (commonMsgBase is WPServer_Resp_GameUser_Num)
        {
            WPServer_Resp_GameUser_Num ret = (WPServer_Resp_GameUser_Num)commonMsgBase;
            OnlineNumHelper.HandleNumResponseMsg(ret);
            DebugManager.Log("---MessageUtil.cs---WPServer_Resp_GameUser_Num  ret.wUserNum=" + ret.wUserNum);
        }
        else if (commonMsgBase is WP_MSG_ID_TableUSer_EX)
        {
            // The table user list is handed to ChangeDesk unchanged.
            ChangeDesk.HandleTableUserExMsg((WP_MSG_ID_TableUSer_EX) commonMsgBase);
        }
    }
    //服务器发布消息
    public static void HandleServerNotifyMsg(WPServer_Message msg)
    {
        // A server id of 0 is accepted on every server; any other id must equal this module's
        // ServerId.
        if (msg.dwServerID != 0 && msg.dwServerID != MaJiangGameModule.Instance.ServerId)
        {
            return;
        }
        // Chat areas 1 and 2 show a short pop-up; 3, 4 and any other value open a message dialog.
        switch (msg.byChatArea)
        {
            case 1:
            case 2:
                PopMessageUtil.showPopMessage(msg.TextMsg);
                break;
            case 3:
            case 4:
            default:
               Dialog.ShowOnlyMessage(msg.TextMsg);
                break;
        }
    }

    private static void leave(bool isok)
    {
        // Only a confirmed dialog exits the game module and loads the hall scene.
        if (isok)
        {
            MaJiangGameModule.Instance.ExitGame();
            GameMain.LoadAppScenes("hall");
        }
    }

    public static UserInfo getPlayerByID(int userID)
    {
        // Scans the four seats in order, skipping empty ones, and returns the first whose Uid
        // matches, or null.
        for (int i = 0; i < 4; i++)
        {
            if (GamingData.CardPlayers[i]==null)
            {
                continue;
            }
            if (GamingData.CardPlayers[i].Uid == userID)
            {
                return GamingData.CardPlayers[i];
            }
        }
        return null;
    }

    public static void userLeave(long userID)
    {
        bool isFound = false;
        for (int i = 0; i < 4; i++)
        {
            if (GamingData.CardPlayers[i] == null)
            {
                continue;
            }
            if (GamingData.CardPlayers[i].Uid == userID)
            {
                // The local user is never marked as left; the loop stops with isFound still false,
                // so the not-found line is also logged.
                if (userID == GameMain.CurrentUser.Uid)
                {
                    DebugManager.Log("@@@@renbebex@@@@  userLeave  ignore userLeave myself  ");
                    break; //自己离开背景界面用户信息
                }
                // The seat keeps its UserInfo but is flagged as left and no longer ready.
                GamingData.CardPlayers[i].leave = true;
                GamingData.CardPlayers[i].prepared = false;
                isFound = true;
                // Header and ready-hint UI are updated only while UserHeaderUtil.currentType is 0;
                // the flags above are set regardless.
                if (UserHeaderUtil.currentType == 0)
                {
                    UserHeaderUtil.UserLeave(i);
                    PrepareUtil.HideOnePreparedHint(i);
                }
                DebugManager.Log("@@@@renbebex@@@@  userLeave Nickname " + GamingData.CardPlayers[i].Nickname);
                break;
            }
        }
        if (!isFound)
        {
            DebugManager.Log(" userLeave not found user  " + userID);
        }
    }

    public static ArrayList convertTingMaJiangPaiList(CanHuCardInfo[] TingHuCardList)
    {
        // Input order is kept: one TingMaJiangPai per entry, holding the converted card, its fan
        // and CardNum.
        ArrayList huCardList = new ArrayList();
        foreach (CanHuCardInfo huCardInfo in TingHuCardList)
        {
            TingMaJiangPai tingMajiangPai = new TingMaJiangPai(MaJiangPai.Convert(huCardInfo.Card), huCardInfo.Fan, huCardInfo.CardNum);
            huCardList.Add(tingMajiangPai);
        }
        return huCardList;
    }

    public static AllTingMjPai convertAllTingMjPai(TingBaseInfo[] tingPlayCardLis)
    {
        AllTingMjPai allTingMjPai = new AllTingMjPai();
        foreach (TingBaseInfo tingBaseInfo in tingPlayCardLis)
        {
            // Each playable card maps to its own converted list of winning cards in AllTingMjPai.
            CanHuCardInfo[] tingHuCardInfoList = tingBaseInfo.CanHuCardList;
            ArrayList huCardInfoList = convertTingMaJiangPaiList(tingHuCardInfoList);
            MaJiangPai tingPai = MaJiangPai.Convert(tingBaseInfo.CanPlayCard);
            allTingMjPai.add(tingPai, huCardInfoList);
            DebugManager.Log(" convertAllTingMjPai tingPai  " + MaJiangPai.Convert(tingPai) 
                + " huCardList.Count " + huCardInfoList.Count);
        }
        return allTingMjPai;
    }
}
