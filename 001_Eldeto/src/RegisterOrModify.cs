/*
 * Sends one account update as soon as the scene starts: either the details chosen at registration
 * or a password change. Start registers UIHandleMessage with the CommModule on the object named
 * Camera, then calls ModifyInfoData, which picks the path from GameMain.isFromModifyPWScene. When
 * the modify reply reports success, the kept fields are copied into GameMain and CurrentUser and
 * saved. A dialog chosen by the same flag follows. The handler also reacts to socket errors and to
 * login results, mapping login failure codes to prompts.
 */
using System;
using Eldeto.Common;
using Eldeto.Game.MaJiang.Base;
using UnityEngine;

/// <summary>
/// 此为注册流程后 完善user信息
/// </summary>
public class RegisterOrModify : MonoBehaviour
{
    CommModule common;
    /// <summary>
    /// True becomes sex byte 1 when sent, and false becomes 0.
    /// </summary>
    private bool sex = true;//对应userdata中的sex
    private string loginName;//用户名
    /// <summary>
    /// Read only in the login-success branch, where it triggers register counting and is reset to
    /// false.
    /// </summary>
    bool hasRegister = false; //若存在个人信息 则为完善信息

    private string nickname;
    private string password;

    /// <summary>
    /// Last failure text from the server, shown by ShowErrorDialog when it is not empty.
    /// </summary>
    string errMsgStr;

    // Use this for initialization
    void Start()
    {
        // The handler is registered before ModifyInfoData so it is in place when the request goes
        // out.
        common = GameObject.Find("Camera").GetComponent<CommModule>();
        common.RegUiMsgHandler(new UiMsgHandler(UIHandleMessage));
        ModifyInfoData();
    }

    /// <summary>
    /// Prefers the server's message and falls back to otherMsg when that is null or empty.
    /// </summary>
    void ShowErrorDialog(string msg, string otherMsg)
    {
        if (msg != null && msg.Length > 0)
        {
            Dialog.showResult(msg, ClickBtn, false);
        }
        else
        {
            Dialog.showResult(otherMsg, ClickBtn, false);
        }
    }

    /// <summary>
    /// Byte form of sex, computed by both request paths and read back by ModifyData.
    /// </summary>
    private byte sexNumber;
    public void ModifyInfoData()
    {
        // The password path keeps the current name, nickname and sex. The registration path takes
        // them from Register and the password from GameMain.
        if (GameMain.isFromModifyPWScene)
        {
            loginName = GameMain.Username;
            nickname = GameMain.Nickname;
            sex = GameMain.CurrentUser.Sex;
            ModifyPwRequest();
        }
        else
        {
            loginName = Register.loginName;
            password = GameMain.Password;
            nickname = Register.nickname;
            sex = Register.sex;

            SendFillDataRequest();
        }
    }

    void updateUserInfo()
    {
        GameMain.CurrentUser.LoginName = loginName;
        GameMain.CurrentUser.Nickname = nickname;
        GameMain.CurrentUser.Sex = sex;
    }

    void SendFillDataRequest()
    {
        // Symbols are stripped first, so both the comparison and the value sent use the stripped
        // name.
        loginName = NGUITools.StripSymbols(loginName);
        sexNumber = sex ? (byte)1 : (byte)0;

        string tempLoginName = string.Empty;
        string tempNickname = string.Empty;
        string tempPassword = string.Empty;
        // Non-visitors always send an empty login name. A visitor sends the name only when it
        // differs from GameMain.Username and sends it empty otherwise.
        if (!GameMain.IsVisitor())
        {
            tempLoginName = string.Empty;
        }
        else
        {
            if (!loginName.Equals(GameMain.Username))
            {
                tempLoginName = loginName;
            DebugManager.Log("tempLoginName  " + tempLoginName);
            }

        }
        // The nickname likewise goes out only if it differs from the current user's. The password
        // field is always empty on this path.
        if (!nickname.Equals(GameMain.CurrentUser.Nickname))
        {
            tempNickname = nickname;
        }
        DebugManager.Log("tempLoginName 2 " + tempLoginName);

        

        common.ModifyInfo((uint)GameMain.CurrentUser.Uid, sexNumber, tempLoginName, tempNickname, tempPassword, GameMain.Password);

        // password is set to the current one, so ModifyData later stores it back unchanged.
        password = GameMain.Password;

        DebugManager.Log("SendFillDataRequest  uid =" + GameMain.CurrentUser.Uid + "   sex="+sexNumber +" loginname=" + tempLoginName + " nickname=" + tempNickname);
    }

