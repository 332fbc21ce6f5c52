/*
 * Drives the "check waiting tiles" button and panel from one of two data sources. setTingList
 * stores a ready TingList, which the button shows directly. setAllTingMjPai stores per-tile data,
 * for which ChaTing calls PaiOperation.ChaTing and ShowChaTing(MaJiangPai) later builds a panel
 * for the chosen tile. isOtherTurn records which setter ran last and, together with HuUtil.hasHu,
 * chooses the path. inStatus makes the button act as a toggle. Each show destroys the old panel
 * and builds a new one, sized to the tile count and scaled down when too wide.
 */
using UnityEngine;
using System.Collections;
using Eldeto.Game.MaJiang.Base;

/// <summary>
/// 查听工具类
/// </summary>
public class ChaTingUtil
{
    /// <summary>
    /// 查听按钮x坐标
    /// </summary>
    private const int buttonX = 389;
    /// <summary>
    /// 查听按钮y坐标
    /// </summary>
    private const int buttonY = -158;
    /// <summary>
    /// Per-tile waiting data used on the own-turn path; it is null after ini or clearAllTingMjPai.
    /// </summary>
    private static AllTingMjPai allTingMjPai;
    /// <summary>
    /// TingMaJiangPai entries shown directly on the other-turn path; null or empty means the button
    /// shows nothing.
    /// </summary>
    private static ArrayList TingList;
    /// <summary>
    /// True while a check opened by the button is active. HideChaTing, HideAndEndChaTing and ini
    /// reset it.
    /// </summary>
    private static bool inStatus = false;



    private static GameObject ChaTingPanel;

    private static GameObject ChaTingButton;

    /// <summary>
    /// True after setTingList and false after setAllTingMjPai; ini does not reset it.
    /// </summary>
    private static bool isOtherTurn = false;


