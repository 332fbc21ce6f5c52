/*
 * Shows four piles of three swapped mahjong tiles, animates them trading places, then reveals the
 * received tiles on the pile that ends at the bottom seat. Static methods keep one instance in
 * HeapCards. They create it from a prefab on first use and destroy it on Hide, while instance
 * methods run the animation. Each finished tween calls ContineTweenPos, which counts moves and
 * starts a second rotation for the opposite swap. At the end it runs the callback and shows any
 * stored cards. ShowChanged3Cards may arrive before or after the animation ends, and cards stored
 * early are shown when it finishes. Update hides everything once the game state is outside 1 to 3.
 */
using System.Collections;
using Eldeto.Common;
using Eldeto.Game.MaJiang.Base;
using UnityEngine;

public class Change3Cards : MonoBehaviour
{
    #region Member Vars
    /// <summary>换牌动画结束后要执行的回调</summary>
    private AnimCompleted m_CompletedAction;
    /// <summary>对家</summary>
    public GameObject u_Top;
    /// <summary>自家</summary>
    public GameObject u_Bottom;
    /// <summary>上家</summary>
    public GameObject u_Left;
    /// <summary>下家</summary>
    public GameObject u_Right;
    /// <summary>动画结束后玩家手牌摊牌显示的位置</summary>
    private GameObject u_AfterBottom;
    /// <summary>总共移动次数 对换8次  3换位4次</summary>
    private int m_MoveTotalNum;
    /// <summary>当前已移动了次数</summary>
    private int m_CurMoveNum;
    /// <summary>动画是否在执行中</summary>
    private bool m_IsAnmiDoing;
    /// <summary>换牌完毕后显示换的牌</summary>
    private MaJiangPai[] m_ChangedCards;
    /// <summary>换牌动画完毕后显示换来的牌的显示时间</summary>
    private float m_ChangedShowSeconds = 1.5f;

    /// <summary>
    /// The effect object made by PlayChangedTeXiao. It stays non-null while the effect plays, which
    /// blocks a second effect, and is cleared when the coroutine destroys it.
    /// </summary>
    private GameObject m_TeXiao;
    #endregion

    // Use this for initialization
    void Start ()
    {
	}

    // Update is called once per frame
    void Update()
    {
        // The GameState enum is cast to a byte. Only values 1, 2 and 3 keep the window, and any
        // other value makes the static Hide destroy the shared instance.
        byte state = (byte)MaJiangGameModule.Instance.GameState;
        if (state <= 0 || state >= 4)  //不是换牌状态
        {
            Hide();
        }
    }

    /// <summary>
    /// Maps a seat to its pile and returns null for any Orientation outside the four cases.
    /// </summary>
    public GameObject GetHeapCards(Orientation which)
    {
        GameObject g = null;
        switch (which)
        {
            case Orientation.Self: g = u_Bottom; break;
            case Orientation.Left: g = u_Left; break;
            case Orientation.Against: g = u_Top; break;
            case Orientation.Right: g = u_Right; break;
        }
        return g;
    }
    /// <summary>设定牌堆显示的位置</summary>
    public void ShowHeapCards(Orientation which, Vector3 pos)
    {
        GameObject go = GetHeapCards(which);
        go.SetActive(true);
        go.transform.localPosition = pos;
    }
    /// <summary>按默认位置来显示牌堆内容</summary>
    public void ShowHeapCards(Orientation which)
    {
        GameObject go = GetHeapCards(which);
        go.SetActive(true);
    }
    
