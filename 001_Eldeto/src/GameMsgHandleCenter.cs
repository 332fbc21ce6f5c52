/*
 * Routes every message from the communication queue while the mahjong table is open. Init records
 * how many messages were already queued and fills a table that maps game message ids to their
 * handlers; the table is built once and kept. ReceiveAllMsgs sorts each item by main and sub code.
 * Hall messages such as chat, prepare time, notices and disconnects are handled directly, and game
 * messages are decoded by MaJiangGameModule and passed to the mapped handler. The handlers kept
 * here manage offline reconnection, game state changes and the seat name list used by the results
 * screen.
 */
using System.Collections.Generic;
using Eldeto.Game.MaJiang.Base;
using Eldeto.Common;
using UnityEngine;

public class GameMsgHandleCenter
{
    private delegate void HandleMjMsg(MsgBase msg);

    private const int PER_MAX_NUM = 50;

    /// <summary>
    /// Keys are message ids; an id with no entry is decoded but then ignored.
    /// </summary>
    private static Dictionary<uint, HandleMjMsg> s_HandlerMap;
    /// <summary>
    /// Counts the messages queued before Init. With 2 queued, the first two items bring it to 1 and
    /// then 0, the third brings it to -1, and it stays there.
    /// </summary>
    private static int s_HallMsgsNum; 

    public static void Init()
    {
        // Taken on every Init, so each visit to the table counts again from its own queue length.
        s_HallMsgsNum = CommModule.m_queue.Count;

        OfflineReComeIn.OpFlag = MjBaseDef.MJ_GRABTYPE_NULL;

        RewardsModule.RefreshMoneyCallBack = new RefreshMoneyForRewards(UserHeaderUtil.RefreshMyHeadMoney);
        // The map survives across Init calls, so each id is added only once.
        if (s_HandlerMap == null)
        {
            s_HandlerMap = new Dictionary<uint, HandleMjMsg>(DictionaryUIntKeyComparer.Instance);
            s_HandlerMap.Add((uint)MessageCommand.MAJIANGGAME_OPERATE_FLAG, HandleMsgMjOperFlag);
            s_HandlerMap.Add((uint)MessageCommand.MJ_RESULT_FLOWERPIG, MessageUtil.HandleMsgFlowerPig);
            s_HandlerMap.Add((uint)MessageCommand.GAME_USER_READY, MessageUtil.HandleMsgUserReady);
            s_HandlerMap.Add((uint)MessageCommand.GAME_PLAY_BANKER_INFO, MessageUtil.HandleMsgBanker);

            s_HandlerMap.Add((uint)MessageCommand.GAME_BEGIN, MessageUtil.HandleMsgGameBegin2);
            s_HandlerMap.Add((uint)MessageCommand.MAJIANGGAME_DICE, MessageUtil.HandleMsgMjDice);

            s_HandlerMap.Add((uint)MessageCommand.GAME_INFORM_TING, MessageUtil.HandleMsgChaTing);
            s_HandlerMap.Add((uint)MessageCommand.MJ_RESULT_OUTCARD_INFORM_TING, MessageUtil.HandleMsgChaTingWhenPlayCard);
			
            s_HandlerMap.Add((uint)MessageCommand.MJ_RESULT_WIN, MessageUtil.HandleMsgUserHu);
            s_HandlerMap.Add((uint)MessageCommand.MJ_RESULT_WIN_CARD, MessageUtil.HandleMsgHuCardInfo);
            s_HandlerMap.Add((uint)MessageCommand.MAJIANGGAME_SEND_CARD, PaiOperation.HandleMsgMjDealCards);//发牌
            s_HandlerMap.Add((uint)MessageCommand.GAME_SET_TURN, PaiOperation.HandleMsgGameSetTurn);//设置当前操作者
            s_HandlerMap.Add((uint)MessageCommand.MAJIANGGAME_GET_CARD, PaiOperation.HandleMsgMjNewCard);//新牌
            s_HandlerMap.Add((uint)MessageCommand.MAJIANGGAME_PLAY_CARD, PaiOperation.HandlePlayCardMsg);
            s_HandlerMap.Add((uint)MessageCommand.MAJIANGGAME_PLAY_GRAB, PaiOperation.HandleMsgMjPlayGrab);

			s_HandlerMap.Add((uint)MessageCommand.MJ_RESULT_SHOW_HAND_CARD, PaiOperation.HandleMsgCheckHandCards);
            s_HandlerMap.Add((uint)MessageCommand.MJ_RESULT_DIS_REQ, PaiOperation.HandleMsgChooseCards);
			s_HandlerMap.Add((uint)MessageCommand.MJ_RESULT_DICHAGE, PaiOperation.HandleMsgDiceChangeCard);
            s_HandlerMap.Add((uint)MessageCommand.MJ_RESULT_CHANGE_CARD_BEN, PaiOperation.HandelMsgShowChangeCard);
			
            s_HandlerMap.Add((uint)MessageCommand.MJ_RESULT_BURY, TopBar.HandleMsgShowWallNum);
			
			s_HandlerMap.Add((uint)MessageCommand.MAJIANGGAME_TRUST, TopBar.HandleMsgTrustBtn);

            s_HandlerMap.Add((uint)MessageCommand.NN_GAME_SET_PRICE_REQUEST, ScoreSetting.HandleMsgRequstBaseScoreSetting);
            s_HandlerMap.Add((uint)MessageCommand.NN_GAME_SET_PRICE_WAIT, ScoreSetting.HandleMsgWaitBaseScoreSetting);
            s_HandlerMap.Add((uint)MessageCommand.NN_GAME_SET_PRICE_USER, ScoreSetting.HandleMsgUserScoreSetting);

            s_HandlerMap.Add((uint)MessageCommand.GAME_PLAY_SET_PRICE, ScoreSetting.HandleMsgBaseScore);

            s_HandlerMap.Add((uint)MessageCommand.MJ_RESULT_RESULT, Count.HandleMsgMjGameResult);

            s_HandlerMap.Add((uint)MessageCommand.GAME_SET_STATE, HandleMsgGameState);
            s_HandlerMap.Add((uint)MessageCommand.MJ_RESULT_NICKNAME, HandleMsgUserName);
			
            s_HandlerMap.Add((uint)MessageCommand.MJ_INFORM_HEAP_CARD_NUM, OfflineReComeIn.HandleMsgMjExtendInfo);
			s_HandlerMap.Add((uint)MessageCommand.MJ_RESULT_GET_PLAY_CARD_INFO, OfflineReComeIn.HandlePlayCardInfoMsg);
			
            s_HandlerMap.Add((uint)MessageCommand.MJ_RESULT_CHOSE_CARD, OfflineReComeIn.HandleChange3CardsMsg);
        }
    }

