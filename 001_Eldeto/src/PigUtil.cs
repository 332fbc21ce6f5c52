/*
 * Shows and hides a pig animation on the game panel. checkPigAni, driven by the flower-pig
 * message, creates a sprite that tweens in along a fixed line when the pig arrives and tweens out
 * when it leaves, playing a sound on arrival. pigAni tracks the pig that has currently arrived,
 * and pigHint is an extra sprite created only on the first arrival after ini. ini destroys both
 * objects and resets that first-arrival flag.
 */
using System;
using UnityEngine;

public class PigUtil : MonoBehaviour
{
    public PigUtil()
    {
    }

    private const int width = 70;

    /// <summary>
    /// The pig moves along y -205 at z -35 between x -427 (xFrom) and x -365 (xTo).
    /// </summary>
    private const int y = -205;

    private const int xFrom = -427;

    private const int xTo = -365;

    private const int z = -35;

    private static GameObject pigHint;

    private static GameObject pigAni;

    public static void ini()
    {
        UnityEngine.Object.Destroy(pigAni);
        closePigHint();
        pigAni = null;
        first = true;
    }

    private static bool first = true;

    public static void testPig()
    {
        checkPigAni(true);
    }

    /// <summary>
    /// An arriving pig clears all stored ting data each time; the animation and sound start only if
    /// no pig is showing, and a leave plays only if one is.
    /// </summary>
    public static void checkPigAni(bool hasPig)
    {
        if (hasPig)
        {
            ChaTingUtil.clearAllTingMjPai();
        }
        if (hasPig && pigAni == null)
        {
            ShowPigAni(true);
            ActionSoundUtil.playSoundEffect(ActionSoundUtil.AudioEffectType.pig);
        }
        if (!hasPig && pigAni != null)
        {
            ShowPigAni(false);
        }
    }

    public static void HidePigAni()
    {
        UnityEngine.Object.Destroy(pigAni);
    }

    private static GameObject createPigAni(bool come)
    {
        // Any tracked pig is destroyed before a new instance is made.
        UnityEngine.Object.Destroy(pigAni);
        GameObject panelRoot = GameObject.Find("PanelRoot");
        GameObject picAniResource = (GameObject)Resources.Load("Prefabs/Game/PigAni");
        GameObject ani = (GameObject)UnityEngine.Object.Instantiate(picAniResource);
        ani.transform.parent = panelRoot.transform;
        // The prefab's scale is reapplied after the object is parented under PanelRoot.
        ani.transform.localScale = picAniResource.transform.localScale;

        // An arriving pig starts at xFrom and a leaving pig at xTo.
        int x = xFrom;
        if (!come)
        {
            x = xTo;
        }
        ani.transform.localPosition = new Vector3(x, y, z);
        if (!come)
        {
            UISprite pigPic = pigAni.GetComponent<UISprite>();
            pigPic.spriteName = "pig_go1";
        }
        ani.AddComponent("PigAnimation");
        return ani;
    }

    public static void closePigHint()
    {
        if (pigHint != null)
        {
            // Nulling the reference makes repeated calls do nothing.
            UnityEngine.Object.Destroy(pigHint);
            pigHint = null;
        }
    }

    private static void createPigHint()
    {
        DebugManager.Log(" createPigHint ");
        UnityEngine.Object.Destroy(pigHint);
        GameObject panelRoot = GameObject.Find("PanelRoot");
        GameObject picAniResource = (GameObject)Resources.Load("Prefabs/Game/AniSprite");
        pigHint = (GameObject)UnityEngine.Object.Instantiate(picAniResource);
        pigHint.transform.parent = panelRoot.transform;
        pigHint.transform.localScale = picAniResource.transform.localScale;
        pigHint.transform.localPosition = new Vector3(-196, -139, -30);
        UISprite pigPic = pigHint.GetComponent<UISprite>();
        pigPic.spriteName = "wpig_hu";
        // MakePixelPerfect sizes the sprite to its image.
        pigPic.MakePixelPerfect();
    }

    public static void ShowPigAni(bool come)
    {
        DebugManager.Log(" ShowPigAni " + come);
        pigAni = createPigAni(come);
        // The hint appears only on the first arrival since ini.
        if (come && first)
        {
            first = false;
            createPigHint();
        }
        pigAni.GetComponent<PigAnimation>().come = come;
        UISpriteAnimation aniScript = pigAni.GetComponent<UISpriteAnimation>();
        TweenPosition tweenScript = pigAni.GetComponent<TweenPosition>();
        // When the tween ends, it calls TweenStop on the pig object itself.
        tweenScript.eventReceiver = pigAni;
        tweenScript.callWhenFinished = "TweenStop";
        if (come)
        {
            aniScript.namePrefix = "pig_come";
            tweenScript.from = new Vector3(xFrom, y, z);
            tweenScript.to = new Vector3(xTo, y, z);
        }
        else
        {
            UISprite pigPic = pigAni.GetComponent<UISprite>();
            pigPic.spriteName = "pig_go1";
            aniScript.namePrefix = "pig_go";
            tweenScript.from = new Vector3(xTo, y, z);
            tweenScript.to = new Vector3(xFrom, y, z);
        }
        // After a leave starts, pigAni is cleared, so the next arrival creates a fresh pig and the
        // leaving object is no longer tracked.
        if (!come)
        {
            pigAni = null;
        }
    }

}
