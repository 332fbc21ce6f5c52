/*
 * Runs the phone-number login screen. clickVeriyCode asks the server for a check code, and
 * clickLogin sends the phone number and code to get a password. UIHandleMessage reacts to both
 * replies. A successful password reply saves the phone and password in PlayerPrefs, where
 * ClickPhoneLoginButton later reads them, and connect moves on to the connecting scene.
 */
using UnityEngine;
using Eldeto.Common;
using System;

public class VerifyPhone : MonoBehaviour
{
    public const string phoneAccountKey = "phone_account";
    public const string phonePsKey = "phone_ps";
    public UIInput phone;
    public UIInput verifyCode;
    CommModule common;
    public static bool loginByPhone = false;
    void Start()
    {
        // Expects an object named Camera with a CommModule; replies reach UIHandleMessage only
        // after this registration.
        common = GameObject.Find("Camera").GetComponent<CommModule>();
        common.RegUiMsgHandler(new UiMsgHandler(UIHandleMessage));
    }

    void clickLogin()
    {
        if (CheckPhone() && CheckCode())
        {
            String phoneStr = phone.text;
            String codeStr = verifyCode.text;

            common.LORSANIXGetNewPassword(phoneStr, codeStr, (ushort)GameMain.GAME_ID);

        }
    }

    void clickBack()
    {
        // Clears the cached user name and password before returning to the start scene.
        PlayerPrefs.DeleteKey(Constant.CACHE_USERNAME);
        PlayerPrefs.DeleteKey(Constant.CACHE_PASSWORD);

        GameMain.LastScenes = Constant.SCENES_LOGIN;
        GameMain.BackScenes();
    }

    void clickVeriyCode()
    {
        DebugManager.Log("OnClick Global.CurrentUser = {0}");
        String txtPhone = NGUITools.StripSymbols(phone.text);

        if (String.Empty.Equals(txtPhone))
        {
            showDialog("请输入手机号码");
            return;
        }
        // The checks run on the text after NGUITools.StripSymbols: it must have exactly 11
        // characters and start with 1, so a 10-character entry or one starting with 2 is refused.
        if (txtPhone.Length != 11 || !txtPhone.StartsWith("1"))
        {
            showDialog("手机号码不符合规则");
            return;
        }
        common.LORSANIXGetCheckCode(txtPhone, (ushort)GameMain.GAME_ID);
    }


    bool CheckPhone()
    {
        // Unlike clickVeriyCode, this checks phone.text as typed, without StripSymbols.
        if ((phone != null) && !String.Empty.Equals(phone.text) && phone.text.Length == 11 && phone.text.StartsWith("1"))
            return true;
        showDialog("手机号码不符合规则");
        return false;
    }
    bool CheckCode()
    {
        if ((verifyCode != null) && !String.Empty.Equals(verifyCode.text))
            return true;
        showDialog("验证码错误");
        return false;
    }

    bool UIHandleMessage(MsgItem item)
    {
        // Sub ID 118 is the password reply; on success, the saved phone account lets
        // ClickPhoneLoginButton skip this screen next time.
        if (item.idMain == Pub.MAIN_CLT2HALL && item.idSub == 118)
        {
            WPServer_GetNewPassword_Res ret = (WPServer_GetNewPassword_Res)item.msg;
            if (ret.Success)
            {
                PlayerPrefs.SetString(phoneAccountKey, phone.text);
                PlayerPrefs.SetString(phonePsKey, ret.Password);
                connect();
            }
            else
            {
                showDialog(ret.FailInfo);
            }
        }

        // Sub ID 116 is the check-code reply, and either outcome is shown in a dialog.
        if (item.idMain == Pub.MAIN_CLT2HALL && item.idSub == 116)
        {
            WPServer_GetCheckCode_Res ret = (WPServer_GetCheckCode_Res)item.msg;
            DebugManager.Log(" ret.Success " + ret.Success);
            String msg = string.Empty;
            if (ret.Success)
            {
                msg = "获得验证码成功";
            }
            else
            {
                msg = ret.FailInfo;
            }
            showDialog(msg);
        }

        return false;

    }

    /// <summary>
    /// Static so ClickPhoneLoginButton can reuse it with a saved account; loginByPhone is set after
    /// the scene load is requested.
    /// </summary>
    public static void connect()
    {

        GameMain.isStartGameScene = true;
        GameMain.LoadAppScenes (Constant.SCENES_CONNECTING);
        loginByPhone = true;
    }

    void showDialog(String msgtext)
    {

        DebugManager.Log(" msgtext " + msgtext);
        Dialog.Show(msgtext, null, true);
    }
}
