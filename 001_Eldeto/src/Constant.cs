/*
 * Shared string keys and scene names. The two cache keys name PlayerPrefs entries, which
 * VerifyPhone.clickBack deletes. The scene constants are names passed when loading scenes, such as
 * SCENES_CONNECTING in VerifyPhone.connect.
 */
using UnityEngine;

public class Constant
{
    public const string  CACHE_USERNAME = "cache_name";
    public const string CACHE_PASSWORD = "cache_password";
    public const string  MODIFY_USERNAME = "ModifyUsername";
    public const int LAST_LOGIN_TYPE_NORMAL = 0; // 普通登录

    public const int FILL_INFO_SHOW_MONEY = 30000;

    public const string SCENES_LOGIN = "StartGame";
    public const string SCENES_HALL = "hall";
    public const string SCENES_HELP = "help";
    public const string SCENES_FILLUSERDATA = "RegisterInfo";
    public const string SCENES_GAME = "game";
    public const string SCENES_JYLOGIN = "JYLogin";
    public const string SCENES_VERIFY = "verify";
    public const string SCENES_CONNECTING = "connecting";
    public const string SCENES_MODIFY_PW = "modifyPwScene";
}
