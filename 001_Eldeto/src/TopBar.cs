/*
 * Runs the in-game top bar. Each frame, Update shows the current time as four digit sprites, turns
 * trust mode off on any key or touch, and hides the bar when a press lands outside it. Button
 * handlers toggle sound, leave, chat and trust, and slide the bar in or out. Trust changes are
 * sent as MsgTrustBtn, and incoming messages update the seat indicators. Static members find
 * score, remaining-count, signal and power objects by name.
 */
using System.Collections.Generic;
using UnityEngine;
using Eldeto.Game.MaJiang.Base;
using System;

public class TopBar : MonoBehaviour {
    /// <summary>
    /// The time trust was cancelled by input. RobotClick ignores clicks within 0.2 s after it, so
    /// the tap that cancels trust does not switch it back on.
    /// </summary>
    public float cancelTrustTime = 0;
    private Dictionary<string, GameObject> ObjList;
    /// <summary>
    /// DateTime ticks are 100 ns, so the 100000000 limit in SetPlatformInfo refreshes power at most
    /// every 10 seconds.
    /// </summary>
    private static long _LastGetPower = 0;

    private static UILabel _Score;
    private static int _Remain= 0;
    private static UILabel _RemainLabel;
    private static GameObject _RemainObj;

    /// <summary>
    /// Changed by RobotClick, by Update on input and by HandleMsgTrustBtn for the local seat.
    /// </summary>
    public static bool isTrust = false;

    void Start()
    {
        ObjList = new Dictionary<string, GameObject>();
        ObjList["button_mute"] = transform.FindChild("button_mute").gameObject;
        ObjList["button_sound"] = transform.FindChild("button_sound").gameObject;

        ObjList["button_push"] = transform.FindChild("button_push").gameObject;
        ObjList["button_get"] = transform.FindChild("button_get").gameObject;

        ObjList["clock_num_1"] = transform.FindChild("clock/1").gameObject;
        ObjList["clock_num_2"] = transform.FindChild("clock/2").gameObject;
        ObjList["clock_num_3"] = transform.FindChild("clock/3").gameObject;
        ObjList["clock_num_4"] = transform.FindChild("clock/4").gameObject;

        ObjList["button_mute"].SetActive(GameMain.IsQuiet);
        ObjList["button_sound"].SetActive(!GameMain.IsQuiet);
    }

