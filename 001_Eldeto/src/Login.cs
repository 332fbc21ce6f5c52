/*
 * Runs the login screen: it fills the account and password fields, checks what the user typed, and
 * then hands off to the "connecting" scene. Start clears the static LoginName and Password and
 * then fills the inputs. They come either from the "cache_name"/"cache_password" PlayerPrefs keys
 * or from GameMain's current account. DoLoginAction saves the typed text to those keys and to the
 * statics before checking it, and loads "connecting" only when every check passes. On Android,
 * Escape clears the cached keys and goes back through GameMain.BackScenes.
 */
using UnityEngine;
using Eldeto.Common;
using System;
using System.Text.RegularExpressions;

public class Login : MonoBehaviour
{
    // 登录账号输入框
    public UIInput u_Login_input;
    // 登录密码输入框
    public UIInput u_Password_input;
    // 登录名
    public static string LoginName = null;
    // 密码
    public static string Password;

    /// <summary>
    /// time1 adds up frame time and time2 is the shortest gap, in seconds, between two handled
    /// Escape presses.
    /// </summary>
    public float time1;
    public float time2 = 0.5f;

    private void Update()
    {
        time1 += Time.deltaTime;
        // GetKey stays true on every frame the key is held, so the time1 > time2 test and the
        // reset to 0 allow at most one BackToStartGame every 0.5s. Holding Escape for 1.2s fires
        // it about twice.
        if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
        {
            if (time1 > time2)
            {
                time1 = 0;
                BackToStartGame();
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // These statics outlive scene loads, so they are cleared each time the scene starts and
        // old values are not shown again.
        LoginName = null;
        Password = null;
        initMyData();
    }

    void initMyData()
    {
        if (u_Login_input != null)
        {
            // The cached PlayerPrefs values are used only when the name is non-empty and
            // GameMain.isComeFromLoginScene is false; otherwise GameMain's current account fills
            // the fields.
            if (PlayerPrefs.GetString("cache_name") != null && PlayerPrefs.GetString("cache_name").Length > 0 && !GameMain.isComeFromLoginScene)
            {
                u_Login_input.text = PlayerPrefs.GetString("cache_name");
                u_Password_input.text = PlayerPrefs.GetString("cache_password");
            }
            else
            {
                DebugManager.Log("GameMain.Username", GameMain.Username);
                if (u_Login_input != null && !string.IsNullOrEmpty(GameMain.Username))
                {
                    u_Login_input.text = GameMain.Username;
                }

                // This guard tests Username rather than Password, so the password field is filled
                // and masked only when a username is present.
                if (u_Password_input != null && !string.IsNullOrEmpty(GameMain.Username))
                {
                    u_Password_input.text = GameMain.Password;
                    u_Password_input.isPassword = true;
                }
            }
        }

        UILabel versionText = this.transform.Find("version").GetComponentInChildren<UILabel>();
        if (versionText != null)
        {
            versionText.text = GameMain.Get("version_number");
        }
    }

    public void BackToStartGame()
    {
        PlayerPrefs.DeleteKey("cache_name");
        PlayerPrefs.DeleteKey("cache_password");
        GameMain.LastScenes = "StartGame";
        GameMain.BackScenes();
    }

    /// <summary>
    /// The raw field text is written to the statics and the PlayerPrefs cache before any check, so
    /// rejected input also replaces the cached values.
    /// </summary>
    public void DoLoginAction()
    {
        LoginName = u_Login_input.text;
        Password = u_Password_input.text;

        PlayerPrefs.SetString("cache_name",u_Login_input.text);
        PlayerPrefs.SetString("cache_password",u_Password_input.text);

        // Trim makes a name made only of whitespace count as empty.
        if (LoginName.Trim().Length < 1)
        {
            Dialog.Show(GameMain.Get("dialog_prompt1"), ClickSure, true);
            return;
        }
        if (Password.Trim().Length < 1)
        {
            Dialog.Show(GameMain.Get("dialog_prompt2"), ClickSure, true);
            return;
        }

        // The pattern matches any run of characters above U+00FF, so a password holding one such
        // character is rejected; a password of plain ASCII or Latin-1 characters passes.
        Regex match = new Regex(@"[^\x00-\xFF]+");
        DebugManager.Log("password ok " + match.IsMatch(Password));
        if (match.IsMatch(Password))
        {
            Dialog.Show(GameMain.Get("dialog_register_error8"), ClickSure, true);
            return;
        }
            
        DebugManager.Log("password ok ");

        GameMain.isStartGameScene = false;
        GameMain.LoadAppScenes("connecting");
    }

    public void ClickSure(bool isOK)
    {
        if (isOK)
        {
            Debug.Log("------Do OK---");
        }
    }

    public delegate void MyDelegate_YES();
}