    /// <summary>
    /// Seat names from the server, indexed by seat; null until a name message arrives and again
    /// after a Begin state.
    /// </summary>
    public static string[] Name4List = null;

    public static bool ReceiveAllMsgs(MsgItem item)
    {

        // While offline, false is returned for every item and nothing is handled.
        if (MaJiangGameModule.Instance.IsOffline)
        {
            return false;
        }

        if (s_HallMsgsNum >= 0)
        {
            s_HallMsgsNum--;
        }

        if (item.idMain == Pub.MAIN_UI_MSG)
        {
			// UI messages among the ones queued before Init are returned as true without being
			// acted on.
			if(s_HallMsgsNum >= 0){
				return true;
			}
            if (item.idSub == Pub.SUB_UI_HEART_MISSED)
            {
                // A heart-missed item is marked offline only when its IsError is set; the item
                // counts as handled either way.
                SCMDisconnectOrHeartMissed scmDisConnect = (SCMDisconnectOrHeartMissed)item.msg;
                if (scmDisConnect.IsError)
                {
                    MaJiangGameModule.Instance.IsOffline = true;
                    UserHeaderUtil.showOffLineDialog();
                }
                return true;
            }
            return false;
        }

        if (item.idMain == Pub.MAIN_CLT2HALL)
        {
            if (item.idSub == MainMessageCode.GAME_PLAY_TIP_TIME)
            {
                MaJiangGameModule.Instance.HandlePrepareTimeMsg((WPServer_Hal_PropertyEX)item.msg);
                return true;
            }

            if (item.idSub == MainMessageCode.POP_NOTICE_MSG)
            {
				// Like UI messages, a notice among the early queued ones is returned as true and
				// ignored; a later one puts the game offline.
				if(s_HallMsgsNum >= 0){
					return true;
				}
                MaJiangGameModule.Instance.IsOffline = true;
                UserHeaderUtil.showOffLineDialog();
                return true;
            }
            
            if (item.idSub == (uint)MessageCommand.HALL_USERCHAT)
            {

                Chat.HandleChatMsg((WPServer_HALL_UserChat)item.msg);
                return true;//------------------------------------不退出
            }
            bool isChangeAccpted = false;
            // A desk change in progress gets the message first; the common handler runs only if
            // the desk change does not accept it.
            if (ChangeDesk.CurrentInstance != null && ChangeDesk.CurrentInstance.IsDoing)
            {
                isChangeAccpted = ChangeDesk.CurrentInstance.HandleMsg(item.msg);
            }
            if (!isChangeAccpted)
            {
                MessageUtil.HandleCommonMsg(item.msg);
            }
            return true;
        }

        if (item.idMain == (uint)MsgMainCode.MSG_MAIN_CODE_GAME && item.idSub == (uint)MsgSubCode.MSG_SUB_CODE_GAME)
        {
            // The game module decodes the raw item; a null result or an unmapped id still returns
            // true.
            MsgBase msg = MaJiangGameModule.Instance.HandleMaJiangMsg(item);
            if (msg != null && s_HandlerMap.ContainsKey(msg.MsgId))
            {
                s_HandlerMap[msg.MsgId](msg);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// On the first operation flag after an offline rejoin, a pending flag is cleared and any
    /// played card is replayed: kept in OfflineReComeIn.PlayCard if the local hand is missing or
    /// empty, otherwise moved out of the hand as a drawn card. The flag then goes to the common
    /// handler in every case.
    /// </summary>
    private static void HandleMsgMjOperFlag(MsgBase msg)
    {
        MsgMjOperFlag opFlag = (MsgMjOperFlag)msg;
        if (GameMain.IsOfflineReIn)
        {
            GameMain.IsOfflineReIn = false;


            if (OfflineReComeIn.OpFlag > 0)
            {
                List<MaJiangPai> pai = null;
                try
                {
                    // Any exception while reading the local hand, for example before the hand is
                    // built, counts as having no hand.
                    pai = GamingData.CardPlayers[(int)((byte)GamingData.CurrentIdx)].pai.shouzhong.MjList;
                }
                catch
                {
                    pai = null;
                }
                OfflineReComeIn.OpFlag = MjBaseDef.MJ_GRABTYPE_NULL;
                if ((opFlag.Flag & MjBaseDef.MJ_GRABTYPE_PLAYCARD) > 0 && opFlag.PlayedCard != MjUICardType.NULL)
                {
                    if (pai == null || pai.Count == 0)
                    {
                        OfflineReComeIn.PlayCard = opFlag.PlayedCard;
                    }
                    else
                    {
                        PaiOperation.MoveFromMjListAsMoPai(opFlag.PlayedCard, GamingData.CurrentIdx);
                    }
                }
            }
        }
        MessageUtil.HandleMsgMjOperFlag(opFlag);
    }
    private static void HandleMsgGameState(MsgBase msg)
    {
        MsgGameState stateMsg = msg as MsgGameState;

         // The change-three-cards state is shown as dealing; states up to play are applied
         // directly.
         if (stateMsg.GameState == MjGameStateType.Change3Cards)
        {
            MaJiangGameModule.Instance.SetGameState(MjGameStateType.DealBaseCard);
        }
         else if (stateMsg.GameState <= MjGameStateType.PlayCard)
        {
            // The pig check is added to the scene only when play first starts, not on a repeated
            // PlayCard state.
            if (stateMsg.GameState == MjGameStateType.PlayCard && MaJiangGameModule.Instance.GameState != MjGameStateType.PlayCard)
            {
                PigForceCheck.AppendToScene();
            }
            MaJiangGameModule.Instance.SetGameState(stateMsg.GameState);
        }

        if (stateMsg.GameState == MjGameStateType.Begin)
        {
            // Clearing the names makes the results screen fall back to player nicknames until a
            // new name message arrives.
            Name4List = null;
        }
    }

    private static void HandleMsgUserName(MsgBase msg)
    {
        //此处是由离线重连照成重复发送的
        GameMain.IsOfflineReIn = false;
        MsgUserName userNames = msg as MsgUserName;
        Name4List = new string[4];

        // Seat index i is cast to SitDirection to read that seat's name from the message.
        for (int i = 0; i < 4; i++)
        {
            Name4List[i] = userNames[(SitDirection)((byte)i)];
        }
    }
}
