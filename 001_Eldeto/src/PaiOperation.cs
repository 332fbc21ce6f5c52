/*
 * Handles the local player's mahjong hand. Clicks, drags and upward swipes on tile objects raise
 * tiles and record them in the shared static SelectedList, then either send a play-card message
 * or, in multi-select mode, collect three same-suit tiles for a swap that is confirmed through an
 * instantiated button. Static handlers process server messages for dealing, turns, draws, plays,
 * claims and the three-card exchange, update the per-seat hands in GamingData and redraw through
 * ShowOnesPai. Grey-out state is a bool list kept parallel to the hand list, with the drawn tile's
 * entry last. The static flags CanOperation, CanOut, IsMulti, IsChaTing and IsGang decide what
 * input does, and the message handlers flip them.
 */
using System.Collections.Generic; 
using UnityEngine;
using Eldeto.Game.MaJiang.Base;

public class PaiOperation : MonoBehaviour {
    /// <summary>
    /// Shared by every tile instance; maps each raised tile object to its tile value. Adding an
    /// entry raises the tile by MoveHeight and UnSelect lowers it again, so keys removed any other
    /// way leave tiles raised.
    /// </summary>
    public static Dictionary<GameObject, MaJiangPai> SelectedList = new Dictionary<GameObject, MaJiangPai>();
    /// <summary>
    /// Used both as the local offset for raising a selected tile and as the upward drag distance
    /// that plays a tile.
    /// </summary>
    private static float MoveHeight = 30.0f;
    /// <summary>
    /// True means up to three tiles are picked for the exchange, false means a single tile is
    /// picked to play; HandleMsgCheckHandCards sets it true and HandleMsgChooseCards sets it false
    /// for the local seat.
    /// </summary>
    public static bool IsMulti = true;
    public static GameObject ConfirmButton = null;
    public static GameObject Label = null;
    /// <summary>
    /// CanOut allows a play to be sent and is cleared by OutCard; IsDrag lets OnClick skip radio
    /// selection when the gesture already selected or played a tile by dragging.
    /// </summary>
    private static bool CanOut = false, IsChaTing = false, IsGang = false, IsDrag = false;
    public static bool CanOperation = true;
    public static bool IsHandleSelfPeng = false;
    /// <summary>
    /// Per-instance sum of vertical drag since the last press or release.
    /// </summary>
    private float DragHeight;

    /// <summary>
    /// In multi mode a click toggles this tile; in single mode a click after a drag is ignored, so
    /// releasing a drag neither toggles nor plays a second time.
    /// </summary>
    void OnClick() {
        if (!CanOperation) {
            return;
        }
        if (IsMulti) {
            MultiSelected();
        } else if (!IsDrag) {
            RadioSelected();
        }
    }

    /// <summary>
    /// Reset on both press and release, so each gesture starts with zero accumulated drag; the drag
    /// flag is cleared on press only, so the click that follows a release still sees it.
    /// </summary>
    void OnPress(bool state)
    {
        this.DragHeight = 0;
        if (state) {
            IsDrag = false;
        }
    }