    /// <summary>
    /// 初始化
    /// </summary>
    public static void ini()
    {
        allTingMjPai = null;
        TingList = null;
        HideChaTing();
        Object.Destroy(ChaTingButton);
        ChaTingPanel = null;
        ChaTingButton = null;
        inStatus = false;
    }
    /// <summary>
    /// 显示测试查听信息
    /// </summary>
    public static void ShowTestChaTing()
    {
        // Five entries, including a duplicate, give bgWidth 5·110 − 10 + 100 = 640, which is under
        // the 781 limit, so the panel is not scaled.
        ArrayList list = new ArrayList();
        list.Add(new TingMaJiangPai(new MaJiangPai(MaJiangPaiTypes.Tong, MaJiangPaiValues.V3), 10, 3));
        list.Add(new TingMaJiangPai(new MaJiangPai(MaJiangPaiTypes.Wan, MaJiangPaiValues.V3), 6, 4));
        list.Add(new TingMaJiangPai(new MaJiangPai(MaJiangPaiTypes.Wan, MaJiangPaiValues.V4), 10, 4));
        list.Add(new TingMaJiangPai(new MaJiangPai(MaJiangPaiTypes.Wan, MaJiangPaiValues.V5), 1, 4));
        list.Add(new TingMaJiangPai(new MaJiangPai(MaJiangPaiTypes.Tong, MaJiangPaiValues.V3), 10, 3));
        ShowChaTing(list);
    }
    /// <summary>
    /// 设置查听列表
    /// </summary>
    public static void setTingList(ArrayList tingList)
    {
        TingList = tingList;
        ShowChaTingButton();
        // An already open panel is rebuilt with the new list; a closed one stays closed.
        if (ChaTingPanel != null)
        {
            ShowChaTing(TingList);
        }
        isOtherTurn = true;
    }
    public static void setAllTingMjPai(AllTingMjPai pAllTingMjPai)
    {
        allTingMjPai = pAllTingMjPai;
        ShowChaTingButton();
        isOtherTurn = false;
    }
    /// <summary>
    /// 清理查听列表
    /// </summary>
    public static void clearTingList()
    {
        // Clearing also hides the button and the panel, so no stale list can be shown.
        TingList = null;
        HideChaTingButton();
        HideChaTing();
    }
    public static void clearAllTingMjPai()
    {
        allTingMjPai = null;
        HideChaTingButton();
        HideChaTing();
    }
    /// <summary>
    /// 显示查听详情
    /// </summary>
    public static void ShowChaTing(MaJiangPai tingPai)
    {
        // Does nothing while allTingMjPai is null.
        if (allTingMjPai != null)
        {
            ArrayList maJiangPaiList = allTingMjPai.getHuCardList(tingPai);
            ShowChaTing(maJiangPaiList);
        }
    }
    /// <summary>
    /// 显示查听详情
    /// </summary>
    public static void ShowChaTing(ArrayList maJiangPaiList)
    {
        // Protects the new panel from HidePanelUtil's pending hide-on-click, as in ChaHuUtil.
        HidePanelUtil.showChaTingPanel = true;
        Object.Destroy(ChaTingPanel);
        GameObject panelRoot = GameObject.Find("PanelRoot");
        GameObject prefab = (GameObject)Resources.Load("Prefabs/Game/ChaTingPanel");
        GameObject newObj = (GameObject)Object.Instantiate(prefab);
        newObj.transform.parent = panelRoot.transform;
        int offset = 10;
        int width = 100;
        int start = 85;
        int extra =15 ;
        int scoreDefault = 127;
        // Width is count·(width+offset) − offset + start + extra. Three tiles give 330 − 10 + 100
        // = 420; an empty list gives 90, which is raised to 127.
        int bgWidth = maJiangPaiList.Count * (width + offset) - offset + start + extra;
        if (bgWidth < scoreDefault)
        {
            bgWidth = scoreDefault;
        }

        // Widest background allowed before scaling, 781 units.
        int defW = 816-35;

        float rate = 1f;


        if (bgWidth > defW)
        {
            // Ten tiles give bgWidth 1190, so rate = 781/1190 ≈ 0.656 and the scaled panel is
            // exactly 781 wide.
            rate =   (float)defW /  (float)bgWidth;
            newObj.transform.localScale = new Vector3(rate,rate , prefab.transform.localScale.z);
        }
        else
        {
            newObj.transform.localScale = prefab.transform.localScale;
        }
        Transform bg = newObj.transform.Find("BackGround");


        // Background width is set in unscaled units; the whole panel's scale then shrinks it by
        // rate.
        bg.localScale = new Vector3(bgWidth, bg.localScale.y, -5);


        // The left end moves left as the background widens. Three tiles give x = 389 − 420 + 35 =
        // 4, and any scaled panel gives 389 − 781 + 35 = −357.
        newObj.transform.localPosition = new Vector3(buttonX - bgWidth*rate + 70-35, -78, -25);
        // Tile positions are in the panel's unscaled local units, so the panel scale shrinks them
        // with the background.
        CreateTingMjPai(maJiangPaiList, newObj.transform, start, width, offset);
        ChaTingPanel = newObj;
    }
    /// <summary>
    /// 创建查听牌列表
    /// </summary>
    public static void CreateTingMjPai(ArrayList maJiangPaiList, Transform transform, int start, int width, int offset)
    {
        int j = 0;
        // foreach casts each element to TingMaJiangPai, so the list must hold only that type.
        foreach (TingMaJiangPai maJiang in maJiangPaiList)
        {
            GameObject prefab = (GameObject)Resources.Load("Prefabs/Game/TingPai");
            GameObject newObj = (GameObject)Object.Instantiate(prefab);
            UILabel label = newObj.transform.Find("Label").GetComponent<UILabel>();
            // The prefab label is a template: each "a" becomes the fan and each "b" becomes the
            // zhang count.
            label.text = label.text.Replace("a", maJiang.fan.ToString()).Replace("b", maJiang.zhang.ToString());
            newObj.transform.parent = transform;
            newObj.transform.localScale = prefab.transform.localScale;
            // Tiles sit at x = 85, 195, 305, and so on, 110 apart.
            newObj.transform.localPosition = new Vector3(start + j * (width + offset), 0, -1);
            UISprite sprite = newObj.transform.Find("Sprite").GetComponent<UISprite>();
            sprite.spriteName = maJiang.maJiangPai.getSpriteName();
            j++;
        }
    }
    /// <summary>
    /// 显示查听按钮
    /// </summary>
    public static void ShowChaTingButton()
    {
        // Instantiated only on the first call, then reused.
        if (ChaTingButton == null)
        {
            GameObject panelRoot = GameObject.Find("PanelRoot");
            GameObject prefab = (GameObject)Resources.Load("Prefabs/Game/ChaTingButton");
            GameObject newObj = (GameObject)Object.Instantiate(prefab);
            newObj.transform.parent = panelRoot.transform;
            newObj.transform.localScale = prefab.transform.localScale;
            newObj.transform.localPosition = new Vector3(buttonX, buttonY, 0);
            UIButtonMessage message = newObj.GetComponent<UIButtonMessage>();
            message.target = panelRoot;
            // Clicks invoke a method named ChaTing on PanelRoot; GameButtonMessager.ChaTing
            // forwards it here.
            message.functionName = "ChaTing";
            ChaTingButton = newObj;
        }
        ChaTingButton.SetActive(true);

    }
    /// <summary>
    /// 隐藏查听按钮
    /// </summary>
    public static void HideChaTingButton()
    {
        if (ChaTingButton != null)
        {
            ChaTingButton.SetActive(false);
        }

    }
    /// <summary>
    /// 隐藏查听控件
    /// </summary>
    public static void HideChaTing()
    {
        // Closes the panel without calling PaiOperation.EndChaTing, which ChaTing's close path
        // does call.
        inStatus = false;
        Object.Destroy(ChaTingPanel);
    }

    public static void HideAndEndChaTing()
    {
        // On the player's own turn before any win this returns at once, so an outside click leaves
        // that check open.
        if (!isOtherTurn && !HuUtil.hasHu) {
            return;
        }
        if (ChaTingPanel != null)
        {
            inStatus = false;
            Object.Destroy(ChaTingPanel);
        }
    }

    /// <summary>
    /// 查听
    /// </summary>
    public static void ChaTing()
    {
        MaJiangPai moPai = GamingData.CardPlayers[(int)GamingData.CurrentIdx].pai.mopai;
        DebugManager.Log("ChaTing  inStatus "+ inStatus+ " TingList "+ TingList+ " allTingMjPai "+ allTingMjPai+" moPai "+ moPai);
        // Second press closes; the check is ended only where the first press started it (own turn,
        // no win yet).
        if (inStatus)
        {
            inStatus = false;
            if (!isOtherTurn && !HuUtil.hasHu)
            {
                PaiOperation.EndChaTing();
            }
            Object.Destroy(ChaTingPanel);
        }
        else
        {
            // On the own turn with no win yet, the check is started through PaiOperation instead
            // of a panel built here, and inStatus changes only when allTingMjPai exists.
            if (!isOtherTurn && !HuUtil.hasHu)
            {
                if (allTingMjPai != null)
                {
                    PaiOperation.ChaTing(allTingMjPai.getHuCardArray());
                    inStatus = true;
                }
            }
            else if (TingList != null && TingList.Count > 0)
            {
                // On the other-turn path with a null or empty list nothing opens, and inStatus
                // stays false.
                ShowChaTing(TingList);
                inStatus = true;
            }


        }

        Debug.Log("ChaTing");
    }
}
