/*
 * Converts between WPServer messages and the PropsReqData and PropsRepData objects. Each Req class
 * copies its public fields into a new request message in ObjToMsg. Each Rep class casts the
 * incoming message to the type it expects in MsgToObj, copies the fields out and returns itself.
 * type() on every class returns a fixed PropsOpType tag for its operation. A message of the wrong
 * type makes the cast throw InvalidCastException.
 */
using System.Net.Sockets;
using System.Security;
using UnityEngine;
using Mono.Xml;
using Eldeto.Common;
using System.Security.Cryptography;


/// <summary>
///  发送表情req
/// </summary>
public class PropsReqFace : PropsReqData
{
	public int iconmainid;
	public int iconsubid;
	
	public PropsOpType type()
	{
		return PropsOpType.FacePackReq;
	}
	public object ObjToMsg()
	{
		WPServer_SayIconReq req = new WPServer_SayIconReq();
		req.iIconMainID = iconmainid;
		req.iIconSubID = iconsubid;
		return req;
	}
}
/// <summary>
/// 接收到表情消息
/// </summary>
public class PropsRepFace : PropsRepData
{
	public uint uid;
	public int iconmainid;
	public int iconsubid;
	public PropsOpType type()
	{
		return PropsOpType.FacePackRep;
	}
	/// <summary>
	/// Returning this lets a caller create and fill the object in one expression, as in new
	/// PropsRepFace().MsgToObj(msg).
	/// </summary>
	public PropsRepData MsgToObj(object obj)
	{
		WPServer_SayIcon response = (WPServer_SayIcon)obj;
		uid = response.dwUserID;
		iconmainid = response.iIconMainID;
		iconsubid = response.iIconSubID;
		return this;
	}
}
/// <summary>
/// 发送踢人请求
/// </summary>
public class PropsReqKick : PropsReqData
{
	public uint targetid;
	public int reserved;
	public PropsOpType type()
	{
		return PropsOpType.KickuserReq;
	}
	public object ObjToMsg()
	{
		WPServer_ItemKickUserReq req = new WPServer_ItemKickUserReq();
		req.iTargetUserID = targetid;
		req.iReserved = reserved;
		return req;
	}
}
/// <summary>
/// 收到踢人响应
/// </summary>
public class PropsRepKick : PropsRepData
{
	public uint targetid;
	public int result;
	public PropsOpType type()
	{
		return PropsOpType.KickUserRep;
	}
	/// <summary>
	/// Fills this instance in place, so a new instance is needed for each message; PropsMsgHandle
	/// creates one for each message.
	/// </summary>
	public PropsRepData MsgToObj(object obj)
	{
		WPServer_ItemKickUserResp response = (WPServer_ItemKickUserResp)obj;
		targetid = response.iTargetUserID;
		result = response.iResult;
		return this;
	}
}
/// <summary>
/// 收到用户离开房间消息
/// </summary>
public class PropsRepLeftRoom : PropsRepData
{
	public uint uid;
	public int reason;
	public PropsOpType type()
	{
		return PropsOpType.UserLeftRomm;
	}
	public PropsRepData MsgToObj(object obj)
	{
		WP_WPServer_UserLeftRoomEx response = (WP_WPServer_UserLeftRoomEx)obj;
		uid = response.dwUserID;
		reason = response.iReason;
		return this;
	}
}
/// <summary>
/// 发送使用请求
/// </summary>
public class PropsReqUseItem : PropsReqData
{
	public int itemid;
	public int param1;
	public int param2;
	public PropsOpType type()
	{
		return PropsOpType.UseItemReq;
	}
	/// <summary>
	/// Builds the same message, field for field, as PropsMsgSend.SEND_MSG_USE_ITEM_REQ.
	/// </summary>
	public object ObjToMsg()
	{
		WPServer_UseItemReq req = new WPServer_UseItemReq();
		req.iItemID = itemid;
		req.iParam1 = param1;
		req.iParam2 = param2;
		
		return req;
	}
}
/// <summary>
/// 收到道具请求结果
/// </summary>
public class PropsRepUseResult : PropsRepData
{
	public int itemid;
	public int result;
	public PropsOpType type()
	{
		return PropsOpType.UseItemRep;
	}
	
	public PropsRepData MsgToObj(object obj)
	{
		WPServer_UseItemResp response = (WPServer_UseItemResp)obj;
		itemid = response.iItemID;
		result = response.iResult;
		return this;
	}
}