    /// <summary>
    /// In single-select mode, sweeping over a hand or drawn tile makes it the only selection; then,
    /// on the local turn with CanOut, enough upward drag plays a tile.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        if (!CanOperation) {
            return;
        }
        if (IsMulti) {
            return;
        }
        // 经过的牌加亮
        GameObject someObj = PickObject(UICamera.currentTouch.pos, UICamera.currentCamera);
        if (someObj != null) {
            // Only objects with these two names count; any other hit is ignored.
            if (someObj.name == "shouzhongPai" || someObj.name == "moPai") {
                // A tile that is already selected is skipped, so repeated drag frames over it do
                // not raise it again.
                if(!SelectedList.ContainsKey(someObj)) {
                    // Clearing first keeps at most one tile selected in this mode.
                    UnSelect();
                    someObj.transform.localPosition += new Vector3(0, MoveHeight, 0);
                    MaJiangPai mj = this.getMJByObj(someObj);
                    SelectedList.Add(someObj, mj);
                    IsDrag = true;
                    ShowOnesPai.DrawAllCoverPai(mj);
                    DebugManager.Log("------------------pai-------------:in count=" + SelectedList.Count + "|"+mj.MjType+"-"+mj.MjValue);
                }
            }
        }
        // 上拉出牌
        if (GamingData.SetTurn != GamingData.CurrentIdx || !CanOut) {
            return;
        }
        // Upward deltas add up. With MoveHeight 30, deltas of 12, 10 and 9 reach 31 on the third
        // frame and play the tile. OutCard then clears CanOut, so later frames return above.
        DragHeight += delta.y;
        if (DragHeight >= MoveHeight && GamingData.SetTurn == GamingData.CurrentIdx) {
            IsDrag = true;
            // Prefers the single tile swept into the selection over the tile the drag started on.
            if (SelectedList.Count == 1) {
                var tempList = new MaJiangPai[1];
                SelectedList.Values.CopyTo(tempList,0);
                this.OutCard(tempList[0]);
                DebugManager.Log("------------------pai-------------:out "+tempList[0].MjType+"-"+tempList[0].MjValue);
            }
            else {
                this.OutCard(this.getMJ());
                DebugManager.Log("------------------pai-------------:out " + this.getMJ().MjType + "-" + this.getMJ().MjValue);
            }
        }
    }

    /// <summary>
    /// Reads the tile value from this object's sprite.
    /// </summary>
    private MaJiangPai getMJ() {
        return this.getMJByObj(this.gameObject);
    }

    #region multi/radio选择

    /// <summary>
    /// Clicking a raised tile lowers it and removes it. Otherwise the tile is added only while
    /// fewer than three are held and its suit matches theirs. The suit greying and the button or
    /// label are then updated to match the new count.
    /// </summary>
    void MultiSelected() {
        if (SelectedList.ContainsKey(gameObject)) {
            transform.localPosition -= new Vector3(0, MoveHeight, 0);
            SelectedList.Remove(gameObject);
        }
        else {
            if (SelectedList.Count == 3) {
                return;
            }
            MaJiangPai mj = this.getMJ();
            if (SelectedList.Count > 0) {
                // Only the first entry is compared, then the loop breaks; every entry was admitted
                // with the same suit, so one comparison covers all.
                foreach (var value in SelectedList.Values) {
                    if (value.MjType != mj.MjType) {
                        return;
                    }
                    break;
                }
            }
            transform.localPosition += new Vector3(0, MoveHeight, 0);
            SelectedList.Add(gameObject, mj);
        }
        MaJiangPaiTypes[] types = new MaJiangPaiTypes[3] { MaJiangPaiTypes.Tiao, MaJiangPaiTypes.Tong, MaJiangPaiTypes.Wan };
        List<MaJiangPaiTypes> removableTypes = new List<MaJiangPaiTypes>(types);
        // With nothing selected, suits holding fewer than three tiles cannot supply a swap, so
        // they are greyed.
        if (SelectedList.Count == 0) {
            removableTypes = GetGreyType();
        }
        else {
            // The clicked tile's suit is also the suit of any remaining tiles, so every other suit
            // is greyed.
            removableTypes.Remove(this.getMJ().MjType);
        }
        GreyMj(removableTypes);
        if (SelectedList.Count == 3) {
            ShowButton();
        }
        else {
            ShowLabel();
        }
    }

    /// <summary>
    /// A second click on the raised tile plays it when allowed and otherwise just deselects it.
    /// Clicking another tile replaces the selection, shows listen hints or the kong action when
    /// those modes are on, and covers the matching tiles.
    /// </summary>
    void RadioSelected()
    {
        if (SelectedList.ContainsKey(gameObject))
        {
            if (GamingData.SetTurn != GamingData.CurrentIdx || !CanOut) {
                UnSelect();
                return;
            }
            this.OutCard(this.getMJ());
        }
        else
        {
            UnSelect();
            transform.localPosition += new Vector3(0, MoveHeight, 0);
            MaJiangPai mj = this.getMJ();
            SelectedList.Add(gameObject, mj);
            if (IsChaTing) {
                ChaTingUtil.ShowChaTing(mj);
            }
            if (IsGang) {
                ButtonPanelUtil.GangAction(mj);
            }
            ShowOnesPai.DrawAllCoverPai(mj);
        }
    }
    #endregion

    #region 出牌响应事件

    /// <summary>
    /// The covering is removed only when exactly one tile is selected, the case in which the
    /// single-select paths draw it. The null check skips tile objects that were destroyed while
    /// their keys remained.
    /// </summary>
    static void UnSelect()
    {
        if (SelectedList.Count == 1)
        {
            ShowOnesPai.unCoverMjPai();
        }
        foreach (GameObject obj in SelectedList.Keys)
        {
            if (obj != null)
            {
                obj.transform.localPosition -= new Vector3(0, MoveHeight, 0);
            }
        }
        SelectedList.Clear();
    }

    /// <summary>
    /// Nothing is sent once a win is recorded. The hand is not changed here; the tile is removed
    /// when the play comes back in HandlePlayCardMsg.
    /// </summary>
    void OutCard(MaJiangPai mj)
    {
        if (HuUtil.hasHu) {
            return;
        }
		// EndChaTing sets CanOut to true, so the assignment to false at the end must stay last to
		// block a second play this turn.
		if (IsChaTing) {
			PaiOperation.EndChaTing ();
			ChaTingUtil.HideChaTing ();
		}
        ChaTingUtil.HideChaTingButton();
        MsgMjPlayCard msg = new MsgMjPlayCard();
        msg.Turn = GamingData.CurrentIdx;
        msg.Card = MaJiangPai.Convert(mj);
        MaJiangGameModule.Instance.SendMsg(msg);
        Log("------------Send---MsgMjPlayCard---");
        if (TopBar.isTrust) {
            Robot.Show(GamingData.CurrentIdx, false);
        }
        CanOut = false;
    }
    #endregion

    #region 换三张确认按钮
    
    /// <summary>
    /// Only one confirm button exists at a time. Its UIButtonMessage targets this tile object, so
    /// this instance's OnConfirmButton handles the press. The label is destroyed because the button
    /// replaces it.
    /// </summary>
    void ShowButton()
    {
        if (ConfirmButton != null) {
            return;
        }
        GameObject button = Instantiate(Resources.Load("Prefabs/Game/ConfirmButton", typeof(GameObject))) as GameObject;
        button.transform.parent = UICamera.mainCamera.transform;
        button.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        button.GetComponentInChildren<UIButtonMessage>().target = gameObject;
        ConfirmButton = button;
        Destroy(Label);
    }
    /// <summary>
    /// Works like ShowButton in reverse: the label replaces the button, and a label already shown
    /// is kept.
    /// </summary>
    public static void ShowLabel() {
        if (Label != null) {
            return;
        }
        GameObject label = Instantiate(Resources.Load("Prefabs/Game/Change3Label", typeof(GameObject))) as GameObject;
        label.transform.parent = UICamera.mainCamera.transform;
        label.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        Label = label;
        Destroy(ConfirmButton);
    }

    /// <summary>
    /// Copies the selected values in dictionary enumeration order; the button only appears at
    /// exactly three selections. The selection is not cleared here.
    /// </summary>
    void OnConfirmButton() {
        MjUICardType[] cards = new MjUICardType[3];
        int i = 0;
        foreach (var key in SelectedList.Keys) {
            cards[i] = MaJiangPai.Convert(SelectedList[key]);
            i++;
        }
        Destroy(ConfirmButton);
        MsgChooseCards msg = new MsgChooseCards();
        msg.ChooseCards = cards;
        msg.Idx = GamingData.CurrentIdx;
        MaJiangGameModule.Instance.SendMsg(msg);
        Log("------------Send---Change3Cards---");
    }
    #endregion

    #region 灰色手牌

    /// <summary>
    /// ChaTing过滤可打牌
    /// </summary>
    /// <param name="list">cards可打牌列表</param>
    public static void ChaTing(MaJiangPai[] list) {
        // Greys every tile except the listed playable ones, then turns on listen mode so
        // RadioSelected shows hints.
        UnGreyMJByValue(list);
        IsChaTing = true;
    }
    /// <summary>
    /// An empty type list ungreys every tile; playing is allowed again.
    /// </summary>
    public static void EndChaTing() {
        GreyMj(new List<MaJiangPaiTypes>());
        CanOut = true;
        IsChaTing = false;
    }
    /// <summary>
    /// Only the listed kong tiles stay lit, and playing stays blocked until EndGang.
    /// </summary>
    public static void Gang(MaJiangPai[] list) {
        DebugManager.Log("gangPaiArray " + list + " gangPaiArray.Length " + list.Length);
        UnGreyMJByValue(list);
        CanOut = false;
        IsGang = true;
    }
    public static void EndGang() {
        DebugManager.Log("EndGang");
        GreyMj(new List<MaJiangPaiTypes>());
        CanOut = true;
        IsGang = false;
    }
    #endregion
    #region 网络响应事件

    /// <summary>
    /// Replaces the seat's hand with the received cards, sorted, and redraws it. Outside the
    /// checked game states it only clears the drawn tile and redraws. Otherwise a deal for the
    /// local seat blocks input, and with 13 or more cards it greys short suits and unblocks.
    /// </summary>
    public static void HandleMsgMjDealCards(MsgBase msg) {
        MsgMjDealCards recv = (MsgMjDealCards)msg;
        List<MaJiangPai> cards = new List<MaJiangPai>();
        string s = "------RECEIVE-----MJLIST------";
        foreach (MjUICardType card in recv.MyCards) {
            cards.Add(MaJiangPai.Convert(card));
        }
        Log(s + "\ncount=" + cards.Count);

        GamingData.CardPlayers[(byte)recv.Turn].pai.shouzhong = new MajiangShouZhong(cards);
        GamingData.CardPlayers[(byte)recv.Turn].pai.shouzhong.MjList.Sort(MaJiangPaiDefaultComparer.Instance);
        ShowOnesPai.Instance.showMajiangPai(recv.Turn, DrawMJPai_Type.drawHand);

        if (MaJiangGameModule.Instance.GameState != MjGameStateType.Change3Cards && (byte)MaJiangGameModule.Instance.GameState > 4)
        {
            GamingData.CardPlayers[(byte)recv.Turn].pai.mopai = null;
            ShowOnesPai.Instance.showMajiangPai(recv.Turn, DrawMJPai_Type.drawHand);
            return;
        }

        if (recv.Turn == GamingData.CurrentIdx) {
            CanOperation = false;
        }
        // For example, a 13-card deal holding two Tong tiles greys Tong.
        if (recv.Turn == GamingData.CurrentIdx && cards.Count >= 13) {
            GreyMj(GetGreyType());
            UnSelect();
            CanOperation = true;
        }
    }

    /// <summary>
    /// When the turn passes to the local player in PlayCard state, input and playing are enabled
    /// and any leftover listen or kong mode is ended. SetTurn is stored for every message and is
    /// what OnDrag and RadioSelected compare with CurrentIdx.
    /// </summary>
    public static void HandleMsgGameSetTurn(MsgBase msg) {
        MsgGameSetTurn recv = (MsgGameSetTurn)msg;
        Log("------------Hnadle---MsgGameSetTurn\n" + recv.NewTurn + "|" + recv.Timeout);
        if (GamingData.CurrentIdx == recv.NewTurn && MaJiangGameModule.Instance.GameState == MjGameStateType.PlayCard) {
            CanOperation = true;
            CanOut = true;
            if (IsChaTing) {
                EndChaTing();
            }
            if (IsGang) {
                EndGang();
            }
        }
        GamingData.SetTurn = recv.NewTurn;
        Clock.ShowClock(recv.NewTurn, recv.Timeout);
    }

    public static void HandleMsgMjNewCard(MsgBase msg) {
        MsgMjNewCard recve = msg as MsgMjNewCard;
        Log("------------Handle---MsgMjNewCard---\n" + recve.Turn);
        // The hand count is checked before the draw is stored; if the count is inconsistent, the
        // offline dialog is shown and nothing is stored.
        if (recve.Turn == GamingData.CurrentIdx) {
            if (!PaiOperation.CheckHandMjNum()) {
                UserHeaderUtil.showOffLineDialog();
                return;
            }
            GamingData.CardPlayers[(byte)recve.Turn].pai.mopai = MaJiangPai.Convert(recve.Card);
            UnSelect();
        }
        else {
            // Other seats get a placeholder value, so mopai is non-null, which HandlePlayCardMsg
            // checks.
            GamingData.CardPlayers[(byte)recve.Turn].pai.mopai = new MaJiangPai(MaJiangPaiTypes.Wan, MaJiangPaiValues.V1);
        }
        ShowOnesPai.Instance.showMajiangPai(recve.Turn, DrawMJPai_Type.drawHand);
        if (recve.Turn == GamingData.CurrentIdx && (byte)MaJiangGameModule.Instance.GameState < 4 && GamingData.Banker == GamingData.CurrentIdx) {
            GreyMj(GetGreyType());
        }
        CanOperation = true;
    }

    /// <summary>
    /// The own-peng flag is reset on every claim and set before ActionUtil.action runs, so the
    /// action sees the current value.
    /// </summary>
    public static void HandleMsgMjPlayGrab(MsgBase msg) {
        IsHandleSelfPeng = false;
        MsgMjPlayGrab recv = (MsgMjPlayGrab)msg;
        if (recv.OperTurn == GamingData.CurrentIdx && recv.OperID == MjBaseDef.MJ_GRABTYPE_PENG) {
            IsHandleSelfPeng = true;
        }
        ActionUtil.action(recv);
    }

    /// <summary>
    /// A play by the local seat removes that exact tile through RemoveSelfMj. For other seats the
    /// value is not looked at: without a drawn tile the first hand entry is dropped, otherwise the
    /// drawn tile is cleared.
    /// </summary>
    public static void HandlePlayCardMsg(MsgBase msg) {
        MsgMjPlayCard recv = msg as MsgMjPlayCard;
        MaJiangPai mj = MaJiangPai.Convert(recv.Card);
        DebugManager.LogToFile("-----PaiOperation.cs----MsgMjPlayCard=" + recv.ToString());
        PopPai.Show(recv.Turn, mj);
        if (recv.Turn == GamingData.CurrentIdx) {
            ShowOnesPai.unCoverMjPai();
            ChaTingUtil.HideChaTing();
            RemoveSelfMj(mj);
        }
        else if (GamingData.CardPlayers[(int) (byte) (recv.Turn)].pai.mopai == null) {
            DebugManager.Log("-----PaiOperation.cs-----pai.shouzhong.MjList.Count=" + GamingData.CardPlayers[(int) (byte) (recv.Turn)].pai.shouzhong.MjList.Count);
            if (GamingData.CardPlayers[(int) (byte) (recv.Turn)].pai.shouzhong.MjList.Count > 0) {
                GamingData.CardPlayers[(int) (byte) (recv.Turn)].pai.shouzhong.MjList.RemoveAt(0);
            }
        }
        else {
            GamingData.CardPlayers[(int) (byte) (recv.Turn)].pai.mopai = null;
        }
        ShowOnesPai.Instance.showMajiangPai(recv.Turn, DrawMJPai_Type.drawHand);
        Log("------------Receive---MsgMjPlayCard---\n" + recv.Turn + "|" + mj.MjType + "-" + mj.MjValue);
    }

    /// <summary>
    /// If the seat already holds fewer than 13, only the heap is shown. For the local seat, each
    /// chosen card removes the first equal hand tile and j counts the hits. The mode then switches
    /// to single select and input stays blocked until the exchanged cards arrive. Other seats just
    /// lose their first three entries.
    /// </summary>
    public static void HandleMsgChooseCards(MsgBase msg) {
        MsgChooseCards recv = msg as MsgChooseCards;
        DebugManager.LogToFile("-----PaiOperation.cs----HandleMsgChooseCards--" + recv.ToString());
        if (GamingData.CardPlayers[(int)(byte)(recv.Idx)].pai.shouzhong.MjList.Count < 13) {
            Change3Cards.ShowHeap(GamingData.translateTheDir(recv.Idx));
            return;
        }
        List<MaJiangPai> mj = GamingData.CardPlayers[(int) (byte) (recv.Idx)].pai.shouzhong.MjList;
        if (recv.Idx == GamingData.CurrentIdx) {
            Destroy(Label);
            Destroy(ConfirmButton);
            int j = 0;
            foreach (MjUICardType card in recv.ChooseCards) {
                MaJiangPai removeCard = MaJiangPai.Convert(card);
                for (int i = 0; i < mj.Count; i++) {
                    if (MaJiangPaiDefaultComparer.CompareTo(mj[i],removeCard) == 0) {
                        mj.RemoveAt(i);
                        j++;
                        break;
                    }
                }
            }
            // For example, when one chosen card matched no hand entry, j is 2 and the drawn tile
            // is cleared.
            if (j == 2) {
                GamingData.CardPlayers[(int) (byte) (recv.Idx)].pai.mopai = null;
            }
            IsMulti = false;
            CanOperation = false;
        }
        else {
            mj.RemoveRange(0, 3);
        }
        ShowOnesPai.Instance.showMajiangPai(recv.Idx, DrawMJPai_Type.drawHand);
        Change3Cards.ShowHeap(GamingData.translateTheDir(recv.Idx));
    }

    /// <summary>
    /// Closes the clock and, once the dice animation finishes, passes the dice sum to the exchange
    /// animation.
    /// </summary>
    public static void HandleMsgDiceChangeCard(MsgBase msg) {
        MsgDiceChangeCard Dice = msg as MsgDiceChangeCard;
        Clock.CloseClock();
        DiceUtil.diceAnimate(new int[] { Dice.Dice1, Dice.Dice2 }, () => {
            Change3Cards.ShowAnimation(Dice.Dice1 + Dice.Dice2, null);
            return;
        });
    }

    public static void HandelMsgShowChangeCard(MsgBase msg) {
        // Runs only after the local seat's hand has dropped below 13.
        if (GamingData.CardPlayers[(byte)(GamingData.CurrentIdx)].pai.shouzhong.MjList.Count >= 13) {
            return;
        }
        MsgShowChangeCard recv = msg as MsgShowChangeCard;
        MaJiangPai[] changedCards = new MaJiangPai[3];
        int i = 0;
        // Each received card is appended to all four seats' lists.
        foreach (MjUICardType card in recv.ChangedCards) {
            MaJiangPai mj = MaJiangPai.Convert(card);
            changedCards[i] = mj;
            for (int j = 0; j < 4; j++) {
                GamingData.CardPlayers[j].pai.shouzhong.MjList.Add(mj);
            }
            i++;
        }
        MajiangFu mine = GamingData.CardPlayers[(byte)(GamingData.CurrentIdx)].pai;
        // For example, 11 tiles plus 3 received gives 14; the last appended card, at index 13,
        // becomes the drawn tile and 13 remain.
        if (mine.shouzhong.MjList.Count == 14) {
            mine.mopai = mine.shouzhong.MjList[13];
            mine.shouzhong.MjList.RemoveAt(13);
        }
        System.Array.Sort<MaJiangPai>(changedCards, MaJiangPaiDefaultComparer.Instance);
        Change3Cards.ShowChanged3Cards(changedCards);
        GamingData.CardPlayers[(byte)(GamingData.CurrentIdx)].pai.shouzhong.MjList.Sort(MaJiangPaiDefaultComparer.Instance);
        var showOnesPai = ShowOnesPai.Instance;
        for (byte j = 0; j < 4; j++) {
            showOnesPai.showMajiangPai((SitDirection)j, DrawMJPai_Type.drawHand);
        }
        CanOperation = true;
    }

    /// <summary>
    /// Starts exchange selection: sorts and redraws the hand, greys short suits, clears any
    /// selection, switches to multi mode and shows the label.
    /// </summary>
    public static void HandleMsgCheckHandCards(MsgBase msg) {
        GamingData.CardPlayers[(byte)(GamingData.CurrentIdx)].pai.shouzhong.MjList.Sort(MaJiangPaiDefaultComparer.Instance);
        ShowOnesPai.Instance.showMajiangPai(GamingData.CurrentIdx, DrawMJPai_Type.drawHand);
        GreyMj(GetGreyType());
        UnSelect();
        IsMulti = true;
        CanOperation = true;
        ShowLabel();
    }
    #endregion

    #region 几张灰色牌

    /// <summary>
    /// 得到需要变灰的牌的类型
    /// </summary>
    private static List<MaJiangPaiTypes> GetGreyType()
    {       
        List<MaJiangPai> shouzhong = GamingData.CardPlayers[(byte)(GamingData.CurrentIdx)].pai.shouzhong.MjList;
        Log("-----------------grey-type:All=" + shouzhong.Count);
        Dictionary<MaJiangPaiTypes, List<MaJiangPai>> bySuit = new Dictionary<MaJiangPaiTypes, List<MaJiangPai>>(DictionaryMaJiangPaiTypesKeyComparer.Instance);
        foreach (MaJiangPai card in shouzhong) {
            if (!bySuit.ContainsKey(card.MjType)) {
                bySuit.Add(card.MjType, new List<MaJiangPai>());
            }
            bySuit[card.MjType].Add(card);
        }
        if(GamingData.CardPlayers[(byte)(GamingData.CurrentIdx)].pai.mopai != null) {
            MaJiangPai mopai = GamingData.CardPlayers[(byte)(GamingData.CurrentIdx)].pai.mopai;
            if (!bySuit.ContainsKey(mopai.MjType)) {
                bySuit.Add(mopai.MjType, new List<MaJiangPai>());
            }
            bySuit[mopai.MjType].Add(mopai);
        }

        // 变灰的类型
        List<MaJiangPaiTypes> type = new List<MaJiangPaiTypes>();
        foreach (var key in bySuit.Keys) {
            Log("-----------------grey-type:" + key.ToString() + "=" + bySuit[key].Count);
            if (bySuit[key].Count < 3) {
                Log("-----------------grey-type:" + key.ToString() + "<3");
                type.Add(key);
            }
        }
        return type;
    }

    /// <summary>
    /// 将自己手牌中指定类型的牌变灰
    /// </summary>
    /// <param name="type">参数为需要变灰的牌的类型</param>
    private static void GreyMj(List<MaJiangPaiTypes> type)
    {
        List<MaJiangPai> shouzhong = GamingData.CardPlayers[(byte)(GamingData.CurrentIdx)].pai.shouzhong.MjList;
        GamingData.CardPlayers[(byte)(GamingData.CurrentIdx)].pai.shouzhong.MjSelectedList.Clear();
        foreach(MaJiangPai mj in shouzhong)
        {
            GamingData.CardPlayers[(byte)(GamingData.CurrentIdx)].pai.shouzhong.MjSelectedList.Add(type.Contains(mj.MjType));
        }
        if(GamingData.CardPlayers[(byte)(GamingData.CurrentIdx)].pai.mopai != null) {
            MaJiangPai mopai = GamingData.CardPlayers[(byte)(GamingData.CurrentIdx)].pai.mopai;
            GamingData.CardPlayers[(byte)(GamingData.CurrentIdx)].pai.shouzhong.MjSelectedList.Add(type.Contains(mopai.MjType));
        }
        DebugManager.Log("------------PaiOperation.cs-----------GreyMj():type.count=" + type.Count);
        ShowOnesPai.showUnselectedMj();
    }

    /// <summary>
    /// 还原MJList中对应的pai为非灰度
    /// </summary>
    /// <param name="list"></param>
    public static void UnGreyMJByValue(MaJiangPai[] list) {
        List<MaJiangPai> shouzhong = GamingData.CardPlayers[(byte)(GamingData.CurrentIdx)].pai.shouzhong.MjList;
        GamingData.CardPlayers[(byte)(GamingData.CurrentIdx)].pai.shouzhong.MjSelectedList.Clear();
        foreach (MaJiangPai mj in shouzhong) {
            bool isGrey = true;
            foreach (MaJiangPai tingPai in list) {
                if (MaJiangPaiDefaultComparer.CompareTo(mj, tingPai) == 0) {
                    isGrey = false;
                }
            }
            GamingData.CardPlayers[(byte)(GamingData.CurrentIdx)].pai.shouzhong.MjSelectedList.Add(isGrey);
        }
        if (GamingData.CardPlayers[(byte)(GamingData.CurrentIdx)].pai.mopai != null) {
            bool isGrey = true;
            foreach (MaJiangPai mj in list) {
                if (MaJiangPaiDefaultComparer.CompareTo(GamingData.CardPlayers[(byte)(GamingData.CurrentIdx)].pai.mopai, mj) == 0) {
                    isGrey = false;
                }
            }
            GamingData.CardPlayers[(byte)(GamingData.CurrentIdx)].pai.shouzhong.MjSelectedList.Add(isGrey);
        }
        ShowOnesPai.showUnselectedMj();
    }

    #endregion
    #region 通用工具

    /// <summary>
    /// 射线拾到到的物体
    /// </summary>
    /// <param name="screenPos"></param>
    /// <param name="cam"></param>
    /// <returns></returns>
    public static GameObject PickObject(Vector2 screenPos, Camera cam)
    {
        if (cam == null)
        {
            cam = Camera.main;
        }
        Ray ray = cam.ScreenPointToRay(screenPos);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit))
            return hit.collider.gameObject;

        return null;
    }
    /// 根据子物体MJ的图片名得到麻将牌，如tiao-1
    private MaJiangPai getMJByObj(GameObject obj)
    {
        string name = obj.transform.FindChild("MJ").GetComponent<UISprite>().spriteName;
        return MaJiangPai.getMJByName(name);
    }
    /// <summary>
    /// 把自己打出的牌移出手牌
    /// </summary>
    /// <param name="mj"></param>
    public static void RemoveSelfMj(MaJiangPai mj)
    {
        List<MaJiangPai> list = GamingData.CardPlayers[(byte)(GamingData.CurrentIdx)].pai.shouzhong.MjList;
        MaJiangPai mopai = GamingData.CardPlayers[(byte)(GamingData.CurrentIdx)].pai.mopai;
        bool pop = false;
        if (mopai != null)
        {
            if(MaJiangPaiDefaultComparer.CompareTo(mj, mopai) == 0){
                pop = true;
            }else{
                list.Add(mopai);
            }
            GamingData.CardPlayers[(byte)(GamingData.CurrentIdx)].pai.mopai = null;
        }
        if (!pop)
        {
            int index = -1;
            for (int i = 0; i < list.Count; i++)
            {
                if (MaJiangPaiDefaultComparer.CompareTo(mj, list[i]) == 0)
                {
                    index = i;
                    break;
                }
            }
            if (index >= 0 && index < list.Count)
            {
                list.RemoveAt(index);
            }
        }            
        list.Sort(MaJiangPaiDefaultComparer.Instance);
    }

    /// <summary>
    /// Moves the first matching hand tile into the drawn slot and overwrites any drawn tile already
    /// there. Returns false and changes nothing when no tile matches.
    /// </summary>
    public static bool MoveFromMjListAsMoPai(MjUICardType card ,SitDirection idx)
    {
        MaJiangPai mj = MaJiangPai.Convert(card);
        int index = -1;
        List<MaJiangPai> list = GamingData.CardPlayers[(byte)(idx)].pai.shouzhong.MjList;
        for (int i = 0; i < list.Count; i++)
        {
            if (MaJiangPaiDefaultComparer.CompareTo(mj, list[i]) == 0)
            {
                index = i;
                break;
            }
        }
        if (index >= 0)
        {
            list.RemoveAt(index);
            GamingData.CardPlayers[(byte)(idx)].pai.mopai = mj;
            return true;
        }
        return false;
    }
    #endregion
    /// <summary>
    /// Only in PlayCard state: hand tiles plus three per meld entry must total 13 or 14. For
    /// example, 8 plus 2×3 gives 14 and passes, while 12 with no melds fails. Every other state
    /// returns true.
    /// </summary>
    public static bool CheckHandMjNum() {
        if (MaJiangGameModule.Instance.GameState == MjGameStateType.PlayCard) {
            int szCount = GamingData.CardPlayers[(byte)GamingData.CurrentIdx].pai.shouzhong.MjList.Count;
            int pengCount = GamingData.CardPlayers[(byte)GamingData.CurrentIdx].pai.pengGangList.Count * 3;
            int allCount = szCount + pengCount;
            if (allCount < 13 || allCount > 14) {
                DebugManager.Log("----PaiOperation.cs---CheckHandMjNum()---" +
                                string.Format("--Count={0}, SZCount={1}, PGcount={2}", allCount, szCount, pengCount));
                return false;
            }
        }
        return true;
    }
    private static void Log(string msg) {
        DebugManager.Log(msg);
    }
}
