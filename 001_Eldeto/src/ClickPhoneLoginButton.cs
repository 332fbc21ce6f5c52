/*
 * Handles a tap on the phone-login button. With no phone account saved in PlayerPrefs, it opens
 * the phone-number login scene and clears the auto-login flag. With one saved, it goes straight to
 * VerifyPhone.connect.
 */
using UnityEngine;

public class ClickPhoneLoginButton : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnClick()
    {
        string phone_account = PlayerPrefs.GetString(VerifyPhone.phoneAccountKey, string.Empty);

        if (string.IsNullOrEmpty(phone_account))
        {
            GameMain.LoadScenes("PhoneNumberLogin");
            SydazoLogo.isNeedAutoLogin = false;
        }
        else
        {
            DebugManager.Log("VerifyPhone.loginByPhone connect ");

            VerifyPhone.connect();
        }
    }

}
