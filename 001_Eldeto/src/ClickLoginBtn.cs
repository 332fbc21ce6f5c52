/*
 * Runs the login step of the connecting screen. On start it takes credentials from GameMain on the
 * start-game path, or from the Login screen otherwise. If both account and password are non-empty
 * it sends a login request; otherwise it sends a quick registration with a generated password.
 * Both requests register UIhandleMessage with the CommModule on the object named Camera, so server
 * replies come back through it. A successful registration stores the new name and then logs in, a
 * successful login saves the user and loads the hall, and failures open a dialog whose confirm
 * callback picks the next scene.
 */
using UnityEngine;
using Eldeto.Common;
using System.Text.RegularExpressions;
public class ClickLoginBtn : MonoBehaviour {
	private HallModule hall;
    private string account;
    private string password;
    private string errMsgStr;
    private CommModule common;
    private SCMFastRegResult ret;
    /// <summary>
    /// Static, so every instance shares it; it is only assigned from outside this class and is
    /// null-checked before the label swaps below.
    /// </summary>
    public static UISprite loginWordSprite = null;
    public UISprite loadingPic = null;
    /// <summary>
    /// -1 while no login reply has been handled, 1 after success, 0 after failure.
    /// </summary>
    private int loginSuccess = -1;
	void Start () {
        AdjustPosition();
        if (GameMain.isStartGameScene)
        {
            account = GameMain.Username;
            password = GameMain.Password;
        }
        else
        {
            account = NGUITools.StripSymbols(Login.LoginName);
            password = Login.Password;
        }
        // Set before any request is sent so UIhandleMessage accepts replies on the start-game
        // path.
        GameMain.isConnecting = true;
        if (account != null && account.Length > 0 && password != null && password.Length > 0)
        {
            SendLoginRequest();
        }
        else
        {
            SendQuickRegisterRequest();
        }
	}
    void AdjustPosition()
    {
        // Places the loading icon left of the label at x = -(label width)/2 - (icon width)/2 - 20,
        // so a 200-wide label and 40-wide icon give x = -140; y and z are kept.
        loadingPic.gameObject.transform.localPosition = new Vector3(-loginWordSprite.gameObject.transform.localScale.x / 2 - 
            loadingPic.gameObject.transform.localScale.x / 2 - 20, loadingPic.gameObject.transform.localPosition.y,
            loadingPic.gameObject.transform.localPosition.z);
        loadingPic.MakePixelPerfect();
    }
    private void SendLoginRequest()
    {
        if (loginWordSprite != null)
        {
            loginWordSprite.spriteName = "logining_word";
            loginWordSprite.MakePixelPerfect();
            // The new sprite can have a different width after MakePixelPerfect, so the icon is
            // repositioned.
            AdjustPosition();
        }
        DebugManager.Log("GameMain.Username ", GameMain.Username);
        DebugManager.Log("GameMain.VerifyCode ", GameMain.VerifyCode);
        // Re-read rather than reusing the Start values, since after a quick registration GameMain
        // holds the newly created name and password.
        if (GameMain.isStartGameScene)
        {
            account = GameMain.Username;
            password = GameMain.Password;
        }
        else
        {
            account = NGUITools.StripSymbols(Login.LoginName);
            password = Login.Password;
        }
        common = GameObject.Find("Camera").GetComponent<CommModule>();
        common.RegUiMsgHandler(new UiMsgHandler(UIhandleMessage));
        // GAME_ID is narrowed to ushort, and the verify code is whatever was last stored in
        // GameMain, for example by the verification screen.
        common.Login(account, password, (ushort)GameMain.GAME_ID, GameMain.VerifyCode);
    }

