using Eldeto.Common;
using Eldeto.Game.MaJiang.Base;
using UnityEngine;

/// <summary>
/// 玩家头像: the four players' headers at the table, PanelRoot/UserHeader/{pre|game}_{self|right|against|left}
/// (waiting layout and playing layout), each with the children name, money, head (HeadClick),
/// headerPress, PanelUserInfo and prepared (the ready mark).
/// </summary>
public class UserHeaderUtil
{
    public enum UserHeaderPositionType
    {
        waiting = 0,
        gaming,
    }

    private static readonly string[] ORIENTATION_NAMES = { "self", "right", "against", "left" };

    public static UserHeaderPositionType currentType = UserHeaderPositionType.waiting;

    private static GameObject s_UserInfoPanel;
    private static int s_UserInfoPanelIndex = -1;

    public static void ini()
    {
        currentType = UserHeaderPositionType.waiting;
        s_UserInfoPanel = null;
        s_UserInfoPanelIndex = -1;
    }

    /// <summary>
    /// Seats the player at the station of his room (1-based) and shows the headers.
    /// </summary>
    public static void iniRoomUser()
    {
        if (ChangeDesk.LastRoomStation > 0)
        {
            GamingData.CurrentIdx = (SitDirection)(ChangeDesk.LastRoomStation - 1);
        }
        UserInfo self = GamingData.CurrentUser;
        self.leave = false;
        self.prepared = false;
        self.winNumber = (int)HallLogic.m_selfinfo.lWin;
        self.totalGameNumber = (int)HallLogic.m_selfinfo.lTotal;
        caculateWin(self);
        GamingData.CardPlayers[(int)GamingData.CurrentIdx] = self;
        refreshAll();
    }

    /// <summary>
    /// A user has sat down at seat (CardPlayers index); the player's own entry keeps him in
    /// GamingData.CurrentUser.
    /// </summary>
    public static void comeIn(int seat)
    {
        UserInfo user = GamingData.CardPlayers[seat];
        if (user.Uid == GameMain.CurrentUser.Uid)
        {
            UserInfo self = GamingData.CurrentUser;
            self.Money = user.Money;
            self.winNumber = user.winNumber;
            self.totalGameNumber = user.totalGameNumber;
            self.win = user.win;
            self.escape = user.escape;
            self.leave = false;
            GamingData.CardPlayers[seat] = self;
            GamingData.CurrentIdx = (SitDirection)seat;
        }
        refreshAll();
    }

    public static void UserLeave(int seat)
    {
        getHeader(currentType, seat).gameObject.SetActive(false);
        if (s_UserInfoPanelIndex == seat)
        {
            HideUserInfoPanel();
        }
    }

    public static void assignUser(UserHeaderPositionType type)
    {
        currentType = type;
        refreshAll();
    }

    /// <summary>
    /// Share of games won, e.g. 3 of 12 gives "25%".
    /// </summary>
    public static void caculateWin(UserInfo user)
    {
        int rate = user.totalGameNumber > 0 ? user.winNumber * 100 / user.totalGameNumber : 0;
        user.win = rate + "%";
    }

    /// <summary>
    /// Counts the game just ended (Count.result) for everyone at the table.
    /// </summary>
    public static void updateUserWin()
    {
        for (int i = 0; i < 4; i++)
        {
            UserInfo user = GamingData.CardPlayers[i];
            if (user == null || user.leave)
            {
                continue;
            }
            user.totalGameNumber++;
            if (Count.result.HuRstList[i].ExtendDefine.TotalScore > 0)
            {
                user.winNumber++;
            }
            caculateWin(user);
        }
    }

    public static void RefreshMyHeadMoney()
    {
        int seat = (int)GamingData.CurrentIdx;
        getHeader(currentType, seat).Find("money").GetComponent<UILabel>().text = GamingData.CardPlayers[seat].Money.ToString();
    }

    public static void showOffLineDialog()
    {
        Dialog.Show(GameMain.Get("offLine"), ClickRoom.reLogin, true);
    }

    public static int getCurrentUserInfoPanelIndex()
    {
        return s_UserInfoPanelIndex;
    }

    public static void setCurrentUserInfoPanel(GameObject panel, int index)
    {
        s_UserInfoPanel = panel;
        s_UserInfoPanelIndex = index;
    }

    public static void HideUserInfoPanel()
    {
        if (s_UserInfoPanel != null)
        {
            s_UserInfoPanel.SetActive(false);
        }
        s_UserInfoPanel = null;
        s_UserInfoPanelIndex = -1;
    }

    /// <summary>
    /// The header of a seat (CardPlayers index) in a layout, placed by the seat's direction from
    /// the player.
    /// </summary>
    internal static Transform getHeader(UserHeaderPositionType type, int seat)
    {
        string prefix = type == UserHeaderPositionType.gaming ? "game_" : "pre_";
        Orientation dir = GamingData.translateTheDir((SitDirection)seat);
        return GameObject.Find("PanelRoot").transform.Find("UserHeader").Find(prefix + ORIENTATION_NAMES[(int)dir]);
    }

    private static void refreshAll()
    {
        for (int seat = 0; seat < 4; seat++)
        {
            UserInfo user = GamingData.CardPlayers[seat];
            bool seated = user != null && !user.leave;
            UserHeaderPositionType other = currentType == UserHeaderPositionType.gaming ? UserHeaderPositionType.waiting : UserHeaderPositionType.gaming;
            getHeader(other, seat).gameObject.SetActive(false);
            Transform header = getHeader(currentType, seat);
            header.gameObject.SetActive(seated);
            if (!seated)
            {
                continue;
            }
            header.Find("name").GetComponent<UILabel>().text = user.Nickname;
            header.Find("money").GetComponent<UILabel>().text = user.Money.ToString();
            HeadClick click = header.Find("head").GetComponent<HeadClick>();
            click.direction = (byte)seat;
            click.Enable = true;
        }
    }
}
