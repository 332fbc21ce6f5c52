/*
 * Shows the end-of-hand results screen and resets table state for the next hand.
 * HandleMsgMjGameResult stores the server result in the static result field, and Start reads that
 * field when the Count prefab appears, so the message must arrive before Show. Start builds one
 * column for each of the four seats, showing name, status, won, lost, total and score.
 * ClickContinue closes the screen, clears hand data, tells the server the game has ended and
 * starts preparing the next hand.
 */
using UnityEngine;
using Eldeto.Game.MaJiang.Base;
/// <summary>
/// 结算界面
/// </summary>
public class Count : MonoBehaviour
{
    public GameObject Text;

    /// <summary>
    /// Stops Show from creating a second screen; OnDestroy and ClickContinue clear it.
    /// </summary>
    private static bool isShow = false;

    public static int second = 0;

    public static MsgMjGameResult result;

    // Use this for initialization
    void Start()
    {
        BeforeClean();

        // Picks one of two sounds based on the local player's TotalScore: below 1 or 1 and above.
        if (result.HuRstList[(int)((byte)GamingData.CurrentIdx)].ExtendDefine.TotalScore < 1)
        {
            SoundManager.Play("11-0-0-8", SoundType.EFFECT);
        }
        else {
            SoundManager.Play("11-0-0-9", SoundType.EFFECT);
        }

        string[] names = GameMsgHandleCenter.Name4List;
        // Without names from the server, which are cleared when a game begins, the seated players'
        // nicknames are used.
        if (names == null)
        {
            names = new string[4];
            for (int i = 0; i < 4; i++)
            {
                names[i] = GamingData.CardPlayers[i].Nickname;
            }
        }

        for (int i = 0; i < 4; i++)
        {
            // NGUI colour markup: the local seat is drawn in a different colour from the other
            // three seats.
            string name_Color = "[ffffff]";
            if (i == ((byte)GamingData.CurrentIdx))
            {
                name_Color = "[ff4800]";
            }

            GameObject temp = Instantiate(Text) as GameObject;
            temp.transform.parent = gameObject.transform;
            temp.transform.localScale = new Vector3(1, 1, 1);
            // Columns start at x = -173 and are 140 apart: -173, -33, 107, 247.
            temp.transform.localPosition = new Vector3(-173 + i * 140, 0, -0.001f);
            temp.transform.FindChild("Label_1").GetComponent<UILabel>().text = name_Color + names[i];
            int totalScore = result.HuRstList[i].ExtendDefine.TotalScore;
            string addition = string.Empty;
            // A PigScore of 0 or more shows CjScore, labelled "下叫" when CjScore is 0 or more and
            // "未下叫" otherwise; a negative PigScore shows it with the "花猪" label instead.
            if (result.HuRstList[i].ExtendDefine.PigScore >= 0)
            {
                addition = result.HuRstList[i].ExtendDefine.CjScore >= 0 ? "下叫" : "未下叫";
                addition += result.HuRstList[i].ExtendDefine.CjScore + " 番";
            }
            else
            {
                addition = "花猪" + result.HuRstList[i].ExtendDefine.PigScore + " 番";
            }
            temp.transform.FindChild("Label_2").GetComponent<UILabel>().text = name_Color + addition;
            // The won amount is the total minus the lose, Cj and pig parts: a total of 8 with
            // LoseScore 3, CjScore 0 and PigScore 0 gives 8 - 3 - 0 - 0 = 5.
            int win = totalScore - result.HuRstList[i].ExtendDefine.LoseScore - result.HuRstList[i].ExtendDefine.CjScore - result.HuRstList[i].ExtendDefine.PigScore;
            temp.transform.FindChild("Label_3").GetComponent<UILabel>().text = name_Color + "赢 " + win + " 番";
            temp.transform.FindChild("Label_4").GetComponent<UILabel>().text = name_Color + "输 " + result.HuRstList[i].ExtendDefine.LoseScore + " 番";
            temp.transform.FindChild("Label_5").GetComponent<UILabel>().text = name_Color + (totalScore >= 0 ? "赢 " : "输 ") + totalScore + " 番";
            temp.transform.FindChild("Label_6").GetComponent<UILabel>().text = name_Color + result.HuRstList[i].Score.ToString();
        }
        Destroy(Text);
    }
    void OnDestroy()
    {
        isShow = false;
    }

    /// <summary>
    /// Order matters here: table data is cleared before the end-of-game message is sent, and the
    /// auto start and prepare steps run last.
    /// </summary>
    void ClickContinue()
    {
        ChaHuUtil.HideChaHuButton();
        Destroy(gameObject);
        isShow = false;
        CleanAll();

        //再来一局界面上时
        GameUtil.clearData();
        MaJiangGameModule.Instance.SendMsg(new MsgClientGameEnd());

        PrepareUtil.autoStart();

        PrepareUtil.Prepare();
    }

    /// <summary>
    /// 显示结算界面
    /// </summary>
    public static void Show()
    {
        if (isShow)
        {
            return;
        }
        GameObject count = Instantiate(Resources.Load("Prefabs/Game/Count", typeof(GameObject))) as GameObject;
        count.transform.parent = UICamera.mainCamera.transform;
        count.transform.localScale = new Vector3(1, 1, 1);
        count.transform.localPosition = new Vector3(0, 0, -200);
        isShow = true;
    }

    public static void HandleMsgMjGameResult(MsgBase msg)
    {
        MsgMjGameResult mjGameResult = msg as MsgMjGameResult;
        if (mjGameResult != null)
        {
            Debug.Log("------------Receive---MsgMjGameResult---\n");
            result = mjGameResult;
            UserHeaderUtil.updateUserWin();
            Money.Show();
        }
    }

    /// <summary>
    /// 一局牌结束需要清理的数据
    /// </summary>
    public static void CleanAll()
    {
        ShowOnesPai.clearDesk();
        Robot.clean();
        Clock.CloseClock();
        TopBar.RemainShow = false;

        for (int i = 0; i < 4; i++)
        {
            // Each seat gets a new empty hand and hu list, so the next hand never sees the old
            // tiles.
            GamingData.CardPlayers[i].pai = new MajiangFu();
            GamingData.CardPlayers[i].HuPaiList = new System.Collections.Generic.List<HuMaJiangPai>();
        }
        MaJiangGameModule.Instance.GameState = MjGameStateType.Inited;
    }

    public static void BeforeClean()
    {
        ChaHuUtil.HideHuPaiPanel();
        ChaTingUtil.HideChaTing();
    }
}
