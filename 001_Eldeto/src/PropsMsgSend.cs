 /*
  * Sends item requests to the hall. Send first gives each message to PropsTest.recevie, which may
  * dispatch locally built replies, then sends it through Props.hallModule with the argument 100.
  */
 using System.Net.Sockets;
using System.Security;
using UnityEngine;
using Mono.Xml;
using Eldeto.Common;
using System.Security.Cryptography;


class PropsMsgSend
{
	public static void Send(object obj)
	{
		PropsTest.recevie(obj);
		Props.hallModule.SendMsg(obj,100);
	}
	public static void SEND_MSG_USER_ITEM_REQ()
	{
		Send(new WPServer_UserItemReq());
	}
	public static void SEND_MSG_USE_ITEM_REQ(int itemid,int param1,int param2)
	{
		WPServer_UseItemReq req = new WPServer_UseItemReq();
		req.iItemID =itemid;
		req.iParam1 =param1;
		req.iParam2 =param2;
		Send(req);
		
	}
}
