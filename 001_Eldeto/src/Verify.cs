/*
 * Drives the verification screen. On start it registers a message handler, and when a bound mobile
 * number is known it switches to the mobile-code tab and shows that number. Submitting either code
 * stores it in GameMain.VerifyCode, records whether mobile login is used, and reloads the
 * connecting scene to retry login. Cancel returns to the previous scene or the login scene.
 * Bind-mobile replies are shown in a dialog.
 */
using UnityEngine;
using Eldeto.Common;

public class Verify : MonoBehaviour
{
    public GameObject card_btn0;
    public GameObject card_btn1;
    public GameObject page0;
    public GameObject page1;
    private CommModule common;
    void Start()
    {
        common = gameObject.GetComponent<CommModule>();
        common.RegUiMsgHandler(new UiMsgHandler(UIHandleMessage));
        string bindTel = HallLogic.m_mobile_number;
        if (!string.IsNullOrEmpty(bindTel))
        {
            card_btn0.SetActive(true);
            // Moves card_btn1 to x 230 with its unselected look while page0 replaces page1.
            card_btn1.transform.localPosition = new Vector3(230, 0, 0);
            card_btn1.transform.FindChild("hide").gameObject.SetActive(true);
            card_btn1.transform.FindChild("show").gameObject.SetActive(false);
            page1.SetActive(false);
            page0.SetActive(true);
            GameObject.Find("mobile_number").GetComponent<UILabel>().text = bindTel;
        }
    }
    void Update()
    {
    }
    private void SubmitCode()
    {
        string result = GameObject.Find("Input_code").GetComponent<UIInput>().text;
        // Empty input shows a prompt and stays on this screen.
        if (string.IsNullOrEmpty(result))
        {
            //提示：请输入验证码
            Dialog.Show(GameMain.Get("verify_msg7"));
            return;
        }
        GameMain.VerifyCode = result;
        HallLogic.login_with_mobile = false;
        GameMain.LastLoginType = Constant.LAST_LOGIN_TYPE_NORMAL;
        Application.LoadLevel("connecting");
    }
    private void SubmitMobileCode()
    {
        string result = GameObject.Find("Input_mobile_code").GetComponent<UIInput>().text;
        if (string.IsNullOrEmpty(result))
        {
            //提示：请输入验证码
            Dialog.Show(GameMain.Get("verify_msg8"));
            return;
        }
        GameMain.VerifyCode = result;
        HallLogic.login_with_mobile = true;
        GameMain.LastLoginType = Constant.LAST_LOGIN_TYPE_NORMAL;
        Application.LoadLevel("connecting");
    }
    private void CancelBtn()
    {
        // With stored name and password the user returns to the previous scene; otherwise the
        // login scene opens.
        if (GameMain.Username != null && GameMain.Password != null
            && GameMain.Username.Length > 0 && GameMain.Password.Length > 0)
        {//直接进大厅

            GameMain.LastScenes = "StartGame";
            GameMain.BackScenes();
        }
        else
        {// 进登录界面
            GameMain.LoadScenes("JYLogin");
        }
    }
    private void GetMobileCode()
    {
        // Requests a code for the stored mobile number.
        common.SendBindMobileReq(80, HallLogic.m_mobile_number, string.Empty, string.Empty);
    }
    private bool UIHandleMessage(MsgItem item)
    {
        // Only bind-mobile replies are handled. Success shows a localized message, failure shows
        // the server's ResultInfo, and every message returns true.
        if (item.idMain == Pub.MAIN_CLT2HALL && item.idSub == 17)
        {
            WPServer_Bind_Mobile_Resp resp = (WPServer_Bind_Mobile_Resp)item.msg;
            string message = string.Empty;
            if (resp.bSuccess == 1)
            {
                //验证成功
                message = GameMain.Get("verify_msg6");
            }
            else
            {
                //验证失败
                message = resp.ResultInfo;
            }
            Dialog.Show(message);
        }
        return true;
    }
}
