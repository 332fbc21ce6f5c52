/*
 * Dispatches hall messages about items. recive builds, once, a table from sub id to handler, keeps
 * the PropsHandleProxy and registers reciveMsg with the HallModule. reciveMsg returns false for
 * any other main id, or for a sub id with no handler; otherwise it returns the handler's result,
 * and every handler returns true. Config and inventory handlers rewrite the static collections on
 * Props (ItemList, EffectList, MyProps, UserEffect). The other handlers turn the message into a
 * PropsRepData and pass it to the proxy. fakeMsg goes through the same dispatch, so recive must
 * have run first, or _map is still null.
 */
using System.Net.Sockets;
using System;
using System.Collections.Generic;
using System.Security;
using UnityEngine;
using Mono.Xml;
using Eldeto.Common;

/*
处理服务器推送消息
*/
class PropsMsgHandle
{
	private const string TAG="PropsMsgHandle";

	/*register msg*/
	private const  byte mainId= Pub.MAIN_CLT2HALL;

	private delegate bool msgHandleProxy(object obj);
	
	/// <summary>
	/// Null until the first recive call. Because init uses Add, the guard in recive keeps the table
	/// from being built twice.
	/// </summary>
	private static Dictionary<byte,msgHandleProxy> _map=null;
		
	/// <summary>
	/// Replaced on every recive call. The forwarding handlers call it directly, so it must be set
	/// before those messages arrive.
	/// </summary>
	private static PropsHandleProxy _proxy;
	private static void init()
	{
		_map= new Dictionary<byte,msgHandleProxy>();
		_map.Add(176,HANDLE_MSG_ITEMBAG_UPDATE);
		_map.Add(177,HANDLE_MSG_ITEM_CONFIG_INFO);
		_map.Add(178,HANDLE_MSG_ITEMEFFECT_CONFIG_INFO);
		_map.Add(180,HANDLE_MSG_USER_ITEM_RESP);
		_map.Add(181,HANDLE_MSG_USER_EFFECT_LEST);
		_map.Add(183,HANDLE_MSG_USE_ITEM_RESP);
		_map.Add(185,HANDLE_MSG_SAY_ICON_RESP);
		_map.Add(186,HANDLE_MSG_SAY_ICON);
		_map.Add(188,HANDLE_MSG_ITEM_KICK_USER_RESP);
		_map.Add(189,HANDLE_MSG_ITEM_ACTION_RESP);
		_map.Add(190,HANDLE_MSG_HALL_USERLEFTROOM_EX);
	}
	public static void fakeMsg(byte idSub,object obj)
	{
		reciveMsg(mainId,idSub,obj);
	}

	public static void recive(HallModule hall,PropsHandleProxy proxy)
	{
		if(_map==null)init();
		_proxy = proxy;
		hall.RegisterMsgHandler(reciveMsg,null,true);
	}
	private static bool reciveMsg(byte idMain,byte idSub,object obj)
	{
		if(idMain!=mainId || !_map.ContainsKey(idSub))return false;
		return _map[idSub](obj);
	}
	private static bool HANDLE_MSG_ITEM_CONFIG_INFO(object obj)
	{
		WPServer_ItemConfigInfo conf = (WPServer_ItemConfigInfo)obj;
		// The table is cleared first, so each config message fully replaces the old one. A
		// repeated iItemID within one message makes Dictionary.Add throw.
		Props.ItemList.Clear();
		foreach(ItemConfigData item in conf.Items)
		{
			Props.ItemList.Add(item.iItemID,item);
		}
		return true;
	}
	private static bool HANDLE_MSG_ITEMEFFECT_CONFIG_INFO(object obj)
	{
		WPServer_ItemEffectConfigInfo conf = (WPServer_ItemEffectConfigInfo )obj;
		Props.EffectList.Clear();
		foreach(ItemEffect item in conf.Items)
		{
			Props.EffectList.Add(item.iEffectID,item);
		}
		return true;
	}
	private static bool HANDLE_MSG_USER_ITEM_RESP(object obj)
	{
		WPServer_UserItemResp rep = (WPServer_UserItemResp)obj;
		// The message's list becomes MyProps itself, so later bag updates edit this list in place.
		Props.MyProps= rep.Items;
		return true;
	}
	private static bool HANDLE_MSG_USER_EFFECT_LEST(object obj)
	{
		WPServer_UserEffectList conf = (WPServer_UserEffectList )obj;
		// All effect ids of the user's items are flattened into one list. Items with effects [5]
		// and [6,7] give [5,6,7]. The lookup in ItemList needs the item config to have arrived
		// first, or the indexer throws.
		List<int> l=new List<int>();
		foreach(ItemData itemdata in conf.Items)
		{
			int[] ids=Props.ItemList[itemdata.iItemID].EffectIDs;
			foreach(int id in ids)
			{
				l.Add(id);
			}
		}
		// Each message replaces the whole effect list of that user.
		if(Props.UserEffect.ContainsKey(conf.dwUserID))
		{
			Props.UserEffect[conf.dwUserID]=l;
		}
		else
		{
			Props.UserEffect.Add(conf.dwUserID,l);
		}
		return true;
	}
	private static bool HANDLE_MSG_ITEM_ACTION_RESP(object obj)
	{
		return true;
	}