    /// <summary>
    /// Resets the move counter and marks the animation busy before starting four tweens, one per
    /// pile. Each pile moves toward another pile's starting position.
    /// </summary>
    public void ShowChangeAnimation(Change3Types type,AnimCompleted action)
    {
        m_CompletedAction = action;
        m_CurMoveNum = 0;
        m_IsAnmiDoing = true;

        // All positions are read before any tween starts, so every target is the starting layout,
        // not a position already moved.
        Vector3 posTop = u_Top.transform.localPosition;
        Vector3 posBot = u_Bottom.transform.localPosition;
        Vector3 posLeft = u_Left.transform.localPosition;
        Vector3 posRigh = u_Right.transform.localPosition;
        u_Top.SetActive(true);
        u_Bottom.SetActive(true);
        u_Left.SetActive(true);
        u_Right.SetActive(true);
        // Against runs the clockwise mapping twice. The first round starts here and
        // ContineTweenPos starts the second after four finishes, so each pile travels two seats.
        // u_Top goes to the right seat, then to the bottom, hence u_AfterBottom = u_Top.
        if (type == Change3Types.Against)
        {
            m_MoveTotalNum = 8;
            u_AfterBottom = u_Top;
            SetTweenPosition(u_Top, posRigh,true);
            SetTweenPosition(u_Left, posTop,true);
            SetTweenPosition(u_Bottom, posLeft,true);
            SetTweenPosition(u_Right, posBot,true);
        }
        else if(type == Change3Types.AntiClockWise)
        {
            // Anticlockwise is one round of four moves. u_Left lands on the bottom seat, so its
            // pile shows the received tiles.
            m_MoveTotalNum = 4;
            u_AfterBottom = u_Left;
            SetTweenPosition(u_Top, posLeft);
            SetTweenPosition(u_Left, posBot);
            SetTweenPosition(u_Bottom, posRigh);
            SetTweenPosition(u_Right, posTop);
        }
        else
        {
            // Clockwise, or any other type, is one round in which u_Right lands on the bottom
            // seat.
            m_MoveTotalNum = 4;
            u_AfterBottom = u_Right;
            SetTweenPosition(u_Top, posRigh);
            SetTweenPosition(u_Left, posTop);
            SetTweenPosition(u_Bottom, posLeft);
            SetTweenPosition(u_Right, posBot);
        }
    }

    /// <summary>
    /// Starts a 1.5 second one-shot TweenPosition and has NGUI call ContineTweenPos on this object
    /// when it finishes.
    /// </summary>
    private void SetTweenPosition(GameObject obj, Vector3 toPos,bool isContinue)
    {
        float duration = 1.5f;
        TweenPosition tween = TweenPosition.Begin(obj, duration, toPos);
        tween.style = UITweener.Style.Once;
        tween.eventReceiver = gameObject;
        tween.callWhenFinished = "ContineTweenPos";
    }
    private void SetTweenPosition(GameObject obj, Vector3 toPos)
    {
        SetTweenPosition(obj, toPos, false);
    }
    /// <summary>
    /// Runs once per finished tween, so four calls make one round.
    /// </summary>
    protected void ContineTweenPos()
    {
        m_CurMoveNum ++;
        // For example, with Against, call 4 takes the % 4 branch and starts round two, and call 8
        // reaches the total and finishes.
        if (m_CurMoveNum >= m_MoveTotalNum) //达到目标数 完毕
        {
            m_IsAnmiDoing = false;
            if (m_CompletedAction != null)
            {
                m_CompletedAction();
            }
            //动画结束后显示换得的牌
            if (m_ChangedCards != null)
            {
                // Cards that arrived while m_IsAnmiDoing was true were only stored. This shows
                // them now that the flag is cleared.
                ShowChanged3Cards(m_ChangedCards, m_ChangedShowSeconds);
            }
        }
        else if (m_CurMoveNum % 4 == 0)//新一轮 又开始
        {
            // Reads the positions reached after round one, so the same mapping moves every pile
            // one more seat.
            Vector3 posTop = u_Top.transform.localPosition;
            Vector3 posBot = u_Bottom.transform.localPosition;
            Vector3 posLeft = u_Left.transform.localPosition;
            Vector3 posRigh = u_Right.transform.localPosition;
            SetTweenPosition(u_Top, posRigh);
            SetTweenPosition(u_Left, posTop);
            SetTweenPosition(u_Bottom, posLeft);
            SetTweenPosition(u_Right, posBot);
        }
    }


