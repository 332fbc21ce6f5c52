/*
 * Runs the start screen. Awake records "StartGame" as the last scene and shows a quit dialog when
 * a forced update is required. Otherwise, while the static isNeedAutoLogin is true, it moves any
 * stored quick credentials into GameMain and sets up the hall module. Update enables the buttons
 * after 0.5s, opens a quit dialog on Android Escape, and once quitting is confirmed waits 0.6s
 * before Application.Quit. Both start buttons load their scene and turn off auto-login for later
 * visits.
 */
using UnityEngine;
using Eldeto.Common;

public class SydazoLogo : MonoBehaviour
{
	private const float lastTime = 1.2f;
	private bool canQuit;
	private HallModule hall;
	//退出游戏的等待时间
	private float time1 = 0.6f;
	private float time2 = 0f;
	private float time3 = 1f;
	private float time = 0f;
	//判断是否可点击
	private bool canclick = false;
	/// <summary>
	/// Static, so it survives scene changes: after a button click turns it off, later visits skip
	/// AutoLogin.
	/// </summary>
	public static bool isNeedAutoLogin = true;

	void Awake ()
	{
		GameMain.LastScenes = "StartGame";
		VerifyPhone.loginByPhone = false;
		// When an update is forced, the return skips auto-login; confirming the dialog starts the
		// quit countdown through quitApp.
		if (GameMain.ForceUpdate ()) {
				Dialog.Show (GameMain.Get ("update_info1"), quitApp, true);
				return;
		}
		DebugManager.Log ("-----------isNeedAutoLogin------------- " + isNeedAutoLogin);
		if (isNeedAutoLogin) {
				AutoLogin ();
		}
	}


	//自动登录
	void AutoLogin ()
	{
		string username = PlayerPrefs.GetString ("quick_username",string.Empty);
		string passWord = PlayerPrefs.GetString ("quick_password", string.Empty);
		// The quick credentials are used once: they are copied into GameMain and their keys
		// deleted, so a later start does not find them again.
		if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(passWord)) {
				//账号密码随机自动登陆
				GameMain.Username = username;
				GameMain.Password = passWord;
				PlayerPrefs.DeleteKey("quick_password");
				PlayerPrefs.DeleteKey("quick_username");
		}
		
		// These calls run whether or not quick credentials were found.
		GameMain.ChannelInfoAndDeviceBrand ();
		
		hall = GameMain.Hall;
		hall.GameId = GameMain.GAME_ID;
	}

	//普通登录
	void SendLoginRequest ()
	{
		if (!string.IsNullOrEmpty (GameMain.Username) && !string.IsNullOrEmpty (GameMain.Password)) {
				DebugManager.Log ("-- auto Login  start ------------");
				DebugManager.Log ("-- auto Login  GameMain.Username --------", GameMain.Username);
				DebugManager.Log ("-- auto Login  GameMain.Password --------", "******");
				GameMain.isStartGameScene = true;
				GameMain.LoadAppScenes ("connecting");
				isNeedAutoLogin = false;
				DebugManager.Log ("-----------SendLoginRequest------------- ");
		}
	}

	//退出游戏
	private void quitApp (bool isOK)
	{
		if (isOK) {
				canQuit = true;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		time2 += Time.deltaTime;
		// Buttons respond only after time2 exceeds time3 * 0.5, which is 0.5s.
		if (!canclick && time2 > time3 * 0.5f ) {
				canclick = true;
		}

		// GetKeyUp fires once per release, and resetting time2 means another quit dialog needs one
		// more second.
		if (Application.platform == RuntimePlatform.Android &&
		    Input.GetKeyUp (KeyCode.Escape) && time2 >= time3) {
				time2 = 0f;
				QuitGame ();
		}

		// After confirmation the app quits once time reaches 0.6s, about 36 frames at 60 fps.
		if (canQuit) {
				time += Time.deltaTime;
				if (time >= time1) {
						time = 0f;
						canQuit = false;
						Application.Quit ();
				}
		}
	}

	void QuitGame ()
	{
		Dialog.Show (GameMain.Get ("dialog_quitApp"), ClickBtnGoBack, "btn_quit", "btn_no");
	}

	public void ClickBtnGoBack (bool isOK)
	{
		if (isOK) {				
				// The hall connection is closed first, plus the service on Android; Update then
				// performs the delayed quit.
				HallModule.Singleton.Disconnect ();
				if (Application.platform == RuntimePlatform.Android) {
						GameMain.closeService ();
				}
				canQuit = true;
		} else {
				DebugManager.Log ("cancel quit app");
		}
	}

	private void ClickStartGame ()
	{
		if (canclick) {
				GameMain.isStartGameScene = true;
				GameMain.LoadAppScenes ("connecting");
				isNeedAutoLogin = false;
		}
	}

	private void ClickJYLogin ()
	{
		if (canclick) {
				GameMain.isComeFromLoginScene = true;
				GameMain.LoadScenes ("JYLogin");
				isNeedAutoLogin = false;

		}
	}

	private void Destroy ()
	{
		isNeedAutoLogin = false;
	}

}