	private static bool HANDLE_MSG_ITEMBAG_UPDATE(object obj)
	{
		WPServer_ItembagUpdate rep = (WPServer_ItembagUpdate )obj;
		foreach(ItemUpdateData item in rep.Items)
		{
			// byOpt values that match no case are skipped without error.
			switch(item.byOpt)
			{
			case (byte)ItemUpdateType.ITEM_OPT_ADD:
				Props.MyProps.Add(item.cItemData);
				break;
			case (byte)ItemUpdateType.ITEM_OPT_DEL:
				// The scan records the last entry that matches both iItemID and iSta. Removal
				// waits until after the foreach, because changing the list during enumeration
				// would throw, and at most one entry is removed.
				int index=-1;
				foreach(ItemData data in Props.MyProps)
				{
					if(data.iItemID==item.cItemData.iItemID&&data.iSta==item.cItemData.iSta)
					{
						index=Props.MyProps.IndexOf(data);
					}
				}
				if(index!=-1)
				{
					Props.MyProps.RemoveAt(index);
				}
				break;
			case (byte)ItemUpdateType.ITEM_OPT_UPDATE:
				foreach(ItemData data in Props.MyProps)
				{
					if(data.iItemID==item.cItemData.iItemID&&data.iSta==item.cItemData.iSta)
					{
						// The break right after the assignment leaves the foreach before the
						// enumerator notices the changed list, so only the first match is
						// replaced.
						Props.MyProps[Props.MyProps.IndexOf(data)]=item.cItemData;
						break;
					}
				}
				break;
			}
		}
		// The pack is rebuilt once after all updates are applied; reLoadPack returns at once if no
		// mall window exists.
		PropsUI.reLoadPack();
		return true;
	}
	
	private static bool HANDLE_MSG_USE_ITEM_RESP(object obj)
	{
		PropsRepData data=new PropsRepUseResult().MsgToObj(obj);
		// A use result goes both to PropsUI, which shows a dialog on failure, and to the proxy.
		PropsUI.handleMsg(obj);
		_proxy(data);
		return true;
	}
	private static bool HANDLE_MSG_ITEM_KICK_USER_RESP(object obj)
	{
		PropsRepData data=new PropsRepKick().MsgToObj(obj);
		_proxy(data);
		return true;
	}
	private static bool HANDLE_MSG_HALL_USERLEFTROOM_EX(object obj)
	{
		PropsRepData data=new PropsRepLeftRoom().MsgToObj(obj);
		_proxy(data);
		return true;
	}

	
	private static bool HANDLE_MSG_SAY_ICON(object obj)
	{
		PropsRepData data=new PropsRepFace().MsgToObj(obj);
		_proxy(data);
		return true;
	}
	private static bool HANDLE_MSG_SAY_ICON_RESP(object obj)
	{
		return true;
	}
}
