/*
 * Drives the help scene, which has three tabs (rule, question, about), an about label and a
 * feedback form. Start binds the Escape key to a return to the hall and caches the question input
 * and its counter label; Update then refreshes the counter whenever the text changes. SendQuestion
 * checks the trimmed text, then posts the user's fields along with an MD5 check value. The send
 * button is disabled while the request runs, and a result dialog follows.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

public class Help : MonoBehaviour {

    /// <summary>
    /// Assigned in Start and read every frame by CountInput.
    /// </summary>
    UIInput input;
    UILabel inputCount;
    /// <summary>
    /// The last text seen, so the counter label is rebuilt only when the input actually changes.
    /// </summary>
    string inputText = string.Empty;

    private static string QuestionUrl = "http://feedback.example/Interface/MobileFeedBack.aspx";

    void Update()
    {
        CountInput();
    }

    void Start()
    {
        KeyEvent.Regist(new KeyEvent.ObjectKeyEvent(gameObject, KeyCode.Escape, delegate { OnBack(); return true; }));
        SetCopyRight();
        input = transform.FindChild("main/content_question/Input_1").GetComponent<UIInput>();
        inputCount = transform.FindChild("main/content_question/count").GetComponent<UILabel>();
    }

    void SetCopyRight()
    {
        transform.FindChild("main/content_about/Label").GetComponent<UILabel>().text = GameMain.Get("copyright");
    }

    /// <summary>
    /// Only the tab whose name matches the clicked object is shown; a click on any other object
    /// hides all three.
    /// </summary>
    void OnTabClick(GameObject obj)
    {
        SetShowState("rule", obj.name.Equals("rule"));
        SetShowState("question", obj.name.Equals("question"));
        SetShowState("about", obj.name.Equals("about"));
    }

    /// <summary>
    /// Sprites whose names contain "1" are left alone, which covers the selected "_1" tab sprites
    /// set by SetShowState. Any other sprite shrinks to 52 high and drops to y -44; OnRelease
    /// restores 56 and -42.
    /// </summary>
    void OnPress(GameObject obj)
    {
        UISprite us = obj.GetComponent<UISprite>();
        if (us.spriteName.IndexOf("1") == -1)
        {
            obj.transform.localScale = new Vector3(156, 52, 1);
            Vector3 pos = obj.transform.localPosition;
            pos.y = -44;
            obj.transform.localPosition = pos;
        }
    }

    void OnRelease(GameObject obj)
    {
        UISprite us = obj.GetComponent<UISprite>();
        if (us.spriteName.IndexOf("1") == -1)
        {
            obj.transform.localScale = new Vector3(156, 56, 1);
            Vector3 pos = obj.transform.localPosition;
            pos.y = -42;
            obj.transform.localPosition = pos;
        }
    }

    /// <summary>
    /// The selected tab uses its "_1" sprite at y -52, and the others use "_2" at y -42. The
    /// matching content panel is toggled along with it.
    /// </summary>
    void SetShowState(string name, bool state)
    {
        GameObject ob = transform.FindChild("Top/" + name).gameObject;
        GameObject content = transform.FindChild("main/content_" + name).gameObject;
        UISprite sprite = ob.GetComponent<UISprite>();

        string spriteName = name + (state ? "_1" : "_2");
        sprite.spriteName = spriteName;
        sprite.MakePixelPerfect();

        Vector3 pos = ob.transform.localPosition;
        pos.y = state ? -52 : -42;
        ob.transform.localPosition = pos;
        content.SetActive(state);
    }

    void OnBack()
    {
        GameMain.LoadAppScenes("hall");
    }

    void SendQuestion()
    {
        Collider send = transform.FindChild("main/content_question/Image Button").GetComponent<Collider>();
        UIInput content = transform.FindChild("main/content_question/Input_1").GetComponent<UIInput>();
        UIInput contact = transform.FindChild("main/content_question/Input_2").GetComponent<UIInput>();


        // Trimmed text is used for both checks and for the check value, so input made only of
        // whitespace counts as empty.
        string contentStr = content.text.Trim();

        if (contentStr.Equals(string.Empty))
        {
            Dialog.Show("您还没有填写内容！", null, true);
            return;
        }

        if (contentStr.Length > 500)
        {
            Dialog.Show("字数超出了500字，请精简一下吧。", null, true);
            return;
        }

        int gameid = GameMain.GAME_ID;
        string parm = "gameid=" + gameid
            + "&uid=" + GameMain.CurrentUser.Uid
            + "&loginname=" + HttpManager.UrlEncode(GameMain.CurrentUser.LoginName)
            + "&nickname=" + HttpManager.UrlEncode(GameMain.CurrentUser.Nickname)
            + "&phonetype=" + HttpManager.UrlEncode(PlatformHelper.GetPhoneType())
            + "&question=" + HttpManager.UrlEncode(contentStr)
            + "&contact=" + HttpManager.UrlEncode(contact.text);
        string salt = "YOUR_FEEDBACK_SALT";

        // The hash covers uid, login name, trimmed question and salt, but not the contact text.
        string checkValue = MD5Encrypt(GameMain.CurrentUser.Uid + GameMain.CurrentUser.LoginName + contentStr + salt);
        parm += "&checkvalue=" + checkValue;

        send.enabled = false;
        // This starts as "0", so if Post throws, the finally block still runs and shows the
        // failure dialog.
        string result = "0";

        try
        {
            result = HttpManager.Post(QuestionUrl, parm);
            DebugManager.Log("--------------POST DATA-----------\n" + parm + "\n-------------RESULT DATA------------\n" + result);
            return;
        }
        catch
        {
            DebugManager.Log("提交出现异常!");
            return;
        }
        finally
        {
            // Both returns above still pass through here. A reply counts as success only if it
            // contains "1|", and the success dialog's callback clears both inputs.
            if (result.IndexOf("1|") != -1)
            {
                Dialog.Show("感谢您的宝贵意见!", delegate(bool isOk) { content.text = string.Empty; contact.text = string.Empty; }, true); 
            }
            else
            {
                Dialog.Show("提交失败，请重试!", delegate(bool isOk) { return; }, true);
            }

            send.enabled = true;
        }
    }

    public static void Show()
    {
        GameMain.LoadAppScenes("help");
    }

    /// <summary>
    /// Hashes the UTF-8 bytes and writes each byte as two lowercase hex digits, giving 32
    /// characters.
    /// </summary>
    public static string MD5Encrypt(string strText)
    {
        MD5 md5 = MD5.Create();
        byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(strText));
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("x").PadLeft(2, '0'));
        }
        return sb.ToString();
    }

    void CountInput()
    {
        if (inputText == input.text)
        {
            return;
        }

        inputText = input.text;

        // For example, 480 characters show 20 remaining and 520 show 20 over; the limit matches
        // the 500 check in SendQuestion.
        if (inputText.Length <= 500)
        {
            inputCount.text = "[5d5a5a]还可以输入[9e3432]" + (500 - inputText.Length) + "[5d5a5a]字";
        }
        else
        {
            inputCount.text = "[5d5a5a]已超出[9e3432]" + (inputText.Length - 500) + "[5d5a5a]字";
        }
    }
}
