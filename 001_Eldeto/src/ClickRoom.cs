/*
 * Drives entering a game room from the hall. EnterRoom records the room and asks CommModule to
 * enter it; in the hall scene it also starts a 30-second waiting animation whose expiry calls
 * timeOut. LoadGameScene then switches to the game scene, unless timeOut or stopEnter has set
 * cancelEnterRoom in the meantime. Error dialogs stack through dialogLevel, and jumpToHall returns
 * to the hall only once the stacked dialogs have been answered. The getServer overloads pick a
 * room id from the server list rows, and the fee helpers turn server fee data into pop-up
 * messages.
 */
using UnityEngine;
using System.Collections;
using Eldeto.Game.MaJiang.Base;
using Eldeto.Common;

public partial class ClickRoom
{

    /// <summary>
    /// Animation started by the last EnterRoom in the hall. showeComeInRoomError and LoadGameScene
    /// clear it, but stopEnter and StopAnimationOnly only end the animation and leave the field
    /// set.
    /// </summary>
    internal static EnterRoomAnimation enterRoomAnimationScript;

    public int m_server_id;
    public static int currentRoomID = 0;
    /// <summary>
    /// True when currentRoomID is listed as a CY_MONEY room, as decided by isGoldRoom.
    /// </summary>
    public static bool gold;
    /// <summary>
    /// Set by timeOut and stopEnter and reset by EnterRoom; LoadGameScene will not switch scenes
    /// while it is true.
    /// </summary>
    private static bool cancelEnterRoom = false;

    /// <summary>
    /// Depth of open error dialogs, two per dialog: showeComeInRoomError adds 2 and passes the
    /// level to the dialog, jumpToHall takes 2 off, and EnterRoom resets it to 0.
    /// </summary>
    private static int dialogLevel = 0;

    /// <summary>
    /// Score limits keyed by server id string and read by IsNotLimit; a server with no entry here
    /// has no limit.
    /// </summary>
    public static System.Collections.Hashtable scoreHashtable = new System.Collections.Hashtable();

    /// <summary>
    /// Fee per time unit saved by the last showRoomFeeRule and multiplied in showFee; it is 0 until
    /// showRoomFeeRule runs.
    /// </summary>
    private static short  OnlineTimeFee = 0;

    public static void EnterRoom(int serverID)
    {
        dialogLevel = 0;
        // 0 is what both getServer overloads return when no room fits, so it is treated as "no
        // room found".
        if (serverID == 0)
        {
            DebugManager.Log(" showeComeInRoomError Can not find wanted room ");
            ClickRoom.showeComeInRoomError(GameMain.Get("canNotFindRoom"));
            return;
        }

        
        DebugManager.Log(" devEnterRoom serverID　" + serverID);
        currentRoomID = serverID;
        gold = ClickRoom.isGoldRoom(currentRoomID);
        CommModule commModule = GameObject.Find("Camera").GetComponent<CommModule>();
        DebugManager.LogToFile("------EnterRoom---serverID=" + serverID);
        commModule.EnterRoom((ushort)currentRoomID);        
        // The waiting animation, and with it the time-out, is only armed in the hall scene.
        if (Application.loadedLevelName.Equals("hall"))
        {
            enterRoomAnimationScript =  EnterRoomAnimation.showEnterAnimation(30, ClickRoom.timeOut);
        }       
        
       

        // Cleared after the request goes out, so an earlier cancelled attempt does not block this
        // attempt's LoadGameScene.
        cancelEnterRoom = false;


    }

    /// <summary>
    /// Called by the animation once its 30 seconds run out. It marks the attempt cancelled so a
    /// late LoadGameScene does nothing, sends the room-left message, and shows an error whose
    /// answer goes to reLogin.
    /// </summary>
    internal static void timeOut()
    {
        cancelEnterRoom = true;

        DebugManager.Log(" showeComeInRoomError time_Out ");
        CommModule commModule = GameObject.Find("Camera").GetComponent<CommModule>();

        commModule.SendRoomLeft();

        ClickRoom.showeComeInRoomError(GameMain.Get("roomTimeOut"), reLogin);
    }

    /// <summary>
    /// Same cancel and room-left message as timeOut, but it ends the animation without showing a
    /// dialog.
    /// </summary>
    internal static void stopEnter()
    {
        cancelEnterRoom = true;
        DebugManager.Log(" stopEnter");
        CommModule commModule = GameObject.Find("Camera").GetComponent<CommModule>();
        if (enterRoomAnimationScript != null)
        {
            enterRoomAnimationScript.endAnimation();
        }
        commModule.SendRoomLeft();
    }

    /// <summary>
    /// Ends the animation but leaves the entry attempt and cancelEnterRoom untouched.
    /// </summary>
    public static void StopAnimationOnly()
    {
        if (enterRoomAnimationScript != null)
        {
            enterRoomAnimationScript.endAnimation();
        }
    }

    internal static void showeComeInRoomError(string str, DialogCanMulti.ClickDelegate jumpHandler)
    {
        ClickRoom.showeComeInRoomError(str, jumpHandler, true);
    }