	private bool UIhandleMessage(MsgItem item)
	{
        // On the start-game path, replies that arrive while not connecting are ignored.
        if (GameMain.isStartGameScene && !GameMain.isConnecting)
        {
            return false;
        }
		if (item.msg is SCMFastRegResult)
		{
			ret = (SCMFastRegResult) item.msg;
            DebugManager.Log("ret.iRes ", ret.Success);
            if (ret.Success)
            {
                DebugManager.Log("quick register  OK -----");
                // getUsername reads the field ret, so ret must be assigned first.
                getUsername();
                GameMain.hasRegister = true;
                SendLoginRequest(); 
                return true;
            }
            else
            {
                // The generated password is discarded when registration fails.
                GameMain.Password = string.Empty;
                errMsgStr = ret.ResData.FailInfo;
                DebugManager.Log("quick register failed ---- ", errMsgStr);
                ShowErrorDialog(errMsgStr);
                return false;
            }
		}
		else if (item.msg is SCMLoginResult && loginSuccess == -1)
		{
            // Because loginSuccess must still be -1, only the first login reply is acted on and
            // later ones fall through to return false.
            DebugManager.LogToFile("login success ---SCMLoginResult-- -------------------");
			SCMLoginResult result = (SCMLoginResult)item.msg;
            DebugManager.Log("result.Success ", result.Success);
            if (result.Success)
            {
				OfflineReComeIn.CheckLoginRetServerId(result);
                GameMain.CurrentUser.LoginName = account;
                GameMain.setUserInfo(result.UserData);
                GameMain.serverList = HallLogic.serverlist;
				loginSuccess = 1;
                GameMain.CurrentUser.Coin = 0;
                GameMain.saveLocalUserInfo();
                // Any cached name and password in PlayerPrefs are removed once login succeeds.
                if (!string.IsNullOrEmpty(PlayerPrefs.GetString("cache_name")))
                {
                    PlayerPrefs.DeleteKey("cache_name");
                    PlayerPrefs.DeleteKey("cache_password");
                }
				
				GameMain.Username = account;
				GameMain.Password = password;
				// Coming from JYLogin clears the guest marker, but a fresh quick registration
				// below sets it again.
				if(GameMain.LastScenes.Equals("JYLogin")){
					GameMain.IsGuestAccount = string.Empty;
				}
				//记录游客名称
				if(GameMain.hasRegister)
				{
					// Reset first so the registration is counted and recorded only once for the
					// new user id.
					GameMain.hasRegister = false;
					GameMain.IsGuestAccount = "GuestAccount";
					GameMain.CountRegisterNumber(result.UserData._userID);
					RecordRegisterHelper.recordRegisterMethod(result.UserData._userID);
				}
				//记录是否修改初始密码
				if(GameMain.LastScenes.Equals("JYLogin")){
					GameMain.HasModifyInitialPW = "hasModify";
				}
                //调回大厅
                GameMain.LoadAppScenes("hall");
                return true;
            }
            else
            {
                loginSuccess = 0;
                errMsgStr = result.ErrorInfo;
                DebugManager.Log("login failed ", errMsgStr);
				WPServer_Login_Ret wpServerLoginRet = result.LoginRet;
				// iRes is checked first: 1 to 6 each show a fixed message and stop, while -1 with
				// failure text keeps the server error and continues into the dwRetVal flag checks
				// below.
				if (wpServerLoginRet.iRes == -1 && wpServerLoginRet.FailInfo.Length > 0)
				{
                    errMsgStr = result.ErrorInfo;
                }
                else if (wpServerLoginRet.iRes == 1)
				{
                    Dialog.Show(GameMain.Get("verify_msg10"), ClickBtn);
                    return false;
                }
				else if (wpServerLoginRet.iRes == 2)
				{
                    Dialog.Show(GameMain.Get("verify_msg10"), ClickBtn);
                    return false;
                }
				else if (wpServerLoginRet.iRes == 3)
				{
                    Dialog.Show(GameMain.Get("verify_msg11"), ClickBtn);
                    return false;
                }
				else if (wpServerLoginRet.iRes == 4)
				{
                    Dialog.Show(GameMain.Get("verify_msg11"), ClickBtn);
                    return false;
                }
				else if (wpServerLoginRet.iRes == 5)
				{
                    Dialog.Show(GameMain.Get("verify_msg13"), ClickBtn);
                    return false;
                }
				else if (wpServerLoginRet.iRes == 6)
				{
                    Dialog.Show(GameMain.Get("verify_msg12"), ClickBtn);
                    return false;
                }
				else if ((wpServerLoginRet.dwRetVal & 2u) == 2u)
				{
                    Dialog.Show(GameMain.Get("verify_msg10"), ClickBtn);
                    return false;
                }
                // dwRetVal is a bit set tested in this order and only the first matching flag is
                // reported, e.g. 12 has bits 4 and 8 and shows only the message for 4.
                if ((wpServerLoginRet.dwRetVal & 4u) == 4u)
				{
                    Dialog.Show(GameMain.Get("verify_msg14"), ClickBtn);
                }
				else if ((wpServerLoginRet.dwRetVal & 8u) == 8u)
				{
                    Dialog.Show(GameMain.Get("verify_msg15"), ClickBtn);
                }
				else if ((wpServerLoginRet.dwRetVal & 16u) == 16u)
				{
                    Dialog.Show(GameMain.Get("verify_msg16"), ClickBtn);
                }
				else if ((wpServerLoginRet.dwRetVal & 32u) == 32u)
				{
                    Dialog.Show(GameMain.Get("verify_msg17"), ClickBtn);
                }
				else if((wpServerLoginRet.dwRetVal & 128u) == 128u){
					//手机登录
					string mobileString = wpServerLoginRet.FailInfo;
					string[] mobileArray = mobileString.Split(',');
					if(mobileArray.Length>1)
					{
						HallLogic.m_mobile_number = mobileArray[1];
					}
					HallLogic.m_selfinfo.dwUserID = (uint)int.Parse(mobileArray[0]);
                    Dialog.Show(GameMain.Get("verify_msg1"), GotoVerfify);
					return false;
				}
				else if ((wpServerLoginRet.dwRetVal & 64u) == 64u){
                    Dialog.Show(GameMain.Get("verify_msg2"), GotoVerfify);
					return false;
				}
				else if((wpServerLoginRet.dwRetVal & 256u) == 256u){
					//手机登陆
                    Dialog.Show(GameMain.Get("verify_msg3"), GotoVerfify);
				}
				else if((wpServerLoginRet.dwRetVal & 512u) == 512u){
					//关联手机登陆
                    Dialog.Show(GameMain.Get("verify_msg4"), GotoVerfify);
				}
				//杀桌登录
				else if((wpServerLoginRet.dwRetVal & 1024u) == 1024u){
                    Dialog.Show(GameMain.Get("verify_msg9"), ClickBtn);
				}
				else
				{
                    // No known flag matched, so the server error text is shown.
                    ShowErrorDialog(errMsgStr);
                    DebugManager.Log("-----------ShowErrorDialog(errMsgStr);-------------");
				}
                return false;
            }
        }
        return false;
	}
    void GotoVerfify(bool isOK)
    {
        if (isOK)
        {
            // On the start-game path the GameMain credentials are copied into Login before the
            // verify scene loads.
            if (GameMain.isStartGameScene)
            {
                GameMain.LastScenes = "StartGame";
                Login.LoginName = GameMain.Username;
                Login.Password = GameMain.Password;
            }
            GameMain.LoadScenes("verify");
        }
    }
    void ClickBtn(bool isOK)
    {
        if (isOK)
        {
            // A pending phone login takes priority; its flag is cleared after returning to the
            // previous scene.
            if (VerifyPhone.loginByPhone)
            {
                GameMain.LastScenes = "StartGame";
                GameMain.BackScenes();
                VerifyPhone.loginByPhone = false;
                return;
            }
            if (GameMain.LastScenes.Equals("StartGame"))
            {
                // From the start-game scene, an empty username or one starting with GOLD goes back
                // instead of opening the login scene.
                if (string.IsNullOrEmpty(GameMain.Username) || GameMain.Username.StartsWith("GOLD"))
                {
                    DebugManager.Log("-----------ShowErrorDialog(errMsgStr);---------1----");
                    GameMain.LastScenes = "StartGame";
                    GameMain.BackScenes();
                    return;
                }
            }
            DebugManager.Log("-----------ShowErrorDialog(errMsgStr);---------2----");
            GameMain.isComeFromLoginScene = false;
            GameMain.LoadScenes("JYLogin");
        }
    }
    private void SendQuickRegisterRequest()
    {
        if (loginWordSprite != null)
        {
            loginWordSprite.spriteName = "registering_word";
            loginWordSprite.MakePixelPerfect();
            AdjustPosition();
        }
        common = GameObject.Find("Camera").GetComponent<CommModule>();
        common.RegUiMsgHandler(new UiMsgHandler(UIhandleMessage));
        //生成一个随机的密码
        GameMain.Password = StringUtil.getRandomPassword();
        common.FastRegister(GameMain.Password, GameMain.TagId);
        DebugManager.Log("SendQuickRegisterRequest-------->>>>>>");
    }
    private void getUsername()
    {
        // Only a successful result that carries a login name updates the stored username.
        if (ret.Success && ret.ResData.LoginName != null)
        {
            GameMain.Username = ret.ResData.LoginName;
            GameMain.CurrentUser.LoginName = ret.ResData.LoginName;
        }
    }

    private void ShowErrorDialog(string str)
    {
        DebugManager.Log("quick loging show error " + str + "<<--");
        if (!string.IsNullOrEmpty(errMsgStr))
        {
            // Bracketed six-digit codes get parentheses, e.g. "fail [123456]" becomes "fail
            // (123456)"; the text comes from errMsgStr, and an empty one falls back to a localized
            // prompt.
            str = Regex.Replace(errMsgStr, @"\[(\d{6})\]", "($1)");
            Dialog.Show(str, ClickBtn);
        }
        else
        {
            Dialog.Show(GameMain.Get("dialog_prompt3"), ClickBtn);
        }
    }
}