    /// <summary>
    /// Always stores the cards and the time, so a call made during the animation is replayed by
    /// ContineTweenPos. The effect starts only when no animation runs and a landing pile is known.
    /// </summary>
    public void ShowChanged3Cards(MaJiangPai[] paiList, float showSeconds)
    {
        m_ChangedCards = paiList;
        m_ChangedShowSeconds = showSeconds;
        if (m_IsAnmiDoing) //动画还在进行 则动画结束后再来显示
        {
            return;
        }
        if (u_AfterBottom == null)
        {
            return;
        }
        PlayChangedTeXiao();
    }

    /// <summary>
    /// Builds the effect as a child of the landing pile at z -2 with depth 30. It plays the
    /// change_3card_ frames once at 6 fps with a sound, then hands off to
    /// AfterTeXiaoShowChangedCards.
    /// </summary>
    protected void PlayChangedTeXiao()
    {
        if (m_TeXiao != null)
        {
            return;
        }
        m_TeXiao = new GameObject();
        m_TeXiao.transform.parent = u_AfterBottom.transform;
        m_TeXiao.transform.localScale = u_AfterBottom.transform.localScale;
        m_TeXiao.transform.localPosition = new Vector3(0, 0, -2);
        UISprite sprite = m_TeXiao.AddComponent<UISprite>();
        UIAtlas atlas = Resources.Load("Atlases/Anim/change3card", typeof(UIAtlas)) as UIAtlas;
        sprite.atlas = atlas;
        sprite.spriteName = "change_3card_1";
        sprite.depth = 30;

        UISpriteAnimation anmiSprite = m_TeXiao.AddComponent<UISpriteAnimation>();
        anmiSprite.framesPerSecond = 6;
        anmiSprite.namePrefix = "change_3card_";
        anmiSprite.loop = false;

        SoundManager.Play("11-0-0-16", SoundType.EFFECT);
        StartCoroutine(AfterTeXiaoShowChangedCards(anmiSprite));
    }

    /// <summary>把摊牌显示的位置设为自家</summary>
    public void SetAfterBottomAsBottom()
    {
        u_AfterBottom = u_Bottom;
    }

    /// <summary>几秒后把窗口隐藏</summary>
    /// <param name="showSeconds">显示的秒数</param>
    IEnumerator HideAfterShowChangedCards(float showSeconds)
    {
        // Waits the given seconds, then destroys the shared instance through the static Hide.
        yield return new WaitForSeconds(showSeconds);
        Hide();
    }

    /// <summary>
    /// Polls the sprite animation every 0.1 seconds until it stops. It then removes the effect and
    /// paints the received tiles onto the landing pile's child sprites.
    /// </summary>
    IEnumerator AfterTeXiaoShowChangedCards(UISpriteAnimation anmi)
    {
       
        while (anmi.isPlaying)
        {
             yield return new WaitForSeconds(0.1f);
        }
        if (m_TeXiao != null)
        {
            m_TeXiao.SetActive(false);
            GameObject.Destroy(m_TeXiao);
            m_TeXiao = null;
        
        // Sprites are matched to cards by index. The landing pile therefore needs at least as many
        // child sprites as cards and, for the spacing below, at least three.
        UISprite[] spriteList = u_AfterBottom.GetComponentsInChildren<UISprite>();
        UIAtlas atlas = Resources.Load("Atlases/MJ/MJ", typeof(UIAtlas)) as UIAtlas;
        
        for (int i = 0; i < m_ChangedCards.Length; i++)
        {
            spriteList[i].atlas = atlas;
            spriteList[i].spriteName = m_ChangedCards[i].getSpriteName();
        }
        // Spreads the row: the first tile moves 6 units left, the third 6 units right, and the
        // middle one stays put.
        Vector3 pos = spriteList[0].transform.localPosition;
        spriteList[0].transform.localPosition = new Vector3(pos.x-6, pos.y, pos.z);
        pos = spriteList[2].transform.localPosition;
        spriteList[2].transform.localPosition = new Vector3(pos.x+6, pos.y, pos.z);
        // A time of zero or less leaves the tiles on screen until Hide runs.
        if (m_ChangedShowSeconds > 0)
        {
            StartCoroutine(HideAfterShowChangedCards(m_ChangedShowSeconds));
        }
      }
    }