    void Update()
    {
        // "HHmm" gives four 24-hour digits, e.g. 09:05 becomes "0905", and each digit names a
        // sprite.
        SetClock(DateTime.Now.ToString("HHmm"));

        if (isTrust)
        {
            if (Input.anyKeyDown || Input.touchCount > 0)
            {
                isTrust = !isTrust;
                SetTrust(false);
                cancelTrustTime = Time.time;
            }
        }

        // While the push button is visible, a press whose hit object is not a direct child of
        // "TopBar" hides the bar. A mouse position is used in preference to a touch.
        if (ObjList["button_push"].activeSelf)
        {
            bool isMouseDown = Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2);
            if (Input.touchCount > 0 || isMouseDown)
            {
                Vector2 pos = new Vector2(0, 0);
                if (isMouseDown)
                {
                    pos = Input.mousePosition;
                }
                else
                {
                    pos = Input.touches[0].position;
                }

                GameObject target = PaiOperation.PickObject(pos, UICamera.currentCamera);

                if (target == null || target.transform.parent.name != "TopBar")
                {
                    HideTopBar();
                }
            }
        }
    }

    void SetClock(string time)
    {
        ObjList["clock_num_1"].GetComponent<UISprite>().spriteName = time[0] + "";
        ObjList["clock_num_2"].GetComponent<UISprite>().spriteName = time[1] + "";
        ObjList["clock_num_3"].GetComponent<UISprite>().spriteName = time[2] + "";
        ObjList["clock_num_4"].GetComponent<UISprite>().spriteName = time[3] + "";
    }

    void LeaveClick(GameObject obj)
    {
        Dialog.Show(GameMain.Get("gaming_exit"), this.LeaveDialog, "btn_leave", "btn_no");
        HideTopBar();
    }

    void LeaveDialog(bool isok)
    {
        if (isok)
        {
            MaJiangGameModule.Instance.ExitGame();
            GameMain.LoadAppScenes("hall");
        }
    }

    void SoundClick(GameObject obj)
    {
        // A click on the mute button sets IsQuiet to false and shows the sound button instead, so
        // the visible button always matches Start's rule that mute shows when quiet.
        bool isQuiet = obj.name == "button_mute" ? true : false;
        GameMain.IsQuiet = !isQuiet;
        ObjList["button_mute"].SetActive(!isQuiet);
        ObjList["button_sound"].SetActive(isQuiet);
        HideTopBar();
    }

    void RobotClick(GameObject obj)
    {
        HideTopBar();

        // This relies on enum order: states before Gaming ignore the click.
        if (MaJiangGameModule.Instance.GameState < MaJiangGameState.Gaming)
        {
            return;
        }

        if (Time.time - cancelTrustTime < 0.2f)
        {
            return;
        }

        isTrust = !isTrust;
        SetTrust(isTrust);
    }

    void SetTrust(bool isTrust)
    {
        // The local robot indicator updates immediately, and the same state is sent to the server.
        Robot.Show(GamingData.CurrentIdx, isTrust);
        MsgTrustBtn msg = new MsgTrustBtn();
        msg.IsTrust = isTrust;
        msg.Seat = GamingData.CurrentIdx;
        MaJiangGameModule.Instance.SendMsg(msg);
        Log("------------Send---MsgTrustBtn---\n" + msg.Seat + "|" + msg.IsTrust);
    }

    void ChatClick(GameObject obj)
    {
        Chat.Show();
        HideTopBar();
    }

    /// <summary>
    /// "button_push" slides the bar to y 35 and any other button to y -44, swapping which of the
    /// two is visible, with a 1-second bounce. Power is refreshed on each toggle, subject to the
    /// 10-second limit.
    /// </summary>
    void HideClick(GameObject obj)
    {
        SetPlatformInfo();
        bool isPush = obj.name == "button_push";
        ObjList["button_push"].SetActive(!isPush);
        ObjList["button_get"].SetActive(isPush);

        Vector3 location = transform.localPosition;
        location.y = isPush ? 35 : -44;

        TweenPosition tp = TweenPosition.Begin(gameObject, 1f, location);
        tp.method = UITweener.Method.BounceIn;
    }

    void SetPlatformInfo()
    {
        if (DateTime.Now.Ticks - _LastGetPower < 100000000)
        {
            return;
        }

        SetPower(PlatformHelper.GetPower());
        _LastGetPower = DateTime.Now.Ticks;
    }

    void HideTopBar()
    {
        // Always passes the push button, so the bar moves to y 35 whatever its current state.
        HideClick(ObjList["button_push"]);
    }

    /// <summary>
    /// Both get and set look up the "base_score" label on first use; the getter parses the label
    /// text, without its "枚/番" suffix, back into a number.
    /// </summary>
    public static int Score
    {
        get
        {
            if (_Score == null)
            {
                _Score = GameObject.Find("base_score").GetComponent<UILabel>();
            }
            // int.Parse throws if the label holds anything besides a number and that suffix.
            return int.Parse(_Score.text.Replace("枚/番", ""));
        }

        set
        {
            if (_Score == null)
            {
                _Score = GameObject.Find("base_score").GetComponent<UILabel>();
            }
            _Score.text = value + "枚/番";
        }
    }

    /// <summary>
    /// The getter returns the cached value, not the label text, so it reads 0 until the first set.
    /// </summary>
    public static int Remain
    {
        get
        {
            return _Remain;
        }

        set
        {
            if (_RemainLabel == null)
            {
                _RemainLabel = GameObject.Find("remain").GetComponent<UILabel>();
            }
            _RemainLabel.text = "剩余牌数：" + value;
            _Remain = value;
        }
    }

    public static bool RemainShow
    {
        get
        {
            if (_RemainObj == null)
            {
                _RemainObj = GameObject.Find("remain");
            }

            // Cached apart from _RemainLabel even though both look up "remain".
            return _RemainObj.activeSelf;
        }
        set
        {
            if (_RemainObj == null)
            {
                _RemainObj = GameObject.Find("remain");
            }

            _RemainObj.SetActive(value);
        }
    }

    public static void HandleMsgShowWallNum(MsgBase msg)
    {
        MsgShowWallNum e = msg as MsgShowWallNum;
        Log("------------Handle---MsgShowWallNum---\n" + e.Num);
        // The label is made visible before the count is written.
        RemainShow = true;
        Remain = e.Num;
    }

    public static void HandleMsgTrustBtn(MsgBase msg)
    {
        MsgTrustBtn e = msg as MsgTrustBtn;
        Log("------------Handle---MsgTrustBtn---\n" + e.Seat + "|" + e.IsTrust);

        // Only the local seat changes isTrust, but every seat's robot indicator is updated.
        if (e.Seat == GamingData.CurrentIdx)
        {
            isTrust = e.IsTrust;
        }
        Robot.Show(e.Seat, e.IsTrust);
    }

    public static void SetSignal(int i)
    {
        string name = "ico_signal_";
        // 60 and above gives 3, 30 to 59 gives 2, and below 30 gives 1.
        if (i >= 60)
        {
            name += "3";
        }
        else if (i >= 30 && i <= 60)
        {
            name += "2";
        }
        else if (i < 30)
        {
            name += "1";
        }

        GameObject.Find("signal").GetComponent<UISprite>().spriteName = name;
    }

    public static void SetPower(int i)
    {
        // Integer division maps i onto a width of 22, e.g. 100 gives 22, 50 gives 11 and 45 gives
        // 9.
        int width = i * 22 / 100;

        GameObject.Find("power/progress").transform.localScale = new Vector3(width, 10, 1);
    }

    static void Log(string msg)
    {
        Debug.Log(msg);
    }
}
