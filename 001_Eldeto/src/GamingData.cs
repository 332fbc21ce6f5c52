/*
 * Holds the shared in-game state for one mahjong table as static fields, with the four seat
 * records in CardPlayers indexed by seat number. Init resets the per-game counters, puts the local
 * view at West and refills every seat, so it must run before any lookup that reads CardPlayers[i]
 * fields. The translate methods convert between absolute seats and on-screen positions relative to
 * CurrentIdx.
 */
using System.Collections.Generic;
using Eldeto.Common;
using Eldeto.Game.MaJiang.Base;
/// <summary>
/// 游戏中相关属性
/// </summary>
public class GamingData
{
    public static SitDirection CurrentIdx;//当前界面座位
    public static SitDirection Banker;//庄家
    public static SitDirection SetTurn;
    public static UserInfo CurrentUser = new UserInfo(GameMain.CurrentUser);//当前用户
    public static int LeaveCount = 0;//离开的人数统计
    public static bool IsRobot = false;//是否机器人
    public static int BaseScore = 1;//底分
    public static int WaitingSeconds=15;//等待时间
    /// <summary>
    /// 游戏中4个玩家，按照SitDirection作为索引下标
    /// </summary>
    public static UserInfo[] CardPlayers = new UserInfo[4];//游戏中4个玩家，按照SitDirection作为索引下标

    /// <summary>
    /// 进入游戏后的初始化
    /// </summary>
    public static void Init()
    {
        LeaveCount = 0;
        IsRobot = false;
        
        CurrentIdx = SitDirection.West;//界面刚进入时，当前玩家定为西

        //test
        CardPlayers[0] = getTestUser(0);
        CardPlayers[1] = getTestUser(1);
        CardPlayers[2] = getTestUser(2);
        CardPlayers[3] = getTestUser(3);

        CurrentUser.pai = new MajiangFu();
        CurrentUser.HuPaiList = new List<HuMaJiangPai>();
    }

    /// <summary>
    /// Builds a seat record with a fixed nickname and amounts, marked as left; seat 1 also gets Sex
    /// true and prepared false.
    /// </summary>
    static UserInfo getTestUser(int index)
    {
        UserInfo u = new UserInfo();
        u.Nickname = "tczq "+index;
        u.Golden = 999;
        u.Coin = 1234;
        if (index == 1)
        {
            u.Sex = true;
            u.prepared = false;
        }
        u.leave = true;
        return u;
    }

    public static Orientation translateTheDir(SitDirection dataDir)
    {
        // Adding 4 keeps the left side of % non-negative, since C# % keeps the dividend's sign;
        // with dataDir 1 and CurrentIdx 3, (1 - 3 + 4) % 4 = 2.
        int viewDir = ((byte)dataDir - (byte)CurrentIdx + 4) % 4;

        return (Orientation)viewDir;
    }

    public static Orientation translateTheDir(SitDirection targetDir, SitDirection oriDir)
    {
        int viewDir = ((byte)targetDir - (byte)oriDir + 4) % 4;

        return (Orientation)viewDir;
    }

    public static SitDirection reverseTranslateTheDir(Orientation viewDir)
    {
        // Inverse of translateTheDir: with viewDir 2 and CurrentIdx 3, (2 + 3) % 4 = 1, the seat
        // the example above started from.
        int dataDir = ((byte)viewDir + (byte)CurrentIdx) % 4;
        return (SitDirection)dataDir;
    }
    public static SitDirection GetSitById(uint uid)
    {
        // Every seat must be filled, because a null entry throws when its Uid is read.
        for (byte i = 0; i < CardPlayers.Length; i++)
        {
            if (CardPlayers[i].Uid == uid)
            {
                return (SitDirection)i;
            }
        }
        // When no seat holds the uid this returns East, the same value a real match in seat 0 cast
        // to SitDirection gives.
        return SitDirection.East;
    }

    public static bool ExistUserById(uint uid)
    {
        for (byte i = 0; i < CardPlayers.Length; i++)
        {
            if (CardPlayers[i].Uid == uid)
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsAllPlayersPrepared()
    {
        if (CardPlayers == null)
            return false;

        for (int i = 0; i < CardPlayers.Length; i++)
        {
            if (CardPlayers[i].prepared == false)
                return false;
        }
        return true;
    }
}
