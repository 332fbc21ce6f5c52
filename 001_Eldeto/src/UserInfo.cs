/*
 * Wraps a CommonUserInfo and forwards its identity and currency properties to it. Money reads or
 * writes Golden or Coin depending on ClickRoom.gold. Per-player game state kept only by this class
 * is stored alongside.
 */
using System.Collections.Generic;
using System;
using Eldeto.Game.MaJiang.Base;

public class UserInfo
{
    /// <summary>
    /// Never null after construction, because both constructors assign it.
    /// </summary>
    private CommonUserInfo m_CommonInfo;

    public UserInfo()
    {
        m_CommonInfo = new CommonUserInfo();
    }

    /// <summary>
    /// A null argument is replaced by a new empty object; otherwise the given object is shared, so
    /// writes through this wrapper change it.
    /// </summary>
    public UserInfo(CommonUserInfo info)
    {
        if (info == null)
        {
            m_CommonInfo = new CommonUserInfo();
        }
        else
        {
            m_CommonInfo = info;
        }
    }

    /// <summary>
    /// 流水号
    /// </summary>
    /// 
    public Int64 Uid
    {
        get { return m_CommonInfo.Uid; }
        set { m_CommonInfo.Uid = value; }
    }

    /// <summary>
    /// 昵称
    /// </summary>
    public string Nickname
    {
        get { return m_CommonInfo.Nickname; }
        set { m_CommonInfo.Nickname = value; }
    }

    /// <summary>
    /// 性别 true:男 false:女
    /// </summary>
    public bool Sex
    {
        get { return m_CommonInfo.Sex; }
        set { m_CommonInfo.Sex = value; }
    }

    /// <summary>
    /// 登陆名
    /// </summary>
    public string LoginName
    {
        get { return m_CommonInfo.LoginName; }
        set { m_CommonInfo.LoginName = value; }
    }

    /// <summary>
    /// 金币
    /// </summary>
    public int Coin
    {
        get { return m_CommonInfo.Coin; }
        set { m_CommonInfo.Coin = value; }
    }

    /// <summary>
    /// 微币
    /// </summary>
    public int Golden
    {
        get { return m_CommonInfo.Golden; }
        set { m_CommonInfo.Golden = value; }
    }

    /// <summary>
    /// 胜利局数
    /// </summary>
    public string win
    {
        get { return m_CommonInfo.win; }
        set { m_CommonInfo.win = value; }
    }

    /// <summary>
    /// 失败局数
    /// </summary>
    public string escape
    {
        get { return m_CommonInfo.escape; }
        set { m_CommonInfo.escape = value; }
    }

    /// <summary>
    /// 当前货币金额
    /// </summary>
    public int Money
    {
        // The flag is checked on every access, so if ClickRoom.gold changes, the same property
        // switches to the other currency.
        get
        {
            if (ClickRoom.gold)
            {
                return Golden;
            }
            return Coin;
        }
        set
        {
            if (ClickRoom.gold)
            {
                Golden = value;
            }
            else
            {
                Coin = value;
            }
        }
    }


    /// <summary>
    /// These fields live only in this wrapper, so wrapping an existing CommonUserInfo starts them
    /// fresh.
    /// </summary>
    public MajiangFu pai = new MajiangFu();                 //牌数据
    public List<HuMaJiangPai> HuPaiList = new List<HuMaJiangPai>();                                   // 玩家胡牌表格

    public int winNumber = 0;       // 本次连续赢的次数
    public int totalGameNumber = 0;     // 进入房间中的总局数
    public bool leave = false;      // 是否处于离开状态
    public bool prepared = false;   // 是否玩家已经准备
}
