/*
 * Controls the hall screen. Awake hooks up the rewards coin callback and a debounced Escape
 * handler. The Start coroutine fills in the user's name, header sprite and coin label, asks the
 * hall for the current coin amount, re-enters a remembered game server, shows the online count,
 * then waits for the game type XML before drawing three room boards. Each frame, Update checks
 * whether the coin amount changed; if so it relabels the coin display and recomputes which boards
 * are locked, and after a quit is confirmed it counts down and quits. Room buttons compare the
 * coin amount with each game type's condition before entering.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Eldeto.Common;
using UnityEngine;

public class RootPanel : MonoBehaviour
{
	public enum Align
	{
		left,center,right
	}
	/// <summary>
	/// Each number display has eight digit slots, each 16 units wide; setAlign uses both values to
	/// shift numbers with fewer digits.
	/// </summary>
	public const int numberCount=8;
	public const int numberPicWidth = 16;

	private GameTypeInfoUtil.GameTypeInfo gameTypeInfo;
	private HallModule hall;
	private int m_Coin = 0;//玩家金币
	/// <summary>
	/// canQuit is set by the quit confirmations; Update then accumulates time until it reaches
	/// time1 and quits the application.
	/// </summary>
	public bool canQuit = false;
	public float time = 0;

	public UILabel CoinLabel;
	/// <summary>
	/// time1 is the quit delay in seconds. time2 counts seconds since the last accepted Escape
	/// press, and time3 is the minimum gap between accepted presses.
	/// </summary>
	public float time1 = 0.6f;
	public float time2 = 0;
	public float time3 = 0.2f;
	
	/// <summary>
	/// This flag is static, so the statistics money event is sent at most once per process, even if
	/// the panel is created again.
	/// </summary>
	private static bool hasAddMoneyEvent = false;
	
	void Awake ()
	{
	    // Lets the rewards module push coin refreshes into this panel's label.
	    RewardsModule.RefreshMoneyCallBack = new RefreshMoneyForRewards(this.RefreshCoin);	
		KeyEvent.Regist( new KeyEvent.ObjectKeyEvent( this.gameObject , KeyCode.Escape , delegate() 
		{
			// An Escape press within 0.2 seconds of the last accepted one is ignored; with time3
			// at 0.2, a second press 0.1 s later does nothing. The handler returns true either
			// way.
			if(time2>time3)
			{
				time2=0;
				GoBack();
			}
			return true;
		}));
	}

	void Update ()
	{
		time2+=Time.deltaTime;
		if (canQuit)
		{
			time += Time.deltaTime;
			if (time >= time1)
			{
				time = 0;
				canQuit = false;
				Application.Quit();
			}	
		}
		
		// Checks for coin changes every frame. Any code that sets CurrentUser.Coin, such as the
		// coin reply, is picked up here and copied into GameMain.Coin, the label and the board
		// locks.
		if( m_Coin != GameMain.CurrentUser.Coin)
		{
		    m_Coin = GameMain.CurrentUser.Coin;
            GameMain.Coin = GameMain.CurrentUser.Coin;
		    setCoin(GameMain.CurrentUser.Coin);
		    drawRoomStatus();
		    addMoneyEvent();
		}
	}
	
	private void addMoneyEvent()
	{
	    // The event is sent only for a positive coin balance.
	    if(!hasAddMoneyEvent && GameMain.CurrentUser.Coin>0)
	    {
	         StatisticsUtil.addUserMoneyEvent(GameMain.CurrentUser.Coin);
	         hasAddMoneyEvent = true;
	    }
	}
	
    private static void reLogin(bool isok)
    {
        // Loads StartGame only when the user confirms; a false answer leaves the current scene as
        // it is.
        if (isok)
        {
            //重新登陆
            GameMain.LoadScenes("StartGame");
        }
    }
    
    /// <summary>
    /// 金币数
    /// </summary>
    private void SendGetCoinRequest()
    {
        hall = GameMain.Hall;
        hall.GameId = GameMain.GAME_ID;
        // The handler is registered before the request is sent, so the reply has a receiver.
        hall.RegisterMsgHandler(this.UIhandleMessage,null,false);
        hall.SendGetJettonMoney();
        
    }
    
    //金币回调
    private bool UIhandleMessage(byte idMain, byte idSub, object obj)
    {
        DebugManager.Log("idMain:" + idMain + "==idSub:" + idSub);

        // Only sub-id 0x09 is handled. When iRes is 0, the amount is stored in CurrentUser.Coin
        // and the next Update redraws from it. Every other message, and a failed reply, returns
        // false.
        if (idSub == 0x09)     //WP_MSG_ID_GET_MONEY
        {
            WPServer_Res_JettonMoney msg = (WPServer_Res_JettonMoney)obj;
            DebugManager.Log("result ", msg.iRes);
            if (msg.iRes == 0)
            {
                DebugManager.Log("getCoinSuccess success ---GetCoinUIhandleMessage-- " + msg.iJettonMoney);		
				GameMain.CurrentUser.Coin =msg.iJettonMoney;
                return true;
            }
            else
            {
                DebugManager.Log("getCoinSuccess failed ");
            }
        }
        return false;
    }

    private IEnumerator Start()
    {
        DebugManager.Log("start---hall--RootPanel  ");
        TaskUtil.ShowNewTaskHint(GameObject.Find("taskHint"));
		TaskUtil.sendGetAllTaskDataMsg(GameMain.GAME_ID, (int)GameMain.CurrentUser.Uid);
        string name = GameMain.CurrentUser.Nickname;
        bool sex = GameMain.CurrentUser.Sex;
        // GameMain.Coin is copied into the user and into m_Coin before the first Update, so the
        // cached value is not mistaken for a change. SendGetCoinRequest then asks the server for
        // the current amount.
        GameMain.CurrentUser.Coin = GameMain.Coin;
        m_Coin = GameMain.CurrentUser.Coin;
        setCoin(m_Coin);
        SendGetCoinRequest();
        UILabel nameLabel = GameObject.Find("UserName").GetComponent<UILabel>();
        nameLabel.text = name;
        UISprite headerSprite = GameObject.Find("header").GetComponent<UISprite>();
        // Only a false Sex swaps the header to the female sprite; otherwise the scene's existing
        // sprite stays.
        if (!sex)
        {
            headerSprite.spriteName = "female";
        }
        
        // A remembered game server id sends the user straight back into that room. HandleMessage
        // clears the id when the continue-game reply succeeds.
        if(GameMain.GAME_SERVER_ID>0)
        {
            DebugManager.LogToFile("-----Hall--RootPanel---Auto EnterRoom---GameMain.GAME_SERVER_ID="+GameMain.GAME_SERVER_ID);
            ClickRoom.EnterRoom(GameMain.GAME_SERVER_ID);
        }
        
        setPlayUser(OnlineNumHelper.OnlineNum);
        
        drawMute();
        
        listRoomInfo();
        
        //请求房间数据成功
        yield return StartCoroutine(GameTypeInfoUtil.loadGameTypeXml());
        // This runs only after the coroutine above has finished loading the game type XML, so the
        // boards read filled-in data.
        drawBoardInfo();
        
        //如果不是游客，就不显示亮灯
        if(!GameMain.Username.StartsWith("GOLD"))
        {
            UISpriteAnimation spriteAnimation = GameObject.Find("setting").GetComponent<UISpriteAnimation>();
            Destroy(spriteAnimation);
        }
    }
    
    private void drawMute()
    {
        // Both branches set the child sprite and all three button states, so toggling IsQuiet
        // fully swaps the icons.
        UIImageButton imageButton = GameObject.Find("mute").GetComponent<UIImageButton>();
        if (GameMain.IsQuiet)
        {
            imageButton.GetComponentInChildren<UISprite>().spriteName = "muted";
            imageButton.normalSprite = "muted";
            imageButton.hoverSprite = "muted";
            imageButton.pressedSprite = "muted_s";
        }else
        {
            imageButton.GetComponentInChildren<UISprite>().spriteName = "mute";
            imageButton.normalSprite = "mute";
            imageButton.hoverSprite = "mute";
            imageButton.pressedSprite = "mute_s";
        }
    }
    
    private void clickFillInfo(bool isOK)
    {
        // Confirming opens the info-editing scene. Declining follows the same disconnect-and-quit
        // path as ClickBtnGoBack.
        if (isOK)
        {
            Register.isFromConnecting = false;
            GameMain.deleteRegisterSceneCacheData();
            //跳转到修改资料面板
            GameMain.LoadScenes("RegisterInfo");
        }
        else
        {
            HallModule.Singleton.Disconnect();
            if(Application.platform == RuntimePlatform.Android)
            {
                GameMain.closeService();
            }
            canQuit = true;
        }
    }


    /// <summary>
    ///设置玩家金币
    /// </summary>
    /// <param name="coin"></param>
    private void setCoin(long coin)
    {

        // Negative balances show as 0: -5 gives "0", and 1234 gives "1234".
        string coinString = coin < 0 ? "0" : coin.ToString();

        CoinLabel.text = coinString;

    }
    
    void RefreshCoin()
    {
	    // This does not update m_Coin, so if CurrentUser.Coin has changed, the next Update still
	    // detects it and redraws the board locks.
	    GameMain.Coin = GameMain.CurrentUser.Coin;
	    setCoin(GameMain.CurrentUser.Coin);
    }

    //列出房间
    private void listRoomInfo()
    {
        Debug.Log("list server HallLogic.serverlist.Count  " + HallLogic.serverlist.Count);
        // Each server entry needs at least five strings: id, name, users, max users and money
        // type. The last three go through int.Parse, which throws on non-numeric text. The values
        // are only logged.
        foreach (string[] server in HallLogic.serverlist)
        {
            string id = server[0];
            string serverName = server[1];
            int users = int.Parse(server[2]);
            int maxUsers = int.Parse(server[3]);
            ServerNode.EMoneyType moneyType = (ServerNode.EMoneyType)(int.Parse(server[4]));
            Debug.Log("list server   id " + id + " name " + serverName + " user " + users + " maxUser " + maxUsers + "  eMoneyType " + moneyType);
        }
    }

    private void HelpClick()
    {
        DebugManager.Log("help DebugManager.Log ");
        Help.Show();
    }
    private void Quit()
    {
        GoBack();
    }
    private void Recharge()
    {
        DebugManager.Log("recharge DebugManager.Log ");
        Mall.Show();
    }
    
    private void showTask()
    {
        TaskUtil.ShowTask();
    }
    
    private void Mute()
    {
        DebugManager.Log("Mute ");
        // Flips the global quiet flag, then redraws the button to match.
        GameMain.IsQuiet = !GameMain.IsQuiet;
        drawMute();
    }

    private void ComepleteInfo()
    {
        GameMain.readyToModifyInfoScene();
        DebugManager.Log("ConsummateInfo DebugManager.Log ");
    }

    private void GoBack()
    {
        //返回主页面或者退出游戏

        DebugManager.Log("GoBack DebugManager.Log ");
        // The dialog's answer is passed to ClickBtnGoBack.
        Dialog.Show(GameMain.Get("dialog_quitApp"), ClickBtnGoBack, "btn_quit", "btn_no");
    }

    private void Setting()
    {
        DebugManager.Log("Setting DebugManager.Log ");
        ComepleteInfo();
    }

    public static string getFixLengthString(int length, string input)
    {
        // Cuts input to at most length characters: ("abcdef", 3) gives "abc", and shorter strings
        // come back unchanged. A null input throws when Length is read.
        int len = input.Length;
        if (len > length)
        {
            input = input.Substring(0, length);
        }
        return input;
    }

    //如果不是游客，退出登陆
    public void ClickBtnGoBack(bool isOK)
    {
        // Disconnects from the hall, closes the service on Android, then sets canQuit so Update
        // quits 0.6 seconds later.
        if (isOK)
        {
            HallModule.Singleton.Disconnect();
            if(Application.platform == RuntimePlatform.Android)
            {
                GameMain.closeService();
            }
            canQuit = true;
        }
        else
        {
            DebugManager.Log("cancel quit app");
        }
    }

    private void RoomClick1()
    {
        // Room buttons 1–3 map to game type indices 0–2; the statistics label uses the one-based
        // number.
        RoomClick(0);
        StatisticsUtil.addRoomEvent("1");
    }

    private void RoomClick2()
    {
        RoomClick(1);
        StatisticsUtil.addRoomEvent("2");
    }

    private void RoomClick3()
    {
        RoomClick(2);
        StatisticsUtil.addRoomEvent("3");
    }

    private void RoomClick(int index)
    {
        //需要先判断是否金币足够
        int condition = GameTypeInfoUtil.gameTypeInfos[index].condition;
		DebugManager.Log("RoomClick method "+GameMain.CurrentUser.Coin+" "+condition+" "+index);
        // condition is counted in units of 10,000 coins: condition 5 needs 50,000, so a balance of
        // 49,999 plays the sound and shows the low-money dialog. setStatus uses the same threshold
        // to lock the board.
        if (GameMain.Coin < condition * 10000)
        {
			SoundManager.Play("11-0-0-12", SoundType.EFFECT);
            Dialog.Show(GameMain.Get("fewmoney"),null,true);
        }
        else
        {
            ushort gameServerId = ClickRoom.getServer(index);
            ClickRoom.EnterRoom(gameServerId);
        }
    }

    internal static void setPlayUser(int realNumber)
    {
        // Looks up the label by name on every call. HandleMessage also calls this with
        // OnlineNumHelper.OnlineNum when a count reply arrives.
        UILabel onlinePlayerLabel = GameObject.Find("OnlinePlayer").GetComponent<UILabel>();

        onlinePlayerLabel.text = realNumber.ToString();
    }

    private void drawBoardInfo()
    {
        // On a network error, the boards are left undrawn.
        if(GameTypeInfoUtil.netError)
        {
            return;
        }
        GameTypeInfoUtil.iniGameTypeInfo();
         // Board objects g1, g2 and g3 show game type indices 0, 1 and 2.
         setBorad(GameObject.Find("g1"),0);
         setBorad(GameObject.Find("g2"),1);
         setBorad(GameObject.Find("g3"),2);
    }


    private void setBorad(GameObject boardObject,int index)
    {
        GameTypeInfoUtil.GameTypeInfo[] gameTypeInfos = GameTypeInfoUtil.getGameTypeInfo();
        // Each board shows three numbers: the coin condition, the fee and the base score, placed
        // at the matching rows of position.
        int[] paramNumbers = new int[] {
            gameTypeInfos[index].condition,gameTypeInfos[index].fee,gameTypeInfos[index].baseScore        
        };
        int[,] position = new int[,] { {-28,-31},{14,-52},{14,-74}};
        // The prefab is loaded once per board and instantiated three times.
        GameObject prefabNumberResource = (GameObject)Resources.Load("Prefabs/hall/number"); ;
        for (int i = 0; i < 3;i++ )
        {
            GameObject numberObject = (GameObject)GameObject.Instantiate(prefabNumberResource);
            numberObject.transform.parent = boardObject.transform;
            numberObject.transform.localScale = prefabNumberResource.transform.localScale; 
            numberObject.transform.localPosition = new Vector3(position[i,0], position[i,1], 0);
            setNumber(numberObject, paramNumbers[i]);
            
            // Only the first number is centered (1 maps to Align.center); the other two use left
            // alignment, which applies no shift.
            int align = i==0?1:0;
            Align alignType = (Align)align;
            setAlign(numberObject,paramNumbers[i],alignType);
        }

        UISprite statusSprite = boardObject.transform.FindChild("label").GetComponent<UISprite>();
        // Any status other than empty or normal shows the full sprite.
        if (gameTypeInfos[index].status.Equals(GameTypeInfoUtil.Status.empty))
        {
            statusSprite.spriteName = "empty";
        }
        else if (gameTypeInfos[index].status.Equals(GameTypeInfoUtil.Status.normal))
        {
            statusSprite.spriteName = "normal";
        }
        else
        {
            statusSprite.spriteName = "full";
        }


        int condition = GameTypeInfoUtil.gameTypeInfos[index].condition;
        setStatus(condition, boardObject);
    }

    private void drawRoomStatus()
    {
        // Until the game type XML has loaded there is no condition to compare against, so coin
        // changes skip this redraw.
        if(GameTypeInfoUtil.gameTypeInfos==null)
        {
            return;
        }
        // Assumes three game type entries and board objects named g1 to g3.
        for (int i = 0; i < 3; i++)
        {
            string number = (i + 1) + "";
            GameObject boardObject = GameObject.Find("g" + number);
            int condition = GameTypeInfoUtil.gameTypeInfos[i].condition;
            
            setStatus(condition, boardObject);

        }
    }

    private static void setStatus(int condition, GameObject boardObject)
    {

        GameObject boardsGameObject = boardObject.transform.FindChild("boards").gameObject;
        Board board = boardObject.transform.FindChild("button").GetComponent<Board>();

        // Below condition × 10,000 coins, the overlay is shown and the button disabled; at or
        // above it, the overlay is hidden and the button enabled.
        if (GameMain.Coin < condition * 10000)
        {
            boardsGameObject.SetActive(true);
            board.Enable = false;
        }
        else
        {
            boardsGameObject.SetActive(false);
            board.Enable = true;
        }
    }

    /// <summary>
    /// 设置图片的对齐方式
    /// </summary>
    /// <param name="numberObject"></param>
    /// <param name="alignType"></param>
    private void setAlign(GameObject numberObject,int number, Align alignType)
    {
        // Each missing digit leaves 16 units free. For 12345 (5 digits), freeWidth is (8−5)×16 =
        // 48, so center shifts it 24 and right shifts it 48. A number longer than eight characters
        // gives a negative width and no shift.
        int freeWidth = (numberCount - number.ToString().Length) * numberPicWidth;
        int xOffset = 0;
        if (alignType == Align.center)
        {
            DebugManager.Log(" setAlign center " + xOffset);
            xOffset = freeWidth / 2;
        }
        else if (alignType == Align.right)
        {
            xOffset = freeWidth;
        }
        if (xOffset > 0)
        {
            DebugManager.Log(" setAlign " + xOffset);
            numberObject.transform.localPosition = new Vector3(numberObject.transform.localPosition.x + xOffset,
                numberObject.transform.localPosition.y, numberObject.transform.localPosition.z);
        }
    }

    /// <summary>
    /// 设置数字的图片
    /// </summary>
    /// <param name="number"></param>
    private void setNumber(GameObject numberObject, int number)
    {
        DebugManager.Log(" setNumber " + number);
        string numberStr = number.ToString();

        // Slot n(i+1) shows the i-th character while the number is at least 10^i, so digits fill
        // from n1 in reading order: 305 shows 3, 0, 5 in n1–n3 and hides n4–n8. Zero shows "0" in
        // n1 only, and a negative number hides every slot. Hidden slots are never re-enabled; each
        // board instantiates fresh number objects.
        for (int i = 0; i < numberCount;i++ )
        {
            Transform numberChild = numberObject.transform.FindChild("n"+(i+1));
            if ((number==0 && i == 0) || number >= Math.Pow(10,i))
            {
                numberChild.GetComponent<UISprite>().spriteName = numberStr[i] + "";
                numberChild.GetComponent<UISprite>().MakePixelPerfect();
            }
            else
            {
                numberChild.gameObject.SetActive(false);
            }
        }
    }

}
