/*
 * Handles taps on a seat's head icon, in NGUI's OnPress and OnClick callbacks. While held, the
 * icon shows the sibling "headerPress" object. On click it fills the sibling "PanelUserInfo" with
 * the data of the player in seat direction, and a second click on the same seat closes the panel
 * instead.
 */
using UnityEngine;
using Eldeto.Game.MaJiang.Base;
/// <summary>
/// 麻将中玩家头像点击
/// </summary>
public class HeadClick : MonoBehaviour
{
    /// <summary>
    /// Seat index into GamingData.CardPlayers.
    /// </summary>
    public byte direction;
    public bool show;
    public bool Enable = false;
    bool showPig;
    bool showButtonPanel;

    void Start()
    {
    }

    void Update()
    {

    }
    /// <summary>
    /// 按下与抬起
    /// </summary>
    /// <param name="isDown"></param>
    void OnPress(bool isDown)
    {
        // Only the press highlight honours Enable; OnClick runs regardless.
        if (Enable == false)
            return;
        GameObject obj = transform.parent.Find("headerPress").gameObject;
        if (isDown)
        {
            obj.SetActive(true);
        }
        else
        {
            obj.SetActive(false);
        }
    }

    void OnClick()
    {
        // A click on the seat whose panel is already open works as a toggle and only closes it.
        if (UserHeaderUtil.getCurrentUserInfoPanelIndex() == direction)
        {
            UserHeaderUtil.HideUserInfoPanel();
            return;
        }
        UserInfo user = GamingData.CardPlayers[direction];
        // Empty or departed seats open nothing, and any open panel stays.
        if (user == null || user.leave) return;
        UserHeaderUtil.HideUserInfoPanel();
        GameObject obj = transform.parent.Find("PanelUserInfo").gameObject;
        obj.SetActive(true);
        obj.transform.Find("UserName").GetComponent<UILabel>().text = user.Nickname;
        // The "Coin" label shows user.Money, not user.Coin.
        obj.transform.Find("Coin").GetComponent<UILabel>().text = "" + user.Money;
        obj.transform.Find("Win").GetComponent<UILabel>().text = GameMain.Get("win") + user.win;
        UserHeaderUtil.setCurrentUserInfoPanel(obj, direction);
        UISprite sex = obj.transform.Find("Sex").GetComponent<UISprite>();
        string spriteNames = user.Sex ? "man" : "woman";
        sex.spriteName = spriteNames;
        HidePanelUtil.showUserInfoPanel = true;
    }
}
