/*
 * Lets the user either set a first password or change the current one, on one of two panels. A
 * guest account (IsGuestAccount non-empty) that has not yet changed its initial password
 * (HasModifyInitialPW empty) gets the set panel; every other account gets the modify panel. Start
 * and DoModify test this same condition, so the checks always match the visible panel. DoModify
 * puts the typed values in the static password fields, checks them with checkPw, and on success
 * Submit shows a dialog with a RegisterOrModify component attached. Back asks for confirmation
 * when any field holds text, and leaving always clears the three cached PlayerPrefs keys.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class ModifyPW : MonoBehaviour
{	// 登录账号输入框
	public UIInput OldPw_Input;
	public UIInput NewPw_Input;
	/// <summary>
	/// These statics are the values handed on after Submit; Start clears them and
	/// Register.DoModifyPW also nulls them before loading this scene.
	/// </summary>
	public static string passwordSet = null;
	public static string passwordOld;
	public static string passwordNew;
	private bool hasModify = false;

	public float time1;
	public float time2 = 0.5f;
	//修改页面的初始密码输入框和设置页面的输入框

	public UIInput SetPW_Input;
	public UIPanel setPanel;
	public UIPanel ModifyPanel;
	/// <summary>
	/// Records which panel Start chose: true for the set panel, false for the modify panel.
	/// </summary>
	public static bool isSetPassword = false;

	void Update ()
	{
		time1 += Time.deltaTime;
		if (Application.platform == RuntimePlatform.Android && Input.GetKey (KeyCode.Escape)) {
				if (time1 > time2) {
						time1 = 0;
						Back ();
				}
		}
	}	// Use this for initialization

	void Start ()
	{
		passwordSet = null;
		passwordOld = null;
		passwordNew = null;
		// Cleared on entry; Submit sets it back to true once a request goes out.
		GameMain.isFromModifyPWScene = false;//标记

		// The set panel appears only for a guest account whose initial password is unchanged; this
		// must match the branch DoModify uses.
		if (!string.IsNullOrEmpty (GameMain.IsGuestAccount) && string.IsNullOrEmpty (GameMain.HasModifyInitialPW)) {
				//设置密码
				setPanel.gameObject.SetActive (true);
				ModifyPanel.gameObject.SetActive (false);
				string password_set = null;
				password_set = PlayerPrefs.GetString ("register_cache_password_set");
				if (!string.IsNullOrEmpty (password_set)) {
						SetPW_Input.text = password_set;
				}
				isSetPassword = true;
		} else {
				//修改密码
				setPanel.gameObject.SetActive (false);
				ModifyPanel.gameObject.SetActive (true);
				string password_old = PlayerPrefs.GetString ("register_cache_password_old");
				string password_new = PlayerPrefs.GetString ("register_cache_password_new");
				// The cached old and new values are restored only as a pair, when both are
				// non-empty.
				if (!string.IsNullOrEmpty (password_old) && !string.IsNullOrEmpty (password_new)) {
						OldPw_Input.text = password_old;
						NewPw_Input.text = password_new;
				}
				isSetPassword = false;
		}
	}

	void DoModify ()
	{
		if (!string.IsNullOrEmpty (GameMain.IsGuestAccount) && string.IsNullOrEmpty (GameMain.HasModifyInitialPW)) {
				//设置密码
				passwordSet = SetPW_Input.text; 
				// A space anywhere is rejected before checkPw runs. In the modify branch only the
				// new password gets this space check.
				if (passwordSet.Contains (" ")) {
						Dialog.Show (GameMain.Get ("modify_pw_8"), ClickBtn, true);
						return;
				}
				if (!checkPw (passwordSet, "modify_pw_6", true)) {
						return;
				}
		} else {
				//修改密码
				passwordOld = OldPw_Input.text; 
				passwordNew = NewPw_Input.text; 
				if (passwordNew.Contains (" ")) {
						Dialog.Show (GameMain.Get ("modify_pw_8"), ClickBtn, true);
						return;
				}
				// isNew is false for the old password, so only the username-equality, empty and
				// character checks apply to it, not the 6–16 length rule.
				if (!checkPw (passwordOld, "modify_pw_4", false)) {
						return;
				}
				if (!checkPw (passwordNew, "modify_pw_5", true)) {
						return;
				}
				// String.Equals is an ordinal, case-sensitive comparison, so "Abc123" and "abc123"
				// count as different.
				if (passwordNew.Equals (passwordOld)) {
						Dialog.Show (GameMain.Get ("modify_pw_3"), ClickBtn, true);
						return;
				}
				
		}
		GameMain.isConnecting = true;
		Submit ();
	}

	private void Submit ()
	{
		GameMain.isFromModifyPWScene = true;
		// Dialog.Show returns the dialog's GameObject, and adding RegisterOrModify to it attaches
		// that behaviour to the prompt.
		GameObject saveIntent = Dialog.Show (GameMain.Get ("modify_info_prompt4"));
		saveIntent.AddComponent<RegisterOrModify> ();
	}

	/// <summary>
	/// Returns false after showing one dialog for the first check that fails. The checks run in
	/// order: equal to the username, empty, characters above U+00FF, and then, for a new password
	/// only, a length of 6–16. For example, a new password "abc12" passes the first three checks
	/// and fails on length 5.
	/// </summary>
	private bool checkPw (string password, string wordsKey, bool isNew)
	{
		//检查密码是否含有汉字
		Regex match = new Regex(@"[^\x00-\xFF]+");
		DebugManager.Log("password ok " + match.IsMatch(password));
		// This comparison runs before the empty check, so a password equal to the username is
		// rejected even when the other rules would pass.
		if (password.Equals (GameMain.Username)) {
			Dialog.Show (GameMain.Get ("dialog_register_error4"), ClickBtn, true);
			return false;
		}
		if (!string.IsNullOrEmpty (password)) {
			if (match.IsMatch (password)) {
					Dialog.Show (GameMain.Get ("dialog_register_error8"), ClickBtn, true);
					return false;
			}
			if (isNew) { 
					// Length counts UTF-16 characters, and the bounds are inclusive: 6 and 16
					// pass, 5 and 17 fail.
					if (password.Length >= 6 && password.Length <= 16) {
							DebugManager.Log ("password ok ");
					} else {
							Dialog.Show (GameMain.Get ("dialog_register_error2"), ClickBtn, true);
							return false;
					}

			}
		} else {
				// wordsKey lets each caller show its own "empty field" message.
				Dialog.Show (GameMain.Get (wordsKey), ClickBtn, true);
				return false;
		}
		return true;
	}

	public void ClickBtn (bool isOK)
	{
		if (isOK) {
		}
	}

	private void Back ()
	{
		// All three inputs are checked, including those on the hidden panel, so text left there
		// also counts as a change.
		if (!string.IsNullOrEmpty(SetPW_Input.text) || !string.IsNullOrEmpty(NewPw_Input.text) || !string.IsNullOrEmpty(OldPw_Input.text)) {
				hasModify = true;
		} else {
				hasModify = false;
		}
		if (hasModify) {
				// Passing false to Dialog.Show differs from the other calls; the scene is left
				// only when ClickBackBtn receives OK.
				Dialog.Show (GameMain.Get ("modify_pw_2"), ClickBackBtn, false);
		} else {
				GameMain.LoadScenes ("RegisterInfo");
				DeleteCache ();
		}
	}

	private void ClickBackBtn (bool isOK)
	{
		if (isOK) {
				GameMain.LoadScenes ("RegisterInfo");
				DeleteCache ();
		}
	}

	/// <summary>
	/// Static so Register.DoModifyPW can clear these keys before it opens this scene.
	/// </summary>
	public static void DeleteCache()
	{
		PlayerPrefs.DeleteKey("register_cache_password_set");
		PlayerPrefs.DeleteKey("register_cache_password_old");
		PlayerPrefs.DeleteKey("register_cache_password_new");
	}

}