    /// <summary>
    /// In the hall the animation is ended and a null handler stays null. Outside the hall a null
    /// handler becomes jumpToHall, so answering returns to the hall; comeInRoom prefixes the
    /// come_room_fail text.
    /// </summary>
    internal static void showeComeInRoomError(string str, DialogCanMulti.ClickDelegate jumpHandler, bool comeInRoom)
    {
        if (Application.loadedLevelName.Equals("hall"))
        {
            if (enterRoomAnimationScript != null)
            {
                enterRoomAnimationScript.endAnimation();
            }            
        }else if (jumpHandler == null)
        {
            jumpHandler = ClickRoom.jumpToHall;
        }
        // Each new dialog gets a level two above the previous one, e.g. two stacked errors get
        // levels 2 and 4.
        dialogLevel = dialogLevel + 2;
        DialogCanMulti ErrorDialog = new DialogCanMulti();
        string message = comeInRoom ? GameMain.Get("come_room_fail") + " " + str : str;
        ErrorDialog.Show(message, jumpHandler, dialogLevel);

        enterRoomAnimationScript = null;
        
    }

    /// <summary>
    /// Each answer lowers dialogLevel by 2, and the hall loads only on a positive answer once the
    /// level is back at 0. For example, with levels 2 and 4 open, the first answer leaves 2 and
    /// stays; the second reaches 0 and loads the hall.
    /// </summary>
    private static void jumpToHall(bool isok)
    {
        dialogLevel = dialogLevel - 2;
        DebugManager.Log("jumpToHall ");
        if (isok && !Application.loadedLevelName.Equals("hall"))
        {
            if(dialogLevel != 0)
            {
                return;
            }
            GameMain.LoadAppScenes("hall");            
        }
    }
    internal static void showeComeInRoomError(string str)
    {
        showeComeInRoomError(str, null);
    }

    internal static void showeComeInRoomError()
    {
        showeComeInRoomError(string.Empty);
    }

    /// <summary>
    /// Tells MaJiangGameModule to enter the game for currentRoomID, calls ShowOnesPai.unCoverMjPai
    /// and loads the game scene, then ends and clears the animation.
    /// </summary>
    internal static void LoadGameScene()
    {
        if (!cancelEnterRoom)
        {
            MaJiangGameModule.Instance.EnterGame(((ushort)currentRoomID));
			ShowOnesPai.unCoverMjPai ();
            GameMain.LoadAppScenes("game");
            if (enterRoomAnimationScript != null)
            {
                enterRoomAnimationScript.endAnimation();
                enterRoomAnimationScript = null;
            }
        }
        else
        {
            DebugManager.Log("  cannel enter room ,  not load Scene ");
        }
    }

