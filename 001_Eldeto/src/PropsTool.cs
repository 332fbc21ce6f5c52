/*
 * Data shapes for the item (prop) system: item configuration, bag contents and updates, effects,
 * use, buy and kick requests and responses, and chat icons. It also declares interfaces that tag
 * request and response objects with a PropsOpType, plus delegate and enum types for prop dialogs
 * and sound categories. Each struct that carries a List also has its own count field; nothing here
 * keeps the two equal, and a default-constructed struct has a null list.
 */
using System.Collections.Generic;
using Eldeto.Common;
using UnityEngine;


public struct ItemConfigData
{
    public byte bySize;
    public int iItemID;
    public int iItemKind;
    public int iCanOpt;
    public int iUseType;
    public int iValidTime;
    public int iUseCnt;
    public int[] EffectIDs;//5;
    public string ItemName;//31
    public string ItemDesc;//127;
}
public struct ItemData
{
    public int iItemID;
    public int iItemNum;
    public int iExpireTime;
    public int iSta;
    public int iLeftUseCnt;
};

public struct ItemEffect
{
    public int iEffectID;
    public int iEffectTarget;
    public int iEffectValue;
    public int iEffectTime;
}

public struct ItemUpdateData
{
    public enum  EM_UPDATE_TYPE
    {
        EM_ITEM_BAG_ADD = 0,
        EM_ITEM_BAG_REMOVE = 1,
        EM_ITEM_BAG_UPDATE = 2
    };

    public byte byOpt;
    public ItemData cItemData;
};

public struct WPServer_ItembagUpdate
{
    public int iUpdateNum;
    /// <summary>
    /// Copying the struct copies only the list reference, so both copies share one list of updates.
    /// </summary>
    public List<ItemUpdateData>Items;
}


public struct WPServer_ItemConfigInfo
{
    public int iNum;
    public List<ItemConfigData> Items;
}

public struct WPServer_ItemEffectConfigInfo
{
    public int iNum;
    public List<ItemEffect> Items;
}

public struct WPServer_ItemActionResp
{
    public enum EM_ITEMOPT_TYPE
    {
        EM_ITEMOPT_BUY=0,
        EM_ITEMOPT_PRESENT=1,
        EM_ITEMOPT_AWARD =2,
    };
    public int iOpt;
    public int iItemID;
    public int iResult;

}

public struct WPServer_SayIcon
{
    public uint dwUserID;
    public int iIconMainID;
    public int iIconSubID;
}

public struct WPServer_SayIconReq
{
    public int iIconMainID;
    public int iIconSubID;
}

public struct WPServer_SayIconResp
{
    public int iResult;
}


public struct WPServer_UserItemReq
{
    public int iReserved;
    /// <summary>
    /// This constructor sets iReserved; default(WPServer_UserItemReq) leaves it at 0.
    /// </summary>
    public WPServer_UserItemReq(int reserved) { iReserved = reserved; }
}

public struct WPServer_UserItemResp
{
    public int iNum;
    public List<ItemData>Items;
}

public struct WP_WPServer_UserLeftRoomEx
{
    public enum EM_LEAVE_TYPE
    {
        EM_LEAVE_ITEMKICK = 1
    };
    public uint dwUserID;
    public int iReason;
}

public struct WPServer_UserEffectList
{
    public int iNum;
    public uint dwUserID;
    public List<ItemData>Items;
}

public struct WPServer_ItemKickUserReq
{
    public uint iTargetUserID;
    public int iReserved;
}


public struct WPServer_ItemKickUserResp
{
    public uint iTargetUserID;
    public int iResult;
}

public struct WPServer_UseItemReq
{
    public int iItemID;
    public int iParam1;
    public int iParam2;
    /// <summary>
    /// Sets the item id and both parameters in one call, and C# requires a struct constructor to
    /// assign all three fields.
    /// </summary>
    public WPServer_UseItemReq(int itemId, int p1, int p2) { iItemID = itemId; iParam1 = p1; iParam2 = p2; }
}


public struct WPServer_UseItemResp
{
    public int iItemID;
    public int iResult;
}

/// <summary>
/// Response side: type() names the operation, and MsgToObj turns a received message object into a
/// PropsRepData.
/// </summary>
public interface PropsRepData
{
    PropsOpType type();
    PropsRepData MsgToObj(object obj);
}

/// <summary>
/// Request side: ObjToMsg builds the object to send for the operation that type() reports.
/// </summary>
public interface PropsReqData { PropsOpType type(); object ObjToMsg(); }

public enum PropsOpType {
    FacePackReq=0,             //请求道具数据
    FacePackRep=1,             //请求道具数据返回

    KickuserReq=2,             //踢人请求
    KickUserRep=3,             //踢人返回 
    UserLeftRomm =4,           //用户离开
    PaiSpark    =5,            //打牌爆掉
    UseItemReq=6,              //道具请求
    UseItemRep=7,               //道具返回                  

}

/// <summary>
/// Receives a response that has already been converted to PropsRepData.
/// </summary>
public delegate void PropsHandleProxy(PropsRepData data);

// ------------提示窗--------------
public delegate void PropsDialog(PropsDialogType type,string msg,PropsDialogCall call);
/// <summary>
/// Called with the user's bool answer to a dialog opened through a PropsDialog handler.
/// </summary>
public delegate void PropsDialogCall(bool state);

public enum PropsDialogType {
    BuyConfirm,
    BuySuccess,
    UseConfirm,
    ShowMsg
}
// ------------------------------------

// --------------声音-------------------
public enum SoundType
{
    BG,
	SPEAK,
	EFFECT
}
// -------------------------------------
