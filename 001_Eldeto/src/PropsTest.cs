/*
 * Answers outgoing item requests inside the client. PropsMsgSend.Send passes each message to
 * recevie, which checks its runtime type. A pack request or a use-item request gets a matching
 * response built here, which is pushed into PropsMsgHandle.fakeMsg under the sub id its handler is
 * registered for. Other message types are ignored. A use result of 0 is followed by a bag update
 * that deletes the used item.
 */
using System.Net.Sockets;
using System;
using System.Collections.Generic;
using System.Security;
using UnityEngine;
using Mono.Xml;
using Eldeto.Common;
using System.Security.Cryptography;
class PropsTest:MonoBehaviour
{
	private const string TAG="PropsTest";
	void Update()
	{
	}
	/// <summary>
	/// Recives the fake data.
	/// </summary>
	/// <param name="obj">Object.</param>
	public static void recevie(object obj)
	{
		Type type = obj.GetType();
		if(type == typeof(WPServer_UserItemReq))
		{
			WPServer_UserItemReq msg = (WPServer_UserItemReq)obj;
			Props.Log(TAG,"请求包裹");
			SEND_MSG_USER_ITEM_RESP(msg.iReserved);
		}
		if(type == typeof(WPServer_UseItemReq))
		{
			WPServer_UseItemReq msg = (WPServer_UseItemReq)obj;
			Props.Log(TAG,"使用道具"+msg.iItemID);
			SEND_MSG_WPServer_UseItemResp(msg.iItemID);
		}
	}

	//------------------假消息
	public static void SEND_MSG_USER_ITEM_RESP(int uid)
	{
		WPServer_UserItemResp rep = new WPServer_UserItemResp();
		List<ItemData> items = new List<ItemData>();
		// Builds four items, i = 1 to 4. Item 1 has count 4, expiry 1000 and iSta 1; item 4 has
		// count 1, expiry 4000 and iSta 0.
		for(int i=1;i<5;i++)
		{
			ItemData data = new ItemData();
			data.iItemID=i;
			data.iItemNum=5-i;
			data.iExpireTime=i*1000;
			data.iSta=i%2;
			items.Add(data);
		}
		rep.Items=items;
		// Sub id 180 reaches HANDLE_MSG_USER_ITEM_RESP, which replaces Props.MyProps with this
		// list.
		PropsMsgHandle.fakeMsg(180,rep);
	}

	//------------------假消息
	public static void SEND_MSG_ITEM_CONFIG_INFO()
	{
		WPServer_ItemConfigInfo rep = new WPServer_ItemConfigInfo();
		List<ItemConfigData> items = new List<ItemConfigData>();
		for(int i=1;i<5;i++)
		{
			ItemConfigData data = new ItemConfigData();
			data.iItemID=i;
			data.ItemName="测试道具"+i;
			data.iUseType=1;
			items.Add(data);
		}
		rep.Items=items;
		// Sub id 177 reaches the item config handler, which replaces Props.ItemList.
		PropsMsgHandle.fakeMsg(177,rep);
	}

	//------------------假消息
	public static void SEND_MSG_WPServer_UseItemResp(int id)
	{
		WPServer_UseItemResp rep = new WPServer_UseItemResp();
		rep.iItemID=id;
		System.Random ran =new System.Random();
		// Next(0,2) returns 0 or 1, so the use succeeds or fails at random. The result is
		// dispatched before the bag update, so PropsUI sees it first.
		rep.iResult=ran.Next(0,2);
		PropsMsgHandle.fakeMsg(183,rep);
		if(rep.iResult==0)
		{
			SEND_MSG_WPServer_ItembagUpdate(id);
		}
	}
	//------------------假消息
	public static void SEND_MSG_WPServer_ItembagUpdate(int id)
	{
		WPServer_ItembagUpdate rep = new WPServer_ItembagUpdate();
		List<ItemUpdateData>  items = new List<ItemUpdateData>();
		ItemUpdateData data = new ItemUpdateData();
		data.byOpt=(byte)ItemUpdateType.ITEM_OPT_DEL;
		// The entry of the used item, looked up by its id.
		data.cItemData=Props.MyProps.Find(item => item.iItemID==id);
		items.Add(data);
		rep.Items=items;
		
		// Sub id 176 reaches the bag update handler, which removes the entry that matches both id
		// and iSta, then reloads the pack UI.
		PropsMsgHandle.fakeMsg(176,rep);
	}
}
