/*
 * Supplies the displayed online-player count: the cached server value plus 1000. Reading the count
 * also sends a new request when more than ten seconds have passed since the last refresh.
 */
using System;
using Eldeto.Common;

public class OnlineNumHelper
{
	private const int ONLINE_BASE_NUM = 1000;
	private static long s_Ticket = 0L;
	/// <summary>
	/// DateTime ticks are 100 ns, so 100,000,000 ticks is 10 seconds. Because s_Ticket starts at 0,
	/// the first read always sends a request.
	/// </summary>
	private const int SPAN_TICKET = 100000000;
	private static int s_OnlineNum = 0;
	
	public static int OnlineNum
	{
		get{
			return GetOnlineNum();
		}
	}
	
	protected static int GetOnlineNum()
	{
		int num = s_OnlineNum;
		// With no cached count, a random 0–9 is used. So a cached 0 shows 1000–1009, and a cached
		// 250 shows 1250.
		if(num<=0)
		{
			num = new System.Random().Next(10);
			DebugManager.Log("-----OnlineNumHelper----Random--num="+num);
		}
		if(DateTime.Now.Ticks - s_Ticket > SPAN_TICKET)
		{
			RequestOnlineNum();
			s_Ticket = DateTime.Now.Ticks;
		}
		num += ONLINE_BASE_NUM;
		return num;
	}
	
	protected static void RequestOnlineNum()
	{
		WPServer_Req_GameUser_Num msg = new WPServer_Req_GameUser_Num();
		msg.wGameID = GameMain.GAME_ID;
		HallModule.Singleton.SendMsg(msg, 100);
	}
	
	public static void HandleNumResponseMsg(WPServer_Resp_GameUser_Num numMsg)
	{
		DebugManager.Log("-----OnlineNumHelper----WPServer_Resp_GameUser_Num--num="+numMsg.wUserNum);
		if(numMsg.iRes == 0)
		{
			s_OnlineNum = numMsg.wUserNum;
			// A successful reply also resets the timer, which postpones the next request.
			s_Ticket = DateTime.Now.Ticks;
		}
	}
}
