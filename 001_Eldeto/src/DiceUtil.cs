/*
 * Plays the dice sounds and spawns two dice animations under PanelRoot, each set to one of the
 * given numbers. The given callback is stored in the static handler, and each call replaces it.
 * With no callback, the wall backdrop is shown first through ShowPaiQiang. HidePaiQiang and
 * ShowPaiQiang toggle that single backdrop object.
 */
using UnityEngine;


public  class DiceUtil
{
    public delegate void DiceEnd();
    /// <summary>
    /// Last callback passed to diceAnimate; a null argument clears it.
    /// </summary>
    public static DiceEnd handler;
    /// <summary>
    /// Backdrop created once by ShowPaiQiang and only toggled afterwards.
    /// </summary>
    private static GameObject pai_qiang;

    /// <summary>
    /// 筛子动画
    /// </summary>
    /// <param name="diceNumbers">每次筛子的数字，只能为两个</param>
    public static void diceAnimate(int[] diceNumbers,DiceEnd DiceEndHandler)
    {
        SoundManager.Play("8-0-0-0", SoundType.EFFECT);
        ActionSoundUtil.playSound(ActionSoundUtil.AudioType.dice, GamingData.Banker);
        if (DiceEndHandler == null)
        {
            ShowPaiQiang();
        }
        GameObject panelRoot = GameObject.Find("PanelRoot");
        PrepareUtil.completePrepare();
        // Left and right dice positions, 73 units either side of the centre.
        int[,] tableParam = new int[,]{
            { -73,0},{73,0}
        };
        GameObject prefab = (GameObject)Resources.Load("Prefabs/Game/DiceAni");
        // Reads diceNumbers[0] and [1] only: fewer than two values throw IndexOutOfRangeException,
        // and any extra values are ignored.
        for (int i = 0; i < 2; i++)
        {
            GameObject newObj = (GameObject)Object.Instantiate(prefab);
            newObj.transform.parent = panelRoot.transform;
            newObj.transform.localScale = prefab.transform.localScale;
            newObj.transform.localPosition = new Vector3(tableParam[i, 0], tableParam[i, 1], -1);
            Debug.Log("diceAnimate");
            DiceAnimation diceAnimation = newObj.GetComponent<DiceAnimation>();
            diceAnimation.diceNumber = diceNumbers[i];
        }
        // Assigned after both dice objects exist.
        handler = DiceEndHandler;
    }

    public static void DiceEndTest()
    {
        Debug.Log("DiceEndTest");
    }


    public static void HidePaiQiang()
    {
        if (pai_qiang != null)
        {
            pai_qiang.SetActive(false);
        }
    }
    public static void ShowPaiQiang()
    {
        if (pai_qiang == null)
        {
            GameObject panelRoot = GameObject.Find("PanelRoot");
            GameObject prefab = (GameObject)Resources.Load("Prefabs/Game/GameBgSprite");
            pai_qiang = (GameObject)Object.Instantiate(prefab);
            pai_qiang.transform.parent = panelRoot.transform;
            pai_qiang.transform.localScale = prefab.transform.localScale;
            pai_qiang.transform.localPosition = new Vector3(0, 0, 0);

            UISprite sprite = pai_qiang.GetComponent<UISprite>();
            sprite.spriteName = "pai_qiang";
            // Sizes the backdrop to the pai_qiang sprite's native pixel size.
            sprite.MakePixelPerfect();
        }
        pai_qiang.SetActive(true);
    }

}
