/*
 * Turns the per-seat win results from the server into one HuResult for display, mapping each
 * win-type flag to a localized name and a fan value. It also keeps the static state around the win
 * panel. checkHideHuPanel adds frame time and hides the panels once four seconds have accumulated;
 * ini resets the timer, the hasHu flag and the panels between games.
 */
using System.Collections;
using System;
using Eldeto.Game.MaJiang.Base;
using UnityEngine;

public class HuUtil
{

    public HuUtil()
    {
    }

    /// <summary>
    /// Seconds accumulated by checkHideHuPanel; only ini sets it back to zero, so once it passes 4
    /// every later call hides again.
    /// </summary>
    private static float huPanelTime = 0f;

    /// <summary>
    /// Set to true by the message handlers when the local seat wins; cleared by ini.
    /// </summary>
    public static bool hasHu = false;

    private static ArrayList huPanelList = new ArrayList();

    public static void ini()
    {
        huPanelTime = 0f;
        hasHu = false;
        hideHuPanel();
    }

    public static void showTestHuPanle()
    {
        HuResult huRst = new HuResult();
        HuResult.SubHuResult subHu = new HuResult.SubHuResult();
        subHu.fan = 6;
        subHu.huName = "清一色";
        huRst.subHuList.Add(subHu);
        subHu = new HuResult.SubHuResult();
        subHu.fan = 3;
        subHu.huName = "对对胡";
        huRst.subHuList.Add(subHu);
        huRst.userName = "中国abcdefgh";
        ShowHuPanel(huRst);
    }

    public static void ShowHuPanel(HuResult huResult)
    {
        hideHuPanel();
    }

    public static void checkHideHuPanel()
    {
        huPanelTime += Time.deltaTime;
        if (huPanelTime >= 4f)
        {
            hideHuPanel();
        }
    }

    private static void hideHuPanel()
    {
        foreach (GameObject huPanel in huPanelList)
        {
            UnityEngine.Object.Destroy(huPanel);
        }
        huPanelList = new ArrayList();
    }

    public static HuResult dealWithHuMsg(MjBaseResult[] huRstList)
    {
        HuResult huResult = new HuResult();
        huResult.tableScore = new Hashtable();
        huResult.zimo = false;
        // The array index is the seat: a nonzero score becomes tableScore[seat] as a signed
        // string, and a positive score marks a winner. Example: scores {0, 8, -8, 0} with entry 1
        // having FangPao 2 give tableScore {1:"+8", 2:"-8"} and one sub-result with OprTurn 1,
        // DstTurn 2 and zimo false.
        for (int i = 0; i < huRstList.Length; i++)
        {
            MjBaseResult huRst = huRstList[i];
            if (huRst != null)
            {
                string huType = getHuTypes(huRst.HuType);
                Debug.Log(
                    " @@@ dealWithHuMsg MjBaseResult.FangPao " + huRst.FangPao + " huRst.Score " + huRst.Score +
                    " huRst.HuCard " + huRst.HuCard + " huRst.HuType " + huType +
                    " " + huRst.HuType + " i " + i + " CurrentIdx " + GamingData.CurrentIdx);
                if (huRst.Score != 0)
                {
                    string scoreStr = huRst.Score.ToString();
                    if (huRst.Score > 0)
                    {
                        scoreStr = "+" + scoreStr;
                    }
                    huResult.tableScore.Add((SitDirection) ((byte) i), scoreStr);
                }
                if (huRst.Score > 0) 
                {
                    HuResult.SubHuResult subResult = new HuResult.SubHuResult();
                    subResult.huName = huType;
                    subResult.fan = getHuFan(huRst.HuType);
                    // With several winners, pai and DstTurn end up holding the last winner's
                    // values.
                    huResult.pai = MaJiangPai.Convert(huRst.HuCard);
                    // A FangPao of -1 means self-drawn, so the winner is also the target seat;
                    // otherwise the target is the seat given in FangPao.
                    if (huRst.FangPao == -1)
                    {
                        huResult.zimo = true;
                        huResult.DstTurn = (SitDirection) ((byte) i);
                    }
                    else
                    {
                        huResult.DstTurn = (SitDirection) ((byte) huRst.FangPao);
                    }
                    subResult.OprTurn = (SitDirection) ((byte) i);
                    huResult.subHuList.Add(subResult);
                }
            }
        }
        huResult.userName = GamingData.CardPlayers[(int) ((byte) huResult.DstTurn)].Nickname.Trim();
        return huResult;
    }

    public static string getHuTypes(HuTypes huType)
    {
        // Flags are tested from highest value down, so a combined flag yields the first match; no
        // matching bit gives "error".
        if ((huType & HuTypes.QINGDDH) != 0)
        {
            return GameMain.Get("qingdui");
        }
        else if ((huType & HuTypes.QING) != 0)
        {
            return GameMain.Get("qingyise");
        }
        else if ((huType & HuTypes.DDH) != 0)
        {
            return GameMain.Get("duiduihu");
        }
        else if ((huType & HuTypes.BASE) != 0)
        {
            return GameMain.Get("jibenhu");
        }
        return "error";
    }

    public static int getHuFan(HuTypes huType)
    {
        // Uses the same priority order as getHuTypes, giving 10, 6, 4 or 1 fan, and 1 when no flag
        // matches.
        if ((huType & HuTypes.QINGDDH) != 0)
        {
            return 10;
        }
        else if ((huType & HuTypes.QING) != 0)
        {
            return 6;
        }
        else if ((huType & HuTypes.DDH) != 0)
        {
            return 4;
        }
        else if ((huType & HuTypes.BASE) != 0)
        {
            return 1;
        }
        return 1;
    }

}