    /// <summary>
    /// Scans HallLogic.serverlist rows (column 0 is the id, column 4 the money type); the result is
    /// true only if the room is listed as CY_MONEY, and false if the room is not found.
    /// </summary>
    private static bool isGoldRoom(int serverID)
    {
        ArrayList serverList = HallLogic.serverlist;
        foreach (string[] str in serverList)
        {
            if (serverID == int.Parse(str[0]))
            {
                ServerNode.EMoneyType eMoneyType = (ServerNode.EMoneyType)(int.Parse(str[4]));
                if (eMoneyType.Equals(ServerNode.EMoneyType.CY_MONEY))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Picks the first row of GameMain.serverList that has the wanted money type, whose score
    /// limits allow the player's Golden or Coin balance, and that is under 80% full; returns 0 when
    /// the list is empty or no row fits.
    /// </summary>
    public static ushort getServer(bool gold)
    {
        setServerLimit();
        long money;
        if (gold)
        {
            money = GameMain.CurrentUser.Golden;
        }
        else
        {
            money = GameMain.CurrentUser.Coin;
        }

        ArrayList roomList = GameMain.serverList;
        if (roomList == null || roomList.Count == 0)
        {
            Debug.LogError(" roomList == null || roomList.Count == 0 ");
            return 0;
        }
        foreach (string[] serverInfo in roomList)
        {
            string server_id = serverInfo[0];
            string server_name = serverInfo[1];
            int server_current_count = int.Parse(serverInfo[2]);
            int server_full_count = int.Parse(serverInfo[3]);

           ServerNode.EMoneyType eMoneyType = (ServerNode.EMoneyType)(int.Parse(serverInfo[4]));

            // Integer math: a full count of 100 gives a limit of 80, so 79 players pass and 80 do
            // not; a full count of 4 gives 16/5 = 3.
            if (isServer(gold, eMoneyType) && IsNotLimit(server_id, money) && server_current_count < (server_full_count * 4/5))
            {
                int roomId = (ushort)(int.Parse(server_id));
                Debug.Log(" come in room " + server_name + " roomID " + roomId);
                return (ushort)(int.Parse(server_id));
            }
        }
        return 0;
    }

    /// <summary>
    /// 根据gameType 获取serverID
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public static ushort getServer(int index)
    {
        // index must name an entry that iniGameTypeInfo has filled. Its server ids are tried in
        // order against the list rows, and the first under 95% of capacity wins, e.g. a capacity
        // of 100 admits up to 94 current players.
        ArrayList roomList = GameMain.serverList;
        string[] serverIDs = GameTypeInfoUtil.gameTypeInfos[index].serverIDs;
        if (roomList == null || roomList.Count == 0)
        {
            Debug.LogError(" roomList == null || roomList.Count == 0 ");
            return 0;
        }

        foreach (string id  in serverIDs )
        {
            foreach (string[] serverInfo in roomList)
            {
                string server_id = serverInfo[0];
                if (id.Equals(server_id))
                {
                    string server_name = serverInfo[1];
                    int server_current_count = int.Parse(serverInfo[2]);
                    int server_full_count = int.Parse(serverInfo[3]);                   

                    if (server_current_count < (server_full_count * 95/100))
                    {
                        int roomId = (ushort)(int.Parse(server_id));
                        Debug.Log(" come in room " + server_name + " roomID " + roomId);
                        return (ushort)(int.Parse(server_id));
                    }                    

                }
            }
        }
        return 0;
    }

    

    /// <summary>
    /// A server id missing from scoreHashtable has no limits.
    /// </summary>
    private static bool IsNotLimit(string id, long money)
    {
        if (scoreHashtable.ContainsKey(id))
        {
            ST_GameScoreLimit gameScoreLimit = (ST_GameScoreLimit)scoreHashtable[id];
            return IsNotLimit(gameScoreLimit, money);
        }
        return true;
    }

    /// <summary>
    /// A bound of 0 or below is off. With iLowLimit 1000 and iHighLimit 0, a balance of 500 is
    /// refused and any balance from 1000 up is allowed.
    /// </summary>
    private static bool IsNotLimit(ST_GameScoreLimit gameScoreLimit, long money)
    {
        if (gameScoreLimit.iLowLimit > 0 && gameScoreLimit.iLowLimit > money)
        {
            return false;
        }
        if (gameScoreLimit.iHighLimit > 0 && gameScoreLimit.iHighLimit < money)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// gold pairs with CY_MONEY and non-gold with CND_MONEY; any other money type never matches.
    /// </summary>
    public static bool isServer(bool gold, ServerNode.EMoneyType eMoneyType)
    {
        return (gold && (eMoneyType.Equals(ServerNode.EMoneyType.CY_MONEY))) || ((!gold) && (eMoneyType.Equals(ServerNode.EMoneyType.CND_MONEY)));
    }

    public static void showRoomFeeRule(WPServer_Hal_ServerInfo21 serverInfo)
    {
        // The fee is saved before any check, so a later showFee uses it even when no message is
        // shown here.
        OnlineTimeFee = serverInfo.sOnlineTimeFee;

        DebugManager.LogToFile("---showRoomFeeRule---begin--fGameFeePerSecond =" + serverInfo.fGameFeePerSecond 
            + "; sLowLimitOnlineTime =" + serverInfo.sLowLimitOnlineTime + "; byGameFeeMethod = " + serverInfo.byGameFeeMethod);

        if (serverInfo.sOnlineTimeFee == 0 || serverInfo.sLowLimitOnlineTime == 0)
        {
            DebugManager.LogToFile("---showRoomFeeRule----return---ServerInfo.sOnlineTimeFee == 0 ||ServerInfo.sLowLimitOnlineTime == 0" );
            return;
        }

        // Only fee methods 1 and 3 show the rule.
        if (serverInfo.byGameFeeMethod != 1 && serverInfo.byGameFeeMethod != 3)
        {
            return;
        }

        string rule = GameMain.Get("money_rule");
        string fee = string.Empty + serverInfo.sOnlineTimeFee;
        // Integer division, so 90 becomes 1 and 59 becomes 0.
        string minute = string.Empty + serverInfo.sLowLimitOnlineTime / (60);
        // The localized text holds aaa and bbb as placeholders for the fee and the minutes.
        rule = rule.Replace("aaa", fee);
        rule = rule.Replace("bbb", minute);
        DebugManager.LogToFile("---showRoomFeeRule---WPServer_Hal_ServerInfo21---info=" + rule);
        PopMessageUtil.showPopMessage(rule);
    }

    public static void showFee(short countTime)
    {
        // For example, countTime 3 with a stored fee of 50 gives 150, which replaces the literal
        // 2000 in the get_money text.
        long fee = countTime * OnlineTimeFee;

        string rule = GameMain.Get("get_money");
        string money = " " + fee;

        rule = rule.Replace("2000", money);

        PopMessageUtil.showPopMessage(rule);
    }

    /// <summary>
    /// Handles the answer to the time-out dialog: a positive answer drops the hall connection and
    /// goes to StartGame unless that scene is already loaded; a negative answer does nothing.
    /// </summary>
    internal static void reLogin(bool isok)
    {
        DebugManager.Log(" HandleMessage  reLogin");
        if (isok)
        {
            HallModule.Singleton.Disconnect();
            if (!Application.loadedLevelName.Equals("StartGame"))
            {
                GameMain.LoadScenes("StartGame");
            }
        }
    }

}
