/*
 * Static store for global game state: screen and game constants, the current user, scene
 * navigation and text lookup tables. Settings and player data sit behind properties with lazily
 * loaded backing fields, where -1 or an empty string means "not yet read from PlayerPrefs". Their
 * setters write through to PlayerPrefs only when the value changes. LoadScenes records the last
 * non-"connecting" scene and raises isConnecting flags, and BackScenes clears them before
 * reloading that scene. The Android-only methods call a Java activity through the static
 * currentActivity of a proxy class.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using Eldeto.Common;

public class GameMain
{
    public static int GAME_SERVER_ID = 0;

    public const int SCREEN_HEIGHT = 480;

    public const int SCREEN_WIDTH = 854;

    public const int GAME_ID = 214;

    /// <summary>
    /// Private constructor; the class is used only through its static members.
    /// </summary>
    private GameMain()
    {
    }

    /// <summary>
    /// Filled from server data by setUserInfo and from PlayerPrefs by getLocalUserInfo.
    /// </summary>
    public static CommonUserInfo CurrentUser = new CommonUserInfo ();
	public static ArrayList serverList = null;

	public static bool IsOfflineReIn = false;
	public static bool isComeFromLoginScene = false;
	public static bool isStartGameScene = false;
	public static bool isConnecting = false;

    /// <summary>
    /// Loaded lazily by Get on first use.
    /// </summary>
    private static Dictionary<string, string> mDictionary = new Dictionary<string, string>();

    public static string LastScenes = null;//记录最后一次切换的UI值 ,用于connecting界面提示操作

    //当前会话可以设置帐号密码 表示其他 前提未从游戏缓存login界面进入
    public static bool isFromModifyPWScene = false;
    /// <summary>
    /// Held only in memory and set by saveRegisterSceneCacheData; deleteRegisterSceneCacheData
    /// resets them to empty strings.
    /// </summary>
    public static string register_cache_loginname = null;
    public static string register_cache_nickname = null;

    /// <summary>
    /// Channel name and GAME_ID joined by an underscore, e.g. channel "abc" gives "abc_214".
    /// </summary>
    public static string TagId
    {
        get
        {
            return string.Format("{0}_{1}", PlatformHelper.GetChannelName(), GAME_ID);
        }
    }

    /// <summary>
    /// Loads Text/string whenever the dictionary is empty, so an empty table is re-read on every
    /// call. A missing key returns the key itself.
    /// </summary>
    public static string Get(string key)
    {
        if (mDictionary.Count == 0)
        {
            TextAsset asset = Resources.Load("Text/string", typeof(TextAsset)) as TextAsset;
            ByteReader reader = new ByteReader(asset);
            mDictionary = reader.ReadDictionary();
        }
        string val;
        return mDictionary.TryGetValue(key, out val) ? val : key;
    }

    // 登录
    private static string _Username = string.Empty;
    /// <summary>
    /// The getter reads "phone_account" or "account" depending on VerifyPhone.loginByPhone, and
    /// only while the cache is empty, so a later change of login mode does not reload it. The
    /// setter always writes "account".
    /// </summary>
    public static string Username
    {
        get
        {
			if(string.IsNullOrEmpty(_Username))
			{
				if(VerifyPhone.loginByPhone)
				{
					_Username = PlayerPrefs.GetString("phone_account", string.Empty);
				}
				else
				{
					_Username = PlayerPrefs.GetString("account", string.Empty);
				}
			}

            return _Username;
        }
        set
        {
            if (_Username != null && !_Username.Equals(value))
            {
                _Username = value;
                PlayerPrefs.SetString("account", value);
            }
        }
    }

    private static string _Password = string.Empty;
    /// <summary>
    /// Same pattern as Username, reading "phone_ps" or "pw"; the setter always writes "pw".
    /// </summary>
    public static string Password
    {
        get
        {
			if(string.IsNullOrEmpty(_Password))
			{
				if(VerifyPhone.loginByPhone)
				{
					_Password = PlayerPrefs.GetString("phone_ps", string.Empty);
				}
				else
				{
					_Password = PlayerPrefs.GetString("pw", string.Empty);
				}
			}

            return _Password;
        }
        set
        {
            if (_Password != null && !_Password.Equals(value))
            {
                _Password = value;
                PlayerPrefs.SetString("pw", value);
            }
        }
    }

    /// <summary>
    /// Not cached; every read goes to PlayerPrefs, with "0%" when nothing is stored.
    /// </summary>
    public static string MyWinRate
    {
        get
        {
            return PlayerPrefs.GetString("MyWinRate", "0%");
        }
        set
        {
            PlayerPrefs.SetString("MyWinRate", value);
        }
    }

    private static string _lastShowTime = string.Empty;
    public static string LastShowTime
    {
        get
        {
            if (string.IsNullOrEmpty(_lastShowTime))
            {
                _lastShowTime = PlayerPrefs.GetString("lastShowTime", string.Empty);
            }
            return _lastShowTime;
        }
        set
        {
            if (_lastShowTime != null && !_lastShowTime.Equals(value))
            {
                _lastShowTime = value;
                PlayerPrefs.SetString("lastShowTime", value);
            }
        }
    }

    /// <summary>
    /// Its backing field sits below; the getter reads "ModifyInitialPW" once while the cache is
    /// empty.
    /// </summary>
    public static string HasModifyInitialPW
    {
        get
        {
            if (string.IsNullOrEmpty(_hasModifyInitialPW))
            {
                _hasModifyInitialPW = PlayerPrefs.GetString("ModifyInitialPW", string.Empty);
            }
            return _hasModifyInitialPW;
        }
        set
        {
            if (_hasModifyInitialPW != null && !_hasModifyInitialPW.Equals(value))
            {
                _hasModifyInitialPW = value;
                PlayerPrefs.SetString("ModifyInitialPW", value);
            }
        }
    }

    private static string _hasModifyInitialPW = string.Empty;
    private static string _isGuestAccount = string.Empty;
    /// <summary>
    /// Stored as a string rather than a bool, under the key "_isGuestAccount".
    /// </summary>
    public static string IsGuestAccount
    {
        get
        {
            if (string.IsNullOrEmpty(_isGuestAccount))
            {
                _isGuestAccount = PlayerPrefs.GetString("_isGuestAccount", string.Empty);
            }
            return _isGuestAccount;
        }
        set
        {
            if (_isGuestAccount != null && !_isGuestAccount.Equals(value))
            {
                _isGuestAccount = value;
                PlayerPrefs.SetString("_isGuestAccount", value);
            }
        }
    }

    // 背景音乐
    private static float _BgMusic = -1f;
    /// <summary>
    /// -1 marks "not loaded"; the first read returns the stored volume, or 0.5. Assigning -1 makes
    /// the next read reload from PlayerPrefs.
    /// </summary>
    public static float BgMusic
    {
        get
        {
            if (_BgMusic == -1f)
            {
                _BgMusic = PlayerPrefs.GetFloat("Seting_BGSound", 0.5f);
            }
            return _BgMusic;
        }
        set
        {
            if (_BgMusic != value)
            {
                _BgMusic = value;
                PlayerPrefs.SetFloat("Seting_BGSound", value);
            }
        }
    }

    // 音乐
    public static float Music
    {
        // Not persisted here; it maps straight to NGUITools.soundVolume.
        get
        {
            return NGUITools.soundVolume;
        }
        set
        {
            NGUITools.soundVolume = value;
        }
    }

    // 提示
    private static int _IsHint = -1;
    /// <summary>
    /// The backing int is -1 (unread), 0 or 1, and defaults to 1, so hints start on.
    /// </summary>
    public static bool IsHint
    {
        get
        {
            if (_IsHint == -1)
            {
                _IsHint = PlayerPrefs.GetInt("Seting_Hint", 1);
            }
            return _IsHint == 1;
        }
        set
        {
            if (_IsHint != (value ? 1 : 0))
            {
                _IsHint = value ? 1 : 0;
                PlayerPrefs.SetInt("Seting_Hint", _IsHint);
            }
        }
    }

    // 屏蔽
    private static int _IsQuiet = -1;
    /// <summary>
    /// Also sets AudioListener.volume, to 0 when quiet and 1 otherwise, on the first read and on
    /// each change. Until one of those happens, the listener keeps its current volume.
    /// </summary>
    public static bool IsQuiet
    {
        get
        {
            if (_IsQuiet == -1)
            {
                _IsQuiet = PlayerPrefs.GetInt("Seting_Quiet", 0);
                AudioListener.volume = (_IsQuiet == 1 ? 0 : 1);
            }
            return _IsQuiet == 1;
        }
        set
        {
            if (_IsQuiet != (value ? 1 : 0))
            {
                _IsQuiet = value ? 1 : 0;
                AudioListener.volume = (value ? 0 : 1);
                PlayerPrefs.SetInt("Seting_Quiet", _IsQuiet);
            }
        }
    }


    // 语音播报
    private static int _IsSpeck = -1;
    /// <summary>
    /// Uses the key "Seting_Speck" and defaults to 1, so speech starts on.
    /// </summary>
    public static bool IsSpeak
    {
        get
        {
            if (_IsSpeck == -1)
            {
                _IsSpeck = PlayerPrefs.GetInt("Seting_Speck", 1);
            }
            return _IsSpeck == 1;
        }
        set
        {
            if (_IsSpeck != (value ? 1 : 0))
            {
                _IsSpeck = value ? 1 : 0;
                PlayerPrefs.SetInt("Seting_Speck", _IsSpeck);
            }
        }
    }

    //自动开局
    private static int _isAutoStart = -1;
	/// <summary>
	/// Defaults to 0, so auto start begins off.
	/// </summary>
	public static bool IsAutoStart
	{
		get
		{
			if(_isAutoStart == -1)
			{
				_isAutoStart = PlayerPrefs.GetInt("Seting_AutoStart", 0);
			}
			return _isAutoStart == 1;
		}
		set
		{
			if(_isAutoStart != (value ? 1 : 0))
			{
				_isAutoStart = value ? 1 : 0;
				PlayerPrefs.SetInt("Seting_AutoStart", _isAutoStart);
			}
		}
	}
	
    public static HallModule Hall
    {
        get
        {
			return HallModule.Singleton;
        }
    }

    // 玩家数据
    private static int _Coin = -1;  // 金币数量
    /// <summary>
    /// -1 is the "not loaded" sentinel, so assigning -1 makes the next read reload "money" (default
    /// 0).
    /// </summary>
    public static int Coin
    {
        get
        {
            if (_Coin == -1)
            {
                _Coin = PlayerPrefs.GetInt("money", 0);
            }
            return _Coin;
        }
        set
        {
            if (_Coin != value)
            {
                _Coin = value;
                PlayerPrefs.SetInt("money", value);
            }
        }
    }

    private static int _Sex = -1;   // 性别
    /// <summary>
    /// Stored as 1 or 0, matching how saveLocalUserInfo and getLocalUserInfo convert
    /// CurrentUser.Sex.
    /// </summary>
    public static int Sex
    {
        get
        {
            if (_Sex == -1)
            {
                _Sex = PlayerPrefs.GetInt("sex", 0);
            }
            return _Sex;
        }
        set
        {
            if (_Sex != value)
            {
                _Sex = value;
                PlayerPrefs.SetInt("sex", value);
            }
        }
    }

    private static int _LastLoginType = -1;
	//上次登录方式
	public static int LastLoginType
	{
		get
		{
			if(_LastLoginType == -1)
			{
				_LastLoginType = PlayerPrefs.GetInt("lastLoginType", 0);
			}
			return _LastLoginType;
		}
		set
		{
			if(_LastLoginType != value)
			{
				_LastLoginType = value;
				PlayerPrefs.SetInt("lastLoginType", value);
			}
		}
	}
	
	private static string _Nickname = string.Empty;	// 昵称
	public static string Nickname
	{
		get
		{
			if(_Nickname == null || _Nickname.Equals(string.Empty))
			{
				_Nickname = PlayerPrefs.GetString("nickname", string.Empty);
			}
			return _Nickname;
		}
		set
		{
			if(!_Nickname.Equals(value))
			{
				_Nickname = value;
				PlayerPrefs.SetString("nickname", value);
			}
		}
	}

    public static string VerifyCode = string.Empty;
    public static bool hasRegister = false;

    /// <summary>
    /// Copies server fields into CurrentUser only; bSex 1 becomes true. Nothing is persisted until
    /// saveLocalUserInfo runs.
    /// </summary>
    public static void setUserInfo(WPServer_Login_UserData userData)
    {

        CurrentUser.Nickname = userData.NickName;
		CurrentUser.Uid = userData._userID;
		CurrentUser.Golden = userData.eGold;
		CurrentUser.Sex = userData.bSex == 1? true:false;
    }

    /// <summary>
    /// Persists sex and nickname only; coin is not written here.
    /// </summary>
    public static void saveLocalUserInfo()
	{
		Sex = CurrentUser.Sex ? 1 : 0;
        Nickname = CurrentUser.Nickname;
    }
	
	/// <summary>
	/// Loads stored coin, sex and nickname into CurrentUser; coin goes to Coin, not Golden.
	/// </summary>
	public static void getLocalUserInfo()
	{
		CurrentUser.Coin = Coin;
		CurrentUser.Sex = (Sex == 1)? true:false;
		CurrentUser.Nickname = Nickname;
    }

    /// <summary>
    /// Does nothing except on Android.
    /// </summary>
    public static void closeService()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass proxyClass = new AndroidJavaClass("com.solravan.fenrorex.FenrorexProxyActivity");
            AndroidJavaObject javaActivityObj = proxyClass.GetStatic<AndroidJavaObject>("currentActivity");
            javaActivityObj.Call("closeUpdateService");
        }
    }

    /// <summary>
    /// True on Android when the new version code is known (not -1) and differs from the current one
    /// in either direction; false elsewhere.
    /// </summary>
    public static bool ForceUpdate()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass proxyClass = new AndroidJavaClass("com.solravan.fenrorex.FenrorexProxyActivity");
            AndroidJavaObject javaActivityObj = proxyClass.GetStatic<AndroidJavaObject>("currentActivity");
			int currentVersion = javaActivityObj.Call<int>("getCurrentVersionCode");
			int netNewVersion = javaActivityObj.Call<int>("getNewVersionCode");
			
			if(netNewVersion != -1 && netNewVersion != currentVersion)
			{
				return true;
			}
			return false;
        }
		return false;
    }
	
	/// <summary>
	/// Passes the uid to the Java activity on Android only.
	/// </summary>
	public static void CountRegisterNumber(long uid)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass proxyClass = new AndroidJavaClass("com.solravan.fenrorex.FenrorexProxyActivity");
            AndroidJavaObject javaActivityObj = proxyClass.GetStatic<AndroidJavaObject>("currentActivity");
			javaActivityObj.Call("sendMessageToSendReq_RegTimes",uid);
        }
    }

    public static void ChannelInfoAndDeviceBrand()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass proxyClass = new AndroidJavaClass("com.solravan.fenrorex.FenrorexProxyActivity");
            AndroidJavaObject javaActivityObj = proxyClass.GetStatic<AndroidJavaObject>("currentActivity");
            javaActivityObj.Call("sendMessageToGetChannelInfo");
        }
    }
	
	/// <summary>
	/// "connecting" is never recorded, so LastScenes keeps the scene shown before it. The switch
	/// reads LastScenes rather than sceneName, so loading "connecting" after "StartGame" still sets
	/// isNeedAutoLogin and isConnecting.
	/// </summary>
	public static void LoadScenes(string sceneName)
	{
        if (sceneName != null && !sceneName.Equals("connecting"))
        {
            LastScenes = sceneName;
        }
        //判断回退消息体
	    switch (LastScenes)
	    {
	        case "RegisterInfo":
	            {
	                isConnecting = true;
	            }
	            break;
	        case "StartGame":
	            {
	                SydazoLogo.isNeedAutoLogin = true;
	                isConnecting = true;
	            }
	            break;
            case "JYLogin":
	            {
	                isConnecting = true;
	            }
	            break;
	    }

        // Records the UI event before the level load starts.
        StatisticsUtil.addUIEvent(sceneName);
		
		Application.LoadLevel(sceneName);
	}

    /// <summary>
    /// Loads without updating LastScenes or any connecting flags.
    /// </summary>
    public static void LoadAppScenes(string sceneName)
    {
        StatisticsUtil.addUIEvent(sceneName);
        Application.LoadLevel(sceneName);
    }

    /// <summary>
    /// Clears the flags LoadScenes set for the recorded scene, also handling "modifyPwScene", then
    /// reloads LastScenes.
    /// </summary>
    public static void BackScenes()
    {
        //判断回退消息体
        switch (LastScenes)
        {
            case "RegisterInfo":
                {
                    isConnecting = false;
                }
                break;
            case "StartGame":
                {
                    SydazoLogo.isNeedAutoLogin = false;
                    isConnecting = false;
                }
                break;
            case "JYLogin":
                {
                    isConnecting = false;
                }
                break;
            case "modifyPwScene":
                {
                    isConnecting = false;
                }
                break;
        }

        DebugManager.Log("---BackScenes----LastScenes=" + LastScenes);

        StatisticsUtil.addUIEvent(LastScenes);
        Application.LoadLevel(LastScenes);
    }



    /// <summary>
    /// Login name and nickname stay in memory; sex is persisted under "register_cache_sex" as 1 or
    /// 0.
    /// </summary>
    public static void saveRegisterSceneCacheData(string loginname, string password, string nickname, bool sex)
    {
        register_cache_loginname = loginname;
        register_cache_nickname = nickname;

        int sex_int = sex == true ? 1 : 0;
        PlayerPrefs.SetInt("register_cache_sex", sex_int);
    }

    /// <summary>
    /// Also deletes the three register password keys along with the sex key.
    /// </summary>
    public static void deleteRegisterSceneCacheData()
    {
        register_cache_loginname = string.Empty;
        register_cache_nickname = string.Empty;

        PlayerPrefs.DeleteKey("register_cache_sex");
        PlayerPrefs.DeleteKey("register_cache_password_set");
        PlayerPrefs.DeleteKey("register_cache_password_old");
        PlayerPrefs.DeleteKey("register_cache_password_new");
    }

    public static bool IsVisitor()
    {
        return CurrentUser.IsVisitor();
    }

    /// <summary>
    /// Resets the flag and cache before loading, so the scene opens without cached registration
    /// data.
    /// </summary>
    public static void readyToModifyInfoScene()
    {
        Register.isFromConnecting = false;
        deleteRegisterSceneCacheData();
        LoadScenes("RegisterInfo");
    }

    private static Dictionary<string, Dictionary<string, string>> PathTextDic = null;

    /// <summary>
    /// 加载语言文件中的文本，path为Resources下的资源路径，key为文本的键
    /// </summary>
    /// <param name="path"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public static string GetLanguageText(string path, string key)
    {
        if (PathTextDic == null)
        {
            PathTextDic = new Dictionary<string, Dictionary<string, string>>();
        }
        if (!PathTextDic.ContainsKey(path))
        {
            // A placeholder entry that is replaced by the loaded dictionary two lines later.
            PathTextDic[path] = new Dictionary<string, string>();
            TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
            ByteReader reader = new ByteReader(asset);
            PathTextDic[path] = reader.ReadDictionary();
        }
        string val = string.Empty;
        return PathTextDic[path].TryGetValue(key, out val) ? val : key;
    }
}