    void ModifyPwRequest()
    {
        loginName = GameMain.Username;
        sexNumber = sex ? (byte)1 : (byte)0;
        // This path sends the current user's sex, not the sexNumber computed above.
        byte tempSexNumber = GameMain.CurrentUser.Sex ? Convert.ToByte(1) : Convert.ToByte(0);
        // A first-time set sends passwordSet with GameMain.Password as the last argument, and a
        // normal change sends passwordNew with passwordOld. password keeps the new value for
        // ModifyData and HallModule.
        if (ModifyPW.isSetPassword)
        {
            password = ModifyPW.passwordSet;
            common.ModifyInfo((uint)GameMain.CurrentUser.Uid, tempSexNumber, string.Empty, string.Empty, ModifyPW.passwordSet, GameMain.Password);

            DebugManager.Log(" ModifyPwRequest   uid =" + GameMain.CurrentUser.Uid + "   sex=" + sexNumber + " loginname=" + GameMain.Username + " nickname=" + GameMain.Nickname);
        }
        else
        {
            password = ModifyPW.passwordNew;
            common.ModifyInfo((uint)GameMain.CurrentUser.Uid, tempSexNumber, string.Empty, string.Empty, ModifyPW.passwordNew, ModifyPW.passwordOld);

            DebugManager.Log("ModifyPwRequest   uid =" + GameMain.CurrentUser.Uid + "   sex=" + sexNumber + " loginname=" + GameMain.Username + " nickname=" + GameMain.Nickname);
        }

    }

    void SendLoginRequest()
    {
        common.Login(loginName, password, GameMain.GAME_ID, string.Empty);
        DebugManager.Log("Send Login---->>>>---");
    }

