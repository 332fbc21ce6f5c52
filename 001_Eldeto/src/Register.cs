/*
 * Runs the account info screen, where the user views and edits login name, nickname and sex. It
 * also shows coins, win rate and a head picture chosen by sex. Start calls initScene, then fills
 * the fields from GameMain's register cache if a cached login name exists, otherwise from the
 * current account. The login name and nickname fields stay editable only when the current value
 * starts with "GOLD". ModifyData checks both names, decides through checkInfoModify whether
 * anything changed, and then shows a dialog with RegisterOrModify attached. The static loginName,
 * nickname and sex hold the submitted values. Every frame Update trims both inputs to their label
 * width and re-runs Start when needRefresh is set.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Eldeto.Common;

public class Register : MonoBehaviour
{
    public UIInput u_login;//登录名
    public UIInput u_nickname;//昵称
    public UICheckbox u_manCheckbox;
    public UICheckbox u_womanCheckbox;
    public UILabel u_money_label;
    public UILabel u_winRateLabel;//胜率
    public UILabel u_Label_award;//奖励文字
	private byte sexNumber;//性别 1表示男  0表示女

	/// <summary>
	/// Set by checkInfoModify; ModifyData and BackToHall read them to decide whether anything
	/// differs from the current user.
	/// </summary>
	private bool isModifyNickname = false;
	private bool isModifyUsername = false;
	private bool isModifySex = false;
    public static string loginName;
    public static string nickname;
    //这个性别默认是男性
    public static bool sex = true;
    //vip进入该界面时,是否需要刷新
    public static bool needRefresh = false;

	public float time1;
	public float time2 = 0.5f;
	//标记该页面是否是从连接的游戏页面进来的
	public static bool isFromConnecting = false;
	/// <summary>
	/// Guard flag: Update skips CheckCharsCount while it is true, and CheckCharsCount sets it back
	/// to false when it finishes.
	/// </summary>
	public bool check = false;


	void Update()
	{
		// The flag is cleared before Start runs, so one request causes exactly one refresh.
		if (needRefresh) {
				needRefresh = false;
				Start();
		}
		time1 += Time.deltaTime;
		if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape)) {
			if (time1 > time2) {
				time1 = 0;
				BackToHall();
			}
		}
		if(u_login != null && !check) {
			CheckCharsCount(u_login);
		}
		if (u_nickname != null && !check) {
			CheckCharsCount(u_nickname);
		}
	}

	void Start()
	{
        initScene();
		if (!string.IsNullOrEmpty(GameMain.register_cache_loginname)) {
			setSenceWithCacheData();
		} else {
			setSence();
		}
		isFromConnecting = false;
    }

	/// <summary>
	/// Measures the printed width of the text, scaled by the label's x scale cast to int, for
	/// example 2.0 becomes 2. While that width exceeds lineWidth - 3, it drops the last character
	/// and measures again. With a lineWidth of 200 the limit is 197, so text that prints at 210
	/// loses characters until it fits. The field is updated only if it was too wide.
	/// </summary>
	public void CheckCharsCount(UIInput input)
	{
		string str = input.text;
		float length = input.label.font.CalculatePrintedSize(str, true, UIFont.SymbolStyle.None).x * (int)input.label.transform.localScale.x;
		if (length > input.label.lineWidth - 3) {
			check = true;
			while (length > input.label.lineWidth - 3) {
				// input.text does not change inside the loop, so maxChars is set to one less than
				// the length the text had before trimming.
				input.maxChars = input.text.Length - 1;
				str = str.Substring (0, str.Length - 1);
				length = input.label.font.CalculatePrintedSize(str, true, UIFont.SymbolStyle.None).x * (int)input.label.transform.localScale.x;
			}
			input.text = str;
			// The label is repositioned and refreshed so the shortened text shows at once.
			input.label.MakePositionPerfect();
			input.UpdateLabel();
		}
		check = false;
	}


    private void initScene()
    {
		GameMain.isFromModifyPWScene = false;

        // The statics are reset here because they outlive scene loads; sex defaults to true, which
        // means male.
        loginName = null;
        nickname = null;
        sex = true;
        if (u_money_label != null)
        {
            u_money_label.text = GameMain.CurrentUser.Coin + string.Empty;
        }
        if (u_winRateLabel != null)
        {
            u_winRateLabel.text = GameMain.MyWinRate;
        }

        UISprite headSprite = GameObject.Find("headPic").GetComponent<UISprite>();
        if (headSprite != null)
        {
            if (GameMain.CurrentUser.Sex)
            {
                headSprite.spriteName = "male_pic";
            }
            else
            {
                headSprite.spriteName = "female_pic";
            }
            headSprite.MakePixelPerfect();
        }

		// A guest account that has not changed its initial password gets the modify_pw_1 wording
		// on the password label.
		if (!string.IsNullOrEmpty(GameMain.IsGuestAccount) && this.gameObject != null && string.IsNullOrEmpty(GameMain.HasModifyInitialPW)) {
			GameObject modifyPW = GameObject.Find("Label_pw");
			modifyPW.GetComponent<UILabel>().text = GameMain.Get("modify_pw_1");
		}

		// The award label appears only for usernames beginning with "GOLD"; otherwise it is
		// hidden.
		if (!string.IsNullOrEmpty (GameMain.Username) && GameMain.Username.StartsWith ("GOLD")) {
				u_Label_award.text = GameMain.Get("modify_info_prompt2");
		} else {
				u_Label_award.gameObject.SetActive(false);
		}
    }

	private void setSenceWithCacheData()
	{
		if (u_nickname != null)
		{
			u_nickname.text = GameMain.register_cache_nickname;
			nickname = u_nickname.text;
		}
		if (u_manCheckbox != null && u_womanCheckbox != null)
		{
			// The sex comes from the "register_cache_sex" key, with 1 as the default. Only the
			// value 1 changes a checkbox, and any other value leaves both checkboxes as the scene
			// set them.
			int sexnum = PlayerPrefs.GetInt("register_cache_sex",1);
			if(sexnum == 1){
				u_manCheckbox.isChecked = true;
			}
		}
		if (u_login != null)
		{
			u_login.text = GameMain.register_cache_loginname;
			loginName = u_login.text;
			// The username lock is reapplied only when the screen is reached back through
			// DoModifyPW.
			if (isFromConnecting) {
				if (GameMain.Username.StartsWith ("GOLD")) {
					PlayerPrefs.SetInt("ModifyUsername" , 1);
				} else {
					PlayerPrefs.SetInt("ModifyUsername" , 0);
				}
				// The flag is written and then read straight back: 1 for a "GOLD" username keeps
				// the field editable, and 0 disables it, greys it and hides Username_edit.
				if (PlayerPrefs.GetInt ("ModifyUsername") == 0) {
					u_login.enabled = false;
					u_login.label.color = Color.gray;
					if (GameObject.Find ("Username_edit") != null) {
						GameObject.Find ("Username_edit").SetActive (false);
					}
				}
			}
		}
		
		if (!string.IsNullOrEmpty(GameMain.HasModifyInitialPW)) {
			GameObject modifyPW = GameObject.Find("Label_pw");
			if (this.gameObject != null) {
				modifyPW.GetComponent<UILabel>().text = GameMain.Get("modify_pw_7");
			}
		}
		// The nickname stays editable only when GameMain.Nickname starts with "GOLD"; otherwise it
		// is disabled and its edit button hidden.
		if (GameMain.Nickname.StartsWith ("GOLD")) {}
		else {
				u_nickname.enabled = false;
				u_nickname.label.color = Color.gray;
				if (GameObject.Find ("Nickname_edit") != null) {
						GameObject.Find ("Nickname_edit").SetActive (false);
				}
		}
		// The cache is cleared once applied, so the next Start without new cache data uses
		// setSence.
		GameMain.deleteRegisterSceneCacheData();
	}

    /// <summary>
    /// Fills the fields from the current account. The nickname lock sits inside the u_login check,
    /// so it applies only when the login input exists.
    /// </summary>
    private void setSence()
    {
        if (u_nickname != null)
        {
            u_nickname.text = GameMain.Nickname;
        }
        if (u_manCheckbox != null && GameMain.CurrentUser.Sex)
        {
            u_manCheckbox.isChecked = true;
        }
        if (u_login != null)
        {
            u_login.text = GameMain.Username;
            loginName = u_login.text;
			if (GameMain.Username.StartsWith ("GOLD")) {
					PlayerPrefs.SetInt("ModifyUsername" , 1);
			} else {
					PlayerPrefs.SetInt("ModifyUsername" , 0);
			}

			if (PlayerPrefs.GetInt ("ModifyUsername") == 0) {
					u_login.enabled = false;
					u_login.label.color = Color.gray;
					if (GameObject.Find ("Username_edit") != null) {
							GameObject.Find ("Username_edit").SetActive (false);
					}
			}
			if (GameMain.Nickname.StartsWith ("GOLD")) {}
			else {
					u_nickname.enabled = false;
					u_nickname.label.color = Color.gray;
					if (GameObject.Find ("Nickname_edit") != null) {
							GameObject.Find ("Nickname_edit").SetActive (false);
					}
			}
        }
    }



    //保存信息
    public void ModifyData()
    {
		if (u_login != null && u_nickname != null)
		{
				loginName = u_login.text;
				
				nickname = u_nickname.text;

				DebugManager.Log("loginName --->" + loginName +"<<--");
				// The length used for the 4–16 rule is the character count plus
				// StringUtil.getChineseNumber's result for the same string.
				int num_loginName = StringUtil.getChineseNumber(loginName);
				int len_loginName = loginName.Length + num_loginName;

				// An empty check runs before the length check so a blank name gets its own
				// message.
				if (loginName.Trim().Equals(string.Empty))
				{
						Dialog.Show(GameMain.Get("dialog_register_error5"), ClickBtn, true);
						return;
				}
				//匹配数字、汉字、字母
				string regex1 = "(^[_A-Za-z0-9\u4E00-\u9FA5]*$)";
				//验证 Username
				if (len_loginName >= 4 && len_loginName <= 16)
				{
						DebugManager.Log("loginName ok ");
				}
				else
				{
						Dialog.Show(GameMain.Get("dialog_register_error1"), ClickBtn, true);
						return;
				}
				//匹配 Username 中的字符是否合法
				if (!Regex.IsMatch(loginName, regex1))
				{
						Dialog.Show(GameMain.Get("dialog_register_error9"), ClickBtn, true);
						return;
				}
				if (nickname.Trim().Equals(string.Empty))
				{
						Dialog.Show(GameMain.Get("dialog_register_error7"), ClickBtn, true);
						return;
				}
				//验证nickname
				int num_nickname = StringUtil.getChineseNumber(nickname);
				int len_nickname = nickname.Length + num_nickname;
				string regex2 = "(^[_A-Za-z0-9\u4E00-\u9FA5]*$)";
				if (len_nickname >= 4 && len_nickname <= 16)
				{
						DebugManager.Log("nickname ok ");
				}
				else
				{
						Dialog.Show(GameMain.Get("dialog_register_error3"), ClickBtn, true);
						return;
				}
				if (!Regex.IsMatch(nickname, regex2))
				{
						Dialog.Show(GameMain.Get("dialog_register_error10"), ClickBtn, true);
						return;
				}
				// When the stored login name starts with "GOLD", changing only the login name
				// while the nickname stays the same is refused. The next block refuses the same
				// one-sided change for a "GOLD" nickname.
				if (loginName != null && !loginName.Equals(GameMain.CurrentUser.LoginName) && GameMain.CurrentUser.LoginName.StartsWith("GOLD")
					&& nickname.Equals(GameMain.CurrentUser.Nickname)) {
						Dialog.Show (GameMain.Get ("modifynicknameMsg1"), null, true);
						return;
				}
				if (nickname != null && !nickname.Equals(GameMain.CurrentUser.Nickname) && GameMain.CurrentUser.Nickname.StartsWith("GOLD")
					&& loginName.Equals(GameMain.CurrentUser.LoginName)) {
						Dialog.Show (GameMain.Get ("modifynicknameMsg1"), null, true);
						return;
				}
				DebugManager.Log("loginName"+ loginName);
				DebugManager.Log("nickname"+ nickname);

		}




        // The man checkbox alone decides sex; unchecked means female.
        if (u_manCheckbox.isChecked)
        {
            sex = true;
        }
        else
        {
            sex = false;
        }


        checkInfoModify();
		// If checkInfoModify finds nothing different from the current user, a notice is shown and
		// nothing is submitted.
		if (!isModifyUsername && !isModifyNickname && !isModifySex) {
				Dialog.Show(GameMain.Get("modify_info_prompt7"),(bool isOK)=>{return;}, true);
				return;
		}

		GameMain.isConnecting = true;
		Submit ();
    }

    private void Submit()
    {
			GameObject saveIntent = Dialog.Show(GameMain.Get("modify_info_prompt4"));
			saveIntent.AddComponent<RegisterOrModify>();
    }

    private void ClickBtnNotSave(bool isOK)
    {
        if (isOK)
        {
        }
    }

    public void ClickBtn(bool isOK)
    {
        if (isOK)
        {
        }
    }

    private void BackToHall()
    {
        checkInfoModify();
        // Any unsaved difference triggers a confirmation dialog, and ClickBtnLeave loads the hall
        // only on OK.
        if (isModifyUsername || isModifyNickname || isModifySex)
        {
            Dialog.Show(GameMain.Get("modify_info_prompt1"), ClickBtnLeave, false);
        }
        else
        {
            isFromConnecting = false;
			GameMain.LoadAppScenes("hall");
        }
    }

    /// <summary>
    /// Compares each field with the account: the login field with GameMain.Username, the nickname
    /// with CurrentUser.Nickname, and the man checkbox with CurrentUser.Sex, where true means male.
    /// </summary>
    private void checkInfoModify()
    {
        if (!GameMain.Username.Equals(u_login.text))
        {
            isModifyUsername = true;
        }
        else
        {
            isModifyUsername = false;
        }

        if (!GameMain.CurrentUser.Nickname.Equals(u_nickname.text))
        {
            isModifyNickname = true;
        }
        else
        {
            isModifyNickname = false;
        }

        if (u_manCheckbox.isChecked == GameMain.CurrentUser.Sex)
        {
            isModifySex = false;
        }
        else
        {
            isModifySex = true;
        }
    }


    private void ClickBtnLeave(bool isOK)
    {
        if (isOK)
        {
            isFromConnecting = false;
			GameMain.LoadScenes("hall");
        }
    }

    /// <summary>
    /// 登录名和昵称都修改正确执行密码修改
    /// </summary>
    private void DoModifyPW()
    {
        // Saves the current edits to the register cache with the account password, so they can be
        // restored when this screen starts again. It also sets isFromConnecting so the field locks
        // are reapplied then.
        isFromConnecting = true;
        loginName = u_login.text;
        nickname = u_nickname.text;
        sex = u_manCheckbox.isChecked ? true : false;

        //cache
        GameMain.saveRegisterSceneCacheData(loginName, GameMain.Password, nickname, sex);
        // Clears ModifyPW's statics and cached keys so the password screen opens with empty
        // fields.
        ModifyPW.passwordSet = null;
        ModifyPW.passwordOld = null;
        ModifyPW.passwordNew = null;
		ModifyPW.DeleteCache();
        GameMain.LoadScenes("modifyPwScene");
    }
}