    #region Static vars/methods

    /// <summary>
    /// The single shared instance used by every static method. It is null until Show and again
    /// after Hide.
    /// </summary>
    private static Change3Cards HeapCards = null;
    public static void Show()
    {
        if (HeapCards == null)
        {
            // Created as a child of the NGUI main camera at z -1, with all four piles hidden until
            // a show call enables them.
            GameObject prefab = Resources.Load("Prefabs/Game/Change3Cards") as GameObject;
            GameObject go = Instantiate(prefab) as GameObject;
            go.transform.parent = UICamera.mainCamera.transform;
            go.transform.localScale = prefab.transform.localScale;
            go.transform.localPosition = new Vector3(0, 0, -1);
            HeapCards = go.GetComponent<Change3Cards>();

            HeapCards.u_Top.SetActive(false);
            HeapCards.u_Bottom.SetActive(false);
            HeapCards.u_Left.SetActive(false);
            HeapCards.u_Right.SetActive(false);
        }
    }

    // Use this for hiding
    public static void Hide()
    {
        if (HeapCards == null)
        {
            return;
        }
        // The piles and root are deactivated before Destroy. The static is cleared so the next
        // Show builds a fresh copy.
        GameObject go = HeapCards.gameObject;
        HeapCards.u_Top.SetActive(false);
        HeapCards.u_Bottom.SetActive(false);
        HeapCards.u_Left.SetActive(false);
        HeapCards.u_Right.SetActive(false);
        go.SetActive(false);
        GameObject.Destroy(go);
        HeapCards = null;
    }

    /// <summary>显示有牌的牌堆 按默认位置</summary>
    public static void ShowHeap(Orientation which)
    {
        if (HeapCards == null)
        {
            Change3Cards.Show();
        }
        HeapCards.ShowHeapCards(which);
    }

    /// <summary>
    /// Picks the swap direction from the dice total, creating the instance if needed.
    /// </summary>
    public static void ShowAnimation(int diceNum, AnimCompleted action)
    {
        Change3Types type = GetChange3Type(diceNum);
        ShowAnimation(type, action);
    }  

    public static void ShowAnimation(Change3Types type, AnimCompleted action)
    {
        if (HeapCards == null)
        {
            Change3Cards.Show();
        }
        HeapCards.ShowChangeAnimation(type, action);
    }

    /// <summary>换牌时显示换得的牌</summary>
    /// <param name="paiList">换得的牌</param>
    public static void ShowChanged3Cards(MaJiangPai[] paiList)
    {
        if (HeapCards == null)
        {
            return;
        }
        // Ignored when no instance exists. Otherwise the tiles stay on screen 1.5 seconds after
        // they appear.
        HeapCards.ShowChanged3Cards(paiList, 1.5f);
    }

    /// <summary>
    /// Odd totals swap across the table, and even totals split on the remainder mod 4. For example,
    /// 7 gives Against, 6 gives AntiClockWise because 6 % 4 = 2, and 8 gives ClockWise.
    /// </summary>
    public static Change3Types GetChange3Type(int diceNum)
    {
        if (diceNum % 2 != 0) //对换
        {
            return Change3Types.Against;
        }
        else if (diceNum % 4 == 2)//ANTI
        {
            return Change3Types.AntiClockWise;
        }
        else
        {
            return Change3Types.ClockWise;
        }
    }

    /// <summary>用于换牌 有机器未发准备 可跳过动画直接到最终结果</summary>
    public static void JumpMoveAnimToSetBottom()
    {
        // With u_AfterBottom set to the own pile and no animation running, the next
        // ShowChanged3Cards plays the effect right away on u_Bottom.
        if (HeapCards != null)
        {
            HeapCards.SetAfterBottomAsBottom();
        }
    }

    #endregion


    /// <summary>
    /// Callback type for the end of the swap animation; it takes and returns nothing.
    /// </summary>
    public delegate void AnimCompleted();
}