    bool UIHandleMessage(Eldeto.Common.MsgItem item)
    {
        DebugManager.Log("idMain:" + item.idMain + "==idSub:" + item.idSub);
        // While not connecting, every message is left unhandled.
        if (!GameMain.isConnecting)
        {
            return false;
        }

        if (item.idMain == Pub.MAIN_CLT2HALL && item.idSub == Pub.SUB_WPSERVER_MODIFY_INFO_RES)
        {
            WPServer_Modify_Info_Res ret = (WPServer_Modify_Info_Res)item.msg;
            DebugManager.Log("fill person data  ret.iRes ", ret.iRes);
            // On success, the user info and GameMain credentials are updated and saved before the
            // dialog appears. Only this branch returns true for a modify reply.
            if (ret.iRes == 0)   //成功完善 或 修改（密码）
            {
                DebugManager.Log("fill person data  OK --------");
                updateUserInfo();
                GameMain.saveLocalUserInfo();
                ModifyData();

                // The password path also hands the new password to HallModule. The registration
                // path sets Register.needRefresh instead.
                if (GameMain.isFromModifyPWScene)
                {
                    Dialog.showResult(GameMain.Get("modify_info_prompt5"), ModifyPWResultDo, true);
                    HallModule.Singleton.Password = password;
                }
                else
                {
                    Register.needRefresh = true;
                    Dialog.showResult(GameMain.Get("modify_info_prompt5"), ResultDo, true);
                }
                return true;
            }
            else
            {
                errMsgStr = ret.FailInfo;

                DebugManager.Log("fill person data failed --ret.FailInfo---" + ret.FailInfo + "--<<----");
                DebugManager.Log("fill person data failed -----" + errMsgStr + "---<<----");

                // On failure, shows the server text or the generic prompt and returns false.
                ShowErrorDialog(errMsgStr, GameMain.Get("dialog_prompt3"));
                return false;
            }
        }

        // Only disconnects flagged as errors prompt a relogin. This branch does not return, so the
        // message ends as false.
        if (item.msg is SCMDisconnectOrHeartMissed)//close socket
        {
            SCMDisconnectOrHeartMissed ret = (SCMDisconnectOrHeartMissed)item.msg;
            if (ret.IsError)
            {
                Dialog.Show(GameMain.Get("network_prompt1"), GoToReLogin, true);//re login
            }
        }


        if (item.msg is Eldeto.Common.SCMLoginResult)
        {
            SCMLoginResult result = (Eldeto.Common.SCMLoginResult)item.msg;
            DebugManager.Log("result.Success ", result.Success);
            if (result.Success)
            {
                DebugManager.Log("register login success");
                GameMain.CurrentUser.LoginName = loginName;
                GameMain.setUserInfo(result.UserData);
                GameMain.serverList = HallLogic.serverlist;
                GameMain.LastLoginType = Constant.LAST_LOGIN_TYPE_NORMAL;

                GameMain.saveLocalUserInfo();

                if (hasRegister)
                {
                    DebugManager.Log("register login CountRegisterNumber --1--");
                    hasRegister = false;
                    GameMain.CountRegisterNumber(result.UserData._userID);
                    RecordRegisterHelper.recordRegisterMethod(result.UserData._userID);
                }

                // A successful login always ends by loading the hall scene.
                GameMain.LoadAppScenes("hall");
                return true;
            }
            else
            {
                errMsgStr = result.ErrorInfo;
                DebugManager.Log("register login failed", errMsgStr);

                // iRes codes 1 to 6 and the dwRetVal bits each map to a prompt. A prompt from the
                // first chain ends the handling, so one failure shows one dialog.
                Eldeto.Common.WPServer_Login_Ret loginRet = result.LoginRet;
                if (loginRet.iRes == -1 && loginRet.FailInfo.Length > 0)
                {
                    errMsgStr = result.ErrorInfo;
                }
                else if (loginRet.iRes == 1)
                {
                    Dialog.showResult(GameMain.Get("verify_msg10"), goToLoginScenes, false);
                    return false;
                }
                else if (loginRet.iRes == 2)
                {
                    Dialog.showResult(GameMain.Get("verify_msg10"), goToLoginScenes, false);
                    return false;
                }
                else if (loginRet.iRes == 3)
                {
                    Dialog.showResult(GameMain.Get("verify_msg11"), goToLoginScenes, false);
                    return false;
                }
                else if (loginRet.iRes == 4)
                {
                    Dialog.showResult(GameMain.Get("verify_msg11"), goToLoginScenes, false);
                    return false;
                }
                else if (loginRet.iRes == 5)
                {
                    Dialog.showResult(GameMain.Get("verify_msg13"), goToLoginScenes, false);
                    return false;
                }
                else if (loginRet.iRes == 6)
                {
                    Dialog.showResult(GameMain.Get("verify_msg12"), goToLoginScenes, false);
                    return false;
                }
                else if ((loginRet.dwRetVal & 2u) == 2u)
                {
                    Dialog.showResult(GameMain.Get("verify_msg10"), goToLoginScenes, false);
                    return false;
                }

                // Reached when none of the codes above matched, including iRes -1 with text. Bits
                // are checked low to high and only the first set one shows a prompt. For example,
                // dwRetVal 12 (bits 4 and 8) shows verify_msg14 only. With none of these bits set,
                // the server text or the generic prompt is shown.
                if ((loginRet.dwRetVal & 4u) == 4u)
                {
                    Dialog.showResult(GameMain.Get("verify_msg14"), goToLoginScenes, false);
                }
                else if ((loginRet.dwRetVal & 8u) == 8u)
                {
                    Dialog.showResult(GameMain.Get("verify_msg15"), goToLoginScenes, false);
                }
                else if ((loginRet.dwRetVal & 16u) == 16u)
                {
                    Dialog.showResult(GameMain.Get("verify_msg16"), goToLoginScenes, false);
                }
                else if ((loginRet.dwRetVal & 32u) == 32u)
                {
                    Dialog.showResult(GameMain.Get("verify_msg17"), goToLoginScenes, false);
                }
                else if ((loginRet.dwRetVal & 1024u) == 1024u)
                {
                    Dialog.showResult(GameMain.Get("verify_msg9"), goToLoginScenes, false);
                }
                else
                {
                    ShowErrorDialog(errMsgStr, GameMain.Get("dialog_prompt3"));
                }

                return false;
            }
        }
        return false;
    }

    public void goToLoginScenes(bool isOK)
    {
        if (isOK)
        {
        }
    }

    /// <summary>
    /// On OK, restarts from the StartGame scene. A cancel leaves the current scene as it is.
    /// </summary>
    public void GoToReLogin(bool isOK)
    {
        if (isOK)
        {
            GameMain.LoadScenes("StartGame");
        }
    }

    public void ClickBtn(bool isOK)
    {
        if (isOK)
        {

        }
    }

    public void ResultDo(bool isOK)
    {
        if (isOK)
        {
        }
    }

    /// <summary>
    /// On OK, marks the initial password as changed and opens RegisterInfo.
    /// </summary>
    public void ModifyPWResultDo(bool isOK)
    {
        if (isOK)
        {
            GameMain.HasModifyInitialPW = "hasModify";
            GameMain.LoadScenes("RegisterInfo");
        }
    }

    /// <summary>
    /// Copies the fields kept by the request into GameMain and CurrentUser. Sex comes from
    /// sexNumber, so 1 gives true.
    /// </summary>
    void ModifyData()
    {
        GameMain.Username = loginName;
        GameMain.Password = password;

        DebugManager.Log(" ModifyData -->GameMain.QuickUsername " + GameMain.Username);

        GameMain.CurrentUser.LoginName = loginName;
        GameMain.CurrentUser.Nickname = nickname;

        GameMain.CurrentUser.Sex = sexNumber==1 ?true:false;
    }

}
