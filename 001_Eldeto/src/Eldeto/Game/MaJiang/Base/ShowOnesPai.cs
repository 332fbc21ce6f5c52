/*
 * Builds the NGUI sprites for the four seats of a mahjong table: each seat's claimed peng/gang
 * sets, its concealed hand and drawn tile, and its discard rows on the desk. showMajiangPai turns
 * a seat into a screen orientation, creates a fresh UIPanel under the camera's Anchor/PanelRoot
 * for the hand, the desk or both, and passes it to one of eight Draw methods. Each Draw method
 * destroys that seat's previous panel, lays tiles out with running x/y cursors, recenters the
 * panel and stores it in a static field. Desk and peng tiles are recorded in parallel
 * GameObject/MaJiangPai lists and get a hidden "mj_gai_sprite" overlay, so DrawAllCoverPai can
 * show the overlay on every tile matching a clicked tile and unCoverMjPai can hide them again. All
 * state is static and shared by the singleton and the static helpers.
 */
using System.Collections.Generic;
using Eldeto.Game.MaJiang.Base;
using Eldeto.Common;
using UnityEngine;

namespace Eldeto.Game.MaJiang.Base
{
	/// <summary>
	/// 显示一个玩家的麻将牌， in game.
	/// </summary>
	public class ShowOnesPai {

		/// <summary>
		/// Created on first access through Instance; the drawing methods keep no per-instance data,
		/// so their results land in the static fields below.
		/// </summary>
		private static ShowOnesPai s_Instance = null;
		
		/// <summary>
		/// Tiles per discard row. Each desk layout starts its second row when the index reaches 13
		/// and starts no further rows, so discards past index 25 keep extending the second row.
		/// </summary>
		private const int perLineCount = 13;
		
		/// <summary>
		/// Root panel of the self seat's hand: claimed sets, concealed tiles and the drawn tile are
		/// all its children. The matching Draw method destroys the panel held here before storing
		/// the new one, so each of these eight fields holds the latest panel for its seat and part;
		/// clearDesk destroys all eight.
		/// </summary>
		public static GameObject Obj_hand_self = null;
		
		/// <summary>
		/// Root panel of the self seat's discard rows; replaced by DrawSelf_DaChu on each call.
		/// </summary>
		public static GameObject Obj_desk_self = null;
		
		public static GameObject Obj_hand_right = null;
		
		public static GameObject Obj_desk_right = null;
		
		public static GameObject Obj_hand_against = null;
	
		public static GameObject Obj_desk_against = null;
	
		public static GameObject Obj_hand_left = null;
	
		public static GameObject Obj_desk_left = null;
	
		/* 摸的牌 */
		public static GameObject moPai_obj_self = null;
		public static GameObject moPai_obj_against = null;
		public static GameObject moPai_obj_left = null;
		public static GameObject moPai_obj_right = null;
	
		/// <summary>
		/// Tile last passed to DrawAllCoverPai. CoverMjPai compares tiles with it by MjType and
		/// MjValue only, so every tile of the same suit and value matches, not just this object.
		/// While it is null nothing matches and every overlay CoverMjPai reaches is hidden.
		/// </summary>
		public static MaJiangPai UserClickedPai = null;
		
		/// <summary>
		/// Appended to getSpriteName() to pick the sprite variant used for the right seat's sets
		/// and discards in the penggangMJ atlas.
		/// </summary>
		private static string suffix_h_r = "_h_r";
		
		/// <summary>
		/// Appended to getSpriteName() to pick the alternate sprite variant in the penggangMJ atlas
		/// for the self, against and left seats.
		/// </summary>
		private static string suffix_h = "_h";
		
		/// <summary>
		/// Objects of the self seat's hand only, in shouzhong.MjList order, followed by the drawn
		/// tile when there is one. showUnselectedMj toggles their Bg child by index, so this order
		/// must line up with MjSelectedList. ClearShouzhongGameObjList destroys and replaces it on
		/// every self hand redraw.
		/// </summary>
		public static List<GameObject> Shouzhong_gameObj_List = new List<GameObject>();
	
		/// <summary>
		/// Parallel lists for self peng tiles: entry i of the GameObject list shows entry i of the
		/// MaJiangPai list, three entries per peng. Gang sets are drawn but never recorded, so the
		/// cover overlay does not reach them. The same index pairing holds for every discard and
		/// peng pair below.
		/// </summary>
		public static List<GameObject> selfPengList = new List<GameObject>();
		public static List<MaJiangPai> selfPengMjPaiList = new List<MaJiangPai>();
		
		/// <summary>
		/// Self discards in drawing order; DrawSelf_DaChu clears and refills both lists on each
		/// call.
		/// </summary>
		public static List<MaJiangPai> selfDachuMjPaiList = new List<MaJiangPai>();
		public static List<GameObject> selfDachuList = new List<GameObject>();
		
		public static List<GameObject> againstPengList = new List<GameObject>();
		public static List<MaJiangPai> againstPengMjPaiList = new List<MaJiangPai>();
		
		public static List<MaJiangPai> againstDachuMjPaiList= new List<MaJiangPai>();
		public static List<GameObject> againstDachuList = new List<GameObject>();
		
		public static List<GameObject> leftPengList = new List<GameObject>();
		public static List<MaJiangPai> leftPengMjPaiList = new List<MaJiangPai>();
		
		public static List<MaJiangPai> leftDachuMjPaiList= new List<MaJiangPai>();
		public static List<GameObject> leftDachuList = new List<GameObject>();
		
		public static List<GameObject> rightPengList = new List<GameObject>();
		public static List<MaJiangPai> rightPengMjPaiList = new List<MaJiangPai>();
		
		public static List<MaJiangPai> rightDachuMjPaiList= new List<MaJiangPai>();
		public static List<GameObject> rightDachuList = new List<GameObject>();
		
		/// <summary>
		/// Objects whose overlay CoverMjPai switched on; unCoverMjPai hides them and empties the
		/// list. CoverMjPai adds without clearing, so repeated calls without unCoverMjPai can add
		/// the same object more than once.
		/// </summary>
		private static List<GameObject> highlightList = new List<GameObject>();
		
		
        /// <summary>
        /// Creates the single instance on first access and returns that same instance on every
        /// later access.
        /// </summary>
        public static ShowOnesPai Instance
        {
            get
            {
                if (ShowOnesPai.s_Instance == null)
                {
                    ShowOnesPai.s_Instance = new ShowOnesPai();
                }
                return ShowOnesPai.s_Instance;
            }
        }
		
		/// <summary>
		/// Draws one seat. The player's data is read from GamingData.CardPlayers at the direction's
		/// numeric value, and new panels are created only for the parts the draw type names:
		/// drawAll builds hand and desk, drawDesk only the discards, drawHand only the hand.
		/// Because each Draw method destroys only its own part's old panel, a partial redraw leaves
		/// the other part on screen. Any other draw type does nothing.
		/// </summary>
		public void showMajiangPai (SitDirection direct, DrawMJPai_Type drawType)
		{
			
			Orientation orient = GamingData.translateTheDir(direct);
			// Both positions are computed even when the draw type uses only one of them.
			float[] posInHand = getPosInHand (orient);
			float[] posInDesk = getPosInDesk (orient);
			UserInfo userInfo = GamingData.CardPlayers[(int)(byte)direct];
	
			MajiangFu majiangFu = userInfo.pai;
			DebugManager.Log("userInfo --> "+ userInfo +"  direct --> "+direct );
			
			// For example, drawAll for a seat at Orientation.Right creates a hand panel at (330,
			// 0) and a desk panel at (280, 0); DrawRightPai and DrawRight_DaChu then shift them in
			// y to center their columns.
			if (drawType == DrawMJPai_Type.drawAll) {
				
				GameObject handObj = getHandGameObj (posInHand);
				GameObject deskObj = getDeskGameObj (posInDesk);
				
				switch (orient){
				case Orientation.Self:{
					DrawSelfPai(handObj, majiangFu);
					DrawSelf_DaChu(deskObj, majiangFu.dachu);
					break;
				}
				case Orientation.Right:{
					DrawRightPai(handObj, majiangFu);
					DrawRight_DaChu(deskObj, majiangFu.dachu);
					break;
				}
				case Orientation.Against:{
					DrawAgainstPai(handObj, majiangFu);
					DrawAgainst_DaChu(deskObj, majiangFu.dachu);
					break;
				}
				case Orientation.Left:{
					DrawLeftPai(handObj, majiangFu);
					DrawLeft_DaChu(deskObj, majiangFu.dachu);
					break;
				}
				}
				
			}else if (drawType == DrawMJPai_Type.drawDesk){
				
				
				GameObject deskObj = getDeskGameObj (posInDesk);
				switch (orient){
				case Orientation.Self:{
					DrawSelf_DaChu(deskObj, majiangFu.dachu);
					break;
				}
				case Orientation.Right:{
					DrawRight_DaChu(deskObj, majiangFu.dachu);
					break;
				}
				case Orientation.Against:{
					DrawAgainst_DaChu(deskObj, majiangFu.dachu);
					break;
				}
				case Orientation.Left:{
					DrawLeft_DaChu(deskObj, majiangFu.dachu);
					break;
				}
				}
				
			}else if (drawType == DrawMJPai_Type.drawHand){
				
				
				GameObject handObj = getHandGameObj (posInHand);
				
				switch (orient){
				case Orientation.Self:{
					DrawSelfPai(handObj, majiangFu);
					break;
				}
				case Orientation.Right:{
					DrawRightPai(handObj, majiangFu);
					break;
				}
				case Orientation.Against:{
					DrawAgainstPai(handObj, majiangFu);
					break;
				}
				case Orientation.Left:{
					DrawLeftPai(handObj, majiangFu);
					break;
				}
				}
				
			}
			
		}
		
		/// <summary>
		/// Highlights every discard and peng tile of all four seats that matches clickedPai by
		/// showing its hidden overlay. Concealed hand tiles and gang tiles are not in these lists
		/// and are not covered. CoverMjPai hides each non-matching overlay in the lists it walks,
		/// so a new click replaces the previous highlight in place even without unCoverMjPai,
		/// though highlightList keeps growing until that is called.
		/// </summary>
		public static void DrawAllCoverPai(MaJiangPai clickedPai){
			UserClickedPai = clickedPai;
			CoverMjPai(selfDachuMjPaiList, selfDachuList);
			CoverMjPai(selfPengMjPaiList, selfPengList);
			CoverMjPai(againstDachuMjPaiList, againstDachuList);
			CoverMjPai(againstPengMjPaiList, againstPengList);
			CoverMjPai(leftDachuMjPaiList, leftDachuList);
			CoverMjPai(leftPengMjPaiList, leftPengList);
			CoverMjPai(rightDachuMjPaiList, rightDachuList);
			CoverMjPai(rightPengMjPaiList, rightPengList);
		}
		
		
		/// <summary>
		/// Gets the desk GameObj.
		/// </summary>
		/// <returns>The desk GameObj.</returns>
		/// <param name="inDeskPos">In desk position.</param>
		private static GameObject getDeskGameObj(float[] inDeskPos){
			
			// a panel object to control the mj panel
			GameObject deskObj = new GameObject ();
			// Each call makes a new GameObject with its own UIPanel, so every redraw adds a fresh
			// root; the Draw method that receives it destroys the seat's old root. The main UI
			// camera must have a child Anchor with a child PanelRoot, since Transform.Find returns
			// null when a name is missing.
			deskObj.AddComponent<UIPanel> ();
			
			deskObj.transform.parent = UICamera.mainCamera.transform.Find("Anchor").Find("PanelRoot");
			deskObj.transform.localScale = new Vector3(1, 1, 1);
			// Only x and y come from the seat table and z is fixed at -1. The Draw methods rewrite
			// this position afterwards to center their tiles, and the self and against ones
			// replace y outright.
			deskObj.transform.localPosition = new Vector3 (inDeskPos[0], inDeskPos[1], -1);
			
			return deskObj;
		}
		
		/// <summary>
		/// Gets the hand GameObj.
		/// </summary>
		/// <returns>The hand GameObj.</returns>
		/// <param name="inHandPos">In hand position.</param>
		private static GameObject getHandGameObj(float[] inHandPos){
			// Built exactly like getDeskGameObj, but positioned from the hand table.
			GameObject handObj = new GameObject ();
			handObj.AddComponent<UIPanel> ();
			
			handObj.transform.parent = UICamera.mainCamera.transform.Find("Anchor").Find("PanelRoot");
			handObj.transform.localScale = new Vector3(1, 1, 1);
			handObj.transform.localPosition = new Vector3 (inHandPos[0], inHandPos[1], -1);
			
			return handObj;
		}
		
		/// <summary>
		/// Draws the self pai.
		/// </summary>
		private void DrawSelfPai(GameObject handObj, MajiangFu majiangFu){
			
			// The previous hand panel is destroyed here. Unity runs Destroy at the end of the
			// frame, so the old and new panels both exist until then.
			handObj.name = "Self_Paiqiang";
			GameObject.Destroy(Obj_hand_self);
			
			
			DebugManager.Log("majiangFu ",majiangFu);
			// pengGangList must be non-null here, because its Count is read before the check
			// further down.
			List<MajiangPengGang> pengGangList = majiangFu.pengGangList;
			int pengGangCount = pengGangList.Count;
			List<MaJiangPai> mjPaiList = majiangFu.shouzhong.MjList;
			MaJiangPai mjMopai = majiangFu.mopai;
			
			// Claimed sets use sprites from the penggangMJ atlas; concealed tiles come from the
			// Pai prefab instead.
			UIAtlas altlas =  Resources.Load("Atlases/penggangMJ/penggangMJ" , typeof(UIAtlas)) as UIAtlas;
			// x is the running cursor along the row and y the baseline, both in the hand panel's
			// local space. Claimed sets are laid out first from x = 0 to the right, and the hand
			// continues from wherever x ends.
			float x = 0, y =0;
			if(pengGangList!=null && pengGangCount > 0)
			{
				float pengHeight = 24; // height of peng/ming gang pai
				float pengWidth = 42; // width of peng/ming gang pai
				y -= 12;//offset pai down to center of all
				float interval = 1;
				
				// Both lists are cleared only when there is at least one claimed set, so with none
				// they keep the contents of the previous draw.
				selfPengList.Clear();
				selfPengMjPaiList.Clear();
				
				for(int i = 0; i < pengGangCount; i++)
				{
					
					MajiangPengGang peng = pengGangList[i];
					PengGangType pengType = peng.Type;
					MaJiangPai mjPai = peng.Pai;
					Orientation fromWhere = peng.PaiFromWhere;
					switch(pengType) 
				        {
				            case PengGangType.peng:{ // 碰  just draw left/ start from left || right/ start from right
								
								// Peng layout, traced as the first set at y = -12: from Left, tile
								// one uses the _h sprite at (0, -16), tile two sits at (32, -12),
								// tile three at (55.5, -12), and x ends at 68.5. From Right, tiles
								// sit at 0, 23.5 and (52.5, -16) with the _h sprite last, ending
								// at 74.5. From anywhere else the three plain sprites sit at 0,
								// 23.5 and 47, ending at 60.
								float pengOffset = 0;
								float pengRaise = 4;
								
								// Gap before every set but the first: 23 when this peng comes from
								// Left, whose first tile uses the wider _h sprite, otherwise 16.
								if (i > 0) {
									if (fromWhere == Orientation.Left) {
										x += pengWidth/2 + 2;
									}
									else {
										x += pengHeight/ 2 + 4;
									}
								}
								GameObject pengpaiOne = new GameObject("pengPai");
								pengpaiOne.transform.parent = handObj.transform;
								pengpaiOne.transform.localScale = new Vector3(1,1,1);
								if (fromWhere == Orientation.Left) { // raise the horizontal pai little bit
									y -= pengRaise;
								}
								pengpaiOne.transform.localPosition = new Vector3 (x, y, -4);
								UISprite spriteAA = null;
								if (fromWhere == Orientation.Left) {
									spriteAA = NGUITools.AddSprite(pengpaiOne, altlas , mjPai.getSpriteName()+ suffix_h);
								}else {
									spriteAA = NGUITools.AddSprite(pengpaiOne, altlas, mjPai.getSpriteName());
								}
								spriteAA.transform.parent = pengpaiOne.transform;
								spriteAA.transform.localScale = pengpaiOne.transform.localScale;
								spriteAA.MakePixelPerfect();
								
								
								
								// The overlay is added hidden; the orientation passed decides
								// which overlay sprite and nudge DrawMjGai uses for this tile.
								if (fromWhere == Orientation.Left) {
									DrawMjGai(Orientation.Left, pengpaiOne);
								} else {
									DrawMjGai(Orientation.Against, pengpaiOne);
								}
								// Each of the three tiles is recorded with the same mjPai, keeping
								// both lists index-aligned for CoverMjPai.
								selfPengList.Add(pengpaiOne);
								selfPengMjPaiList.Add(mjPai);
								
								if (fromWhere == Orientation.Left) {
									x += pengOffset + pengWidth / 2 + pengHeight / 2 - interval;
									y += pengRaise; // raise the horizontal pai little bit
								}
								else {
									x += pengOffset + pengHeight - 0.50f; 
								}
								
								GameObject pengpaiTwo = new GameObject("pengPai");
								pengpaiTwo.transform.parent = handObj.transform;
								pengpaiTwo.transform.localScale = new Vector3(1,1,1);
								
								UISprite spriteTwo = NGUITools.AddSprite(pengpaiTwo, altlas, mjPai.getSpriteName());
								spriteTwo.transform.parent = pengpaiTwo.transform;
								spriteTwo.transform.localScale = pengpaiTwo.transform.localScale;
								spriteTwo.MakePixelPerfect();
								
								DrawMjGai(Orientation.Against, pengpaiTwo);
								// The overlay is a child of the tile, so placing the tile after
								// adding it moves both together.
								pengpaiTwo.transform.localPosition = new Vector3 (x, y, -4);
								
								selfPengList.Add(pengpaiTwo);
								selfPengMjPaiList.Add(mjPai);
								
								if (fromWhere == Orientation.Right) {
									x += pengOffset + pengWidth / 2 + pengHeight / 2 -4;
									y -= pengRaise; // raise the horizontal pai little bit
								}
								else {
									x += pengOffset + pengHeight - 0.50f; 
								}
								
								GameObject pengpaiThree = new GameObject("pengPai");
								pengpaiThree.transform.parent = handObj.transform;
								pengpaiThree.transform.localScale = new Vector3(1,1,1);
								
								UISprite spriteThree =null;
								if (fromWhere == Orientation.Right) {
									spriteThree = NGUITools.AddSprite(pengpaiThree, altlas, mjPai.getSpriteName()+ suffix_h);
								}else{
									spriteThree = NGUITools.AddSprite(pengpaiThree, altlas, mjPai.getSpriteName());
								}
								spriteThree.transform.parent = pengpaiThree.transform;
								spriteThree.transform.localScale = pengpaiThree.transform.localScale;         
								spriteThree.MakePixelPerfect();
								
								if (fromWhere == Orientation.Right) {
									DrawMjGai(Orientation.Right, pengpaiThree);
								} else {
									DrawMjGai(Orientation.Against, pengpaiThree);
								}
								
								pengpaiThree.transform.localPosition = new Vector3 (x, y, -4);
								selfPengList.Add(pengpaiThree);
								selfPengMjPaiList.Add(mjPai);
								
								if (fromWhere == Orientation.Right) {
									y += pengRaise;
									x += interval + pengWidth / 2;
								}else{
									x += interval + pengHeight / 2; 
								}
								
								break;
				            }
				            case PengGangType.mingGang:
				            case PengGangType.anGang:
				            case PengGangType.buGang:{
								
								// A gang draws four tiles: one, two and four step 23.5 along the
								// row, and tile three sits on top of tile two, lifted by offset
								// times 1, 2 or 3 for anGang, mingGang and buGang, at z -5 with
								// depth + 1. anGang shows gang_back on tiles one, two and four and
								// the face on top; buGang shows faces below and gang_back on top;
								// mingGang shows the face on all four. None of them get an overlay
								// or enter selfPengList.
								float offset = 3;
								
								// The 4 lift for anGang is undone at the end of this case, so
								// later sets return to the shared baseline.
								if (pengType == PengGangType.anGang) { //moving up for little
									y += 4;
								}
								
								// Same 16 gap as a peng not from Left. Traced for a first mingGang
								// at x = 0: tiles at 0 and 23.5, the top tile at (23.5, y + 6),
								// the fourth at 47, and x ends at 60.
								if (i > 0) {
									x+= pengHeight/ 2 + 4;
								}
								
								GameObject gangpaiOne = new GameObject("gangPai");
								gangpaiOne.transform.parent = handObj.transform;
								gangpaiOne.transform.localScale = new Vector3(1,1,1);
								
								gangpaiOne.transform.localPosition = new Vector3 (x, y, -4);
								UISprite gangOneSprite = null;
								if (pengType == PengGangType.mingGang || pengType == PengGangType.buGang) {
									gangOneSprite = NGUITools.AddSprite(gangpaiOne, altlas, mjPai.getSpriteName());
								}else if(pengType == PengGangType.anGang){
									gangOneSprite = NGUITools.AddSprite(gangpaiOne, altlas, "gang_back");
								}
								gangOneSprite.transform.parent = gangpaiOne.transform;
								gangOneSprite.transform.localScale = gangpaiOne.transform.localScale;
								gangOneSprite.MakePixelPerfect();
								
								x+= pengHeight -0.5f; 
								
								GameObject gangpaiTwo = new GameObject("gangPai");
								gangpaiTwo.transform.parent = handObj.transform;
								gangpaiTwo.transform.localScale = new Vector3(1,1,1);
								
								gangpaiTwo.transform.localPosition = new Vector3 (x, y, -4);
								UISprite gangTwoSprite = null;
								if (pengType == PengGangType.mingGang || pengType == PengGangType.buGang) {
									gangTwoSprite = NGUITools.AddSprite(gangpaiTwo, altlas, mjPai.getSpriteName());
								}else if(pengType == PengGangType.anGang){
									gangTwoSprite = NGUITools.AddSprite(gangpaiTwo, altlas, "gang_back");
								}
								gangTwoSprite.transform.parent = gangpaiTwo.transform;
								gangTwoSprite.transform.localScale = gangpaiTwo.transform.localScale;
								gangTwoSprite.MakePixelPerfect();
								
								GameObject gangpaiThree = new GameObject("gangPai");
								gangpaiThree.transform.parent = handObj.transform;
								gangpaiThree.transform.localScale = new Vector3(1,1,1);
								
								if (pengType == PengGangType.anGang) {
									gangpaiThree.transform.localPosition = new Vector3 (x, y + offset, -5);
								}else if(pengType == PengGangType.mingGang) {
									gangpaiThree.transform.localPosition = new Vector3 (x, y + offset * 2, -5);
								}else{
									gangpaiThree.transform.localPosition = new Vector3 (x, y + offset * 3, -5);
								}
								
								
								UISprite gangThreeSprite = null;
								if (pengType == PengGangType.mingGang || pengType == PengGangType.anGang) {
									gangThreeSprite = NGUITools.AddSprite(gangpaiThree, altlas, mjPai.getSpriteName());
								}else if(pengType == PengGangType.buGang){
									gangThreeSprite = NGUITools.AddSprite(gangpaiThree, altlas, "gang_back");
								}
								gangThreeSprite.transform.parent = gangpaiThree.transform;
								gangThreeSprite.transform.localScale = gangpaiThree.transform.localScale;
								gangThreeSprite.MakePixelPerfect();
								gangThreeSprite.depth += 1;
								
								x+= pengHeight -0.5f; 
								GameObject gangpaiSi = new GameObject("gangPai");
								gangpaiSi.transform.parent = handObj.transform;
								gangpaiSi.transform.localScale = new Vector3(1,1,1);
								
								UISprite gangSiSprite = null;
								if (pengType == PengGangType.mingGang || pengType == PengGangType.buGang) {
									gangSiSprite = NGUITools.AddSprite(gangpaiSi, altlas, mjPai.getSpriteName());
								}else if(pengType == PengGangType.anGang){
									gangSiSprite = NGUITools.AddSprite(gangpaiSi, altlas, "gang_back");
								}
								gangSiSprite.transform.parent = gangpaiSi.transform;
								gangSiSprite.transform.localScale = gangpaiSi.transform.localScale;         
								gangSiSprite.MakePixelPerfect();
								gangpaiSi.transform.localPosition = new Vector3 (x, y, -4);
								
								x+= interval + pengHeight / 2;
								
								if (pengType == PengGangType.anGang) { //moving down
									y -= 4;
								}
								
								break;
				            }
				        }
				}
				// Restores the baseline lowered by 12 at the start, so hand tiles sit at y = 0
				// while the claimed sets sit 12 lower.
				y += 12;
			}
			
			// Destroys last draw's hand objects, drawn tile included since it was stored in the
			// same list, before the new ones are added.
			ClearShouzhongGameObjList();
			
			// pengGangWidth stays 0, so it adds nothing to the per-tile step below.
			float pengGangWidth = 0;	
			float mjPaiWidth = 49; // width of major mj pai (not peng/ming gang)
			
			float mjPaiInterval = 5; // the distance between peng/gang pai and pai in hand
			
			// Hand tile centers, traced with no claimed sets: tile 0 moves x by +5, -3 and +25.5
			// to 27.5, then x steps +24.5 to 52; each later tile moves -3 and +25.5, so centers
			// are 47 apart at 27.5, 74.5, 121.5 and so on. After 13 tiles x is 616.
			for (int i = 0; i < mjPaiList.Count; i++) {
				MaJiangPai mjShou = mjPaiList[i];
				if (i == 0) x += mjPaiInterval; // starting from peng/ming gang pai
				x -= 3; // offset the pai line
				
				// The prefab is loaded and instantiated once per tile; it must have children named
				// MJ and Bg, both looked up below.
				GameObject obj = Resources.Load("Prefabs/Pai") as GameObject;
				GameObject paiObj = GameObject.Instantiate(obj) as GameObject;
				paiObj.name = "shouzhongPai";
				paiObj.transform.parent = handObj.transform;
				paiObj.transform.localScale = obj.transform.localScale;
				
				// the right position of the first one
				x+= mjPaiWidth / 2 + 1;
				// z drops by 0.01 per tile, from -6 for the first to -6.12 for the thirteenth.
				paiObj.transform.localPosition = new Vector3 (x, y, -6 - i * 0.01f); // window depth - depth of each one
				
				UISprite sprite = paiObj.transform.Find("MJ").gameObject.GetComponent<UISprite>();
				UISprite bg = paiObj.transform.Find("Bg").gameObject.GetComponent<UISprite>();
				
				// The Bg child is shown on every hand tile while HuUtil.hasHu is set and hidden
				// otherwise; showUnselectedMj later drives the same child per tile.
				if(HuUtil.hasHu){
					bg.gameObject.SetActive(true);
				}else{
					bg.gameObject.SetActive(false);
				}
				
				sprite.spriteName = mjShou.getSpriteName();
				
				x += pengGangWidth + mjPaiWidth / 2;
				Shouzhong_gameObj_List.Add(paiObj);
			}
			
			// update hand cards position
			float offsetX = (x + mjPaiWidth/2) / 2;
			// offsetX is half the laid-out span: with 13 tiles and no sets, (616 + 24.5) / 2 =
			// 320.25, so the panel moves that far left and the row is centered on its x. y is
			// replaced rather than offset: the value from getPosInHand is dropped for minus 0.45
			// of GameUtil.getYOffset plus 21.
			handObj.transform.localPosition = new Vector3 (handObj.transform.localPosition.x - offsetX , - GameUtil.getYOffset(handObj) * 0.45f + 21, handObj.transform.localPosition.z);
			Obj_hand_self = handObj;
			
			// The drawn tile is placed after recentering, 4 beyond the last hand tile, so it sits
			// outside the centered span; with 13 tiles and no sets it lands at 616 + 4 + 24.5 =
			// 644.5. Its Bg is always hidden, regardless of HuUtil.hasHu.
			if (mjMopai != null) {
				x += 4 + mjPaiWidth / 2;
				
				GameObject obj = Resources.Load("Prefabs/Pai") as GameObject;
				moPai_obj_self = GameObject.Instantiate(obj) as GameObject;
				moPai_obj_self.name = "moPai";
				moPai_obj_self.transform.parent = handObj.transform;
				moPai_obj_self.transform.localScale = obj.transform.localScale;
				
				moPai_obj_self.transform.localPosition = new Vector3 (x, y, -6); 
				
				UISprite sprite = moPai_obj_self.transform.Find("MJ").gameObject.GetComponent<UISprite>();
				UISprite bg = moPai_obj_self.transform.Find("Bg").gameObject.GetComponent<UISprite>();
				// hide the background of mj pai
				bg.gameObject.SetActive(false);
				
				sprite.spriteName = mjMopai.getSpriteName();
				
				x += pengGangWidth + mjPaiWidth/2;
				
				// Added after the hand tiles, so it is the last entry of Shouzhong_gameObj_List.
				Shouzhong_gameObj_List.Add(moPai_obj_self);
			}
		else{
				// With no drawn tile the old one is taken out of the list and destroyed;
				// List.Remove simply returns false when it is not there.
				Shouzhong_gameObj_List.Remove(moPai_obj_self);	
				GameObject.Destroy(moPai_obj_self);
		}
		}
		
		/// <summary>
		/// Draws the self_ dachu_ pai.
		/// </summary>
		/// <param name="deskObj">Desk object.</param>
		/// <param name="majiangDachu">Majiang dachu.</param>
		public void DrawSelf_DaChu(GameObject deskObj, MajiangDaChu majiangDachu){
			// Discards go onto the desk panel in 34-wide sprites overlapping by 4, so centers are
			// 30 apart: 17, 47, up to 377 for index 12 on the first row at y = -45; from index 13
			// a second row starts 52 higher, again at x = 17.
			deskObj.name = "self_dachu_pai";
			GameObject.Destroy(Obj_desk_self);
			
			// Self and against discards use the DeskShuMJ atlas; the side seats use penggangMJ
			// sprites with a suffix.
			UIAtlas altlas =  Resources.Load("Atlases/DeskShuMJ Atlas/DeskShuMJ Atlas" , typeof(UIAtlas)) as UIAtlas;
			
			float x = 0;
			float y = - 45; // x is from left to right, y is from down to up
			
			float mjPaiWidth = 34; //width of small mj pai (the one in desk)
			float mjPaiHeight = 52; // height of small mj pai
			
			float interval = 4; //distance between mj pai
			float horizontalMaxWidth = 0; // the pai cover one line, if exceed, starting another line.
			
			
			selfDachuList.Clear();
			selfDachuMjPaiList.Clear();
			
			List<MaJiangPai> majiangPaiList = majiangDachu.MjList;
			for(int i = 0; i < majiangPaiList.Count; i++)
			{
				if (i == 0){
					x += mjPaiWidth / 2; // starting point, 
				}
				
				if (i == perLineCount) {
					horizontalMaxWidth = Mathf.Abs(x + mjPaiWidth/2);
					y += mjPaiHeight;
					x = mjPaiWidth / 2;
				}
				
				MaJiangPai pai = majiangPaiList[i];
				// One MaJiangPai and, further down, one GameObject are added per tile, in the same
				// order.
				selfDachuMjPaiList.Add(pai);
				
				GameObject obj = new GameObject("dachuPai");
				obj.transform.parent = deskObj.transform;
				obj.transform.localScale = new Vector3(1,1,1);
				
				obj.transform.localPosition = new Vector3 (x, y, -1);
				
				UISprite sprite = NGUITools.AddSprite(obj, altlas , pai.getSpriteName());
									
				// Only the last discard, and only when isShowGuangQuan is set, gets its own
				// UIPanel and is moved to z -2 instead of -1.
				if (i == majiangPaiList.Count - 1 && majiangDachu.isShowGuangQuan) {
					
					obj.AddComponent<UIPanel>();
					obj.transform.localPosition = new Vector3 (x, y, -2);
					sprite.transform.parent = obj.transform;
					sprite.transform.localScale = obj.transform.localScale;
				} else {
					
					
					sprite.transform.parent = obj.transform;
					sprite.transform.localScale = obj.transform.localScale;
				}
				
				sprite.MakePixelPerfect();
				
				// Overlay for an upright desk tile: mj_gai_s_big, nudged -2 then +4 in x and -4 in
				// y, so +2, -4 overall, and 4 toward the camera in total.
				DrawMjGai(Orientation.Against, true, obj, false, true);
				// x is not advanced after the last tile; it is overwritten right after the loop
				// anyway.
				if (i < majiangPaiList.Count - 1) x += -interval + mjPaiWidth;
				//adding the gameObj to list to cover it later
				selfDachuList.Add(obj);
			}
			
			// adjust the position of the mj pai rows, making it nearby "center" of desk [ so that the icon looks good]
			
			// x is half of the width of the mj cards
			x = (mjPaiWidth * perLineCount - interval * (perLineCount - 1)) / 2;
			
			// x is now (34 * 13 - 4 * 12) / 2 = 197, the midpoint of a full first row (17 to 377),
			// so the panel moves left by 197 whatever the discard count. y is replaced by the self
			// hand formula evaluated on this panel plus 2 * 52 + 20 = 124.
			deskObj.transform.localPosition = new Vector3(deskObj.transform.localPosition.x - x, - GameUtil.getYOffset(deskObj) * 0.45f + 21 + mjPaiHeight * 2 + 20, deskObj.transform.localPosition.z);
			Obj_desk_self = deskObj;
			
		}
		
		
		/// <summary>
		/// Draws the against pai.
		/// </summary>
		private void DrawAgainstPai(GameObject handObj, MajiangFu majiangFu){
	
			// Mirror of DrawSelfPai for the seat across: the cursor runs toward negative x,
			// concealed and drawn tiles are face-down backs, and only the peng tiles are recorded
			// for highlighting.
			handObj.name = "against_Paiqiang";
			GameObject.Destroy(Obj_hand_against);
			
			List<MajiangPengGang> pengGangList = majiangFu.pengGangList;
			int pengGangCount = pengGangList.Count;
			List<MaJiangPai> mjPaiList = majiangFu.shouzhong.MjList;
			MaJiangPai mjMopai = majiangFu.mopai;
			
			UIAtlas altlas =  Resources.Load("Atlases/penggangMJ/penggangMJ" , typeof(UIAtlas)) as UIAtlas;
			// The mj_back sprites for the concealed hand and drawn tile come from the MJ atlas.
			UIAtlas backAltlas =  Resources.Load("Atlases/MJ/MJ" , typeof(UIAtlas)) as UIAtlas;
			
			
			float x = 0, y = 0;
			if(pengGangList!=null && pengGangCount > 0)
			{
				float pengHeight = 24; // height of peng/ming gang pai
				float pengWidth = 42; // width of peng/ming gang pai
				
				// As for the self seat, these lists are cleared only when the player has at least
				// one claimed set.
				againstPengList.Clear();
				againstPengMjPaiList.Clear();
				
				// distance between each pai
				float interval = 1;
				
				for(int i = 0; i < pengGangCount; i++)
				{
					
					MajiangPengGang peng = pengGangList[i];
					PengGangType pengType = peng.Type;
					MaJiangPai mjPai = peng.Pai;
					Orientation fromWhere = peng.PaiFromWhere;
					switch(pengType) 
				        {
				            case PengGangType.peng:{ // 碰  just draw left/ start from left || right/ start from right
								
								float pengOffset = 0;
								float pengRaise = 4;
								// The else branch also runs for i = 0, so every first peng starts
								// at x = -16; later pengs step 23 more when from Left, otherwise
								// 16.
								if (i > 0 && fromWhere == Orientation.Left) {
									x -= pengWidth / 2 + 2;
								}else{
									x -= pengHeight/ 2 + 4;
								}
								GameObject pengpaiOne = new GameObject("pengPai");
								pengpaiOne.transform.parent = handObj.transform;
								pengpaiOne.transform.localScale = new Vector3(1,1,1);
								if (fromWhere == Orientation.Left) { // raise the horizontal pai little bit
									y -= pengRaise;
								}
								// Sets for this seat sit at z -1 with the tile panel, unlike the
								// self seat's -4.
								pengpaiOne.transform.localPosition = new Vector3 (x, y, -1);
								UISprite spriteAA = null;
								if (fromWhere == Orientation.Left) {
									spriteAA = NGUITools.AddSprite(pengpaiOne, altlas , mjPai.getSpriteName() + suffix_h);
								}else{
									spriteAA = NGUITools.AddSprite(pengpaiOne, altlas, mjPai.getSpriteName());
								}
								spriteAA.transform.parent = pengpaiOne.transform;
								spriteAA.transform.localScale = pengpaiOne.transform.localScale;
								spriteAA.depth = spriteAA.depth;
								spriteAA.MakePixelPerfect();
								
								if (fromWhere == Orientation.Left) {
									DrawMjGai(Orientation.Left, true, pengpaiOne, false);
								} else {
									DrawMjGai(Orientation.Against, true, pengpaiOne, false);
								}
								if (fromWhere == Orientation.Left) {
									// After tile one, a Left peng steps 21 + 12 - 5 = 28 and
									// undoes its y drop; otherwise the step is 23.5. Traced for a
									// first peng from Against: tiles at -16, -39.5 and -63, and x
									// ends at -76.
									x -= pengOffset + pengWidth / 2 + pengHeight / 2 - 5;
									y += pengRaise; // raise the horizontal pai little bit
								}
								else {
									x -= pengOffset + pengHeight - 0.50f; 
								}
								
								againstPengList.Add(pengpaiOne);
								againstPengMjPaiList.Add(mjPai);
								
								GameObject pengpaiTwo = new GameObject("pengPai");
								pengpaiTwo.transform.parent = handObj.transform;
								pengpaiTwo.transform.localScale = new Vector3(1,1,1);
								UISprite spriteTwo = NGUITools.AddSprite(pengpaiTwo, altlas, mjPai.getSpriteName());
								spriteTwo.transform.parent = pengpaiTwo.transform;
								spriteTwo.transform.localScale = pengpaiTwo.transform.localScale;
								// Tile two's depth is lowered by 1 and tile three's by 2 from what
								// AddSprite assigned, so where the tiles overlap the earlier one
								// draws above.
								spriteTwo.depth -= 1;
								spriteTwo.MakePixelPerfect();
								DrawMjGai(Orientation.Against, true, pengpaiTwo, false);
								pengpaiTwo.transform.localPosition = new Vector3 (x, y, -1);
								if (fromWhere == Orientation.Right) {
									x -= pengOffset + pengWidth / 2 + pengHeight / 2 - 2;
									y -= pengRaise; // raise the horizontal pai little bit
								}else {
									x -= pengOffset + pengHeight - 0.50f; 
								}
								
								againstPengList.Add(pengpaiTwo);
								againstPengMjPaiList.Add(mjPai);
								
								GameObject pengpaiThree = new GameObject("pengPai");
								pengpaiThree.transform.parent = handObj.transform;
								pengpaiThree.transform.localScale = new Vector3(1,1,1);
								UISprite spriteThree = null;
								
								if (fromWhere == Orientation.Right) {
									spriteThree = NGUITools.AddSprite(pengpaiThree, altlas, mjPai.getSpriteName()+ suffix_h);
								}else {
									spriteThree = NGUITools.AddSprite(pengpaiThree, altlas, mjPai.getSpriteName());
								}
								spriteThree.transform.parent = pengpaiThree.transform;
								spriteThree.transform.localScale = pengpaiThree.transform.localScale;
								spriteThree.depth -= 2;
								spriteThree.MakePixelPerfect();
								if (fromWhere == Orientation.Right) {
									DrawMjGai(Orientation.Right, true, pengpaiThree, false);
								} else {
									DrawMjGai(Orientation.Against, true, pengpaiThree, false);
								}
								
								pengpaiThree.transform.localPosition = new Vector3 (x, y, -1);
								if (fromWhere == Orientation.Right) {
									x -= interval + pengWidth / 2 - 4;
									y += pengRaise;
								}else {
									x -= interval + pengHeight / 2; 
								}
								
								againstPengList.Add(pengpaiThree);
								againstPengMjPaiList.Add(mjPai);
								
								break;
				            }
				            case PengGangType.mingGang:
				            case PengGangType.anGang:
				            case PengGangType.buGang:{
								
								float offset = 3;
								
								// anGang is lifted 3 for the whole set and lowered 3 at the end of
								// this case.
								if (pengType == PengGangType.anGang) { //moving up for little
									y += 3;
								}
								
								if (i > 0) {
									x -= pengHeight / 2 + 4;
								}
								
								GameObject gangpaiOne = new GameObject("gangPai");
								gangpaiOne.transform.parent = handObj.transform;
								gangpaiOne.transform.localScale = new Vector3(1,1,1);
								
								gangpaiOne.transform.localPosition = new Vector3 (x, y, -1);
								UISprite gangOneSprite = null;
								if (pengType == PengGangType.mingGang || pengType == PengGangType.buGang) {
									gangOneSprite = NGUITools.AddSprite(gangpaiOne, altlas, mjPai.getSpriteName());
								}else if(pengType == PengGangType.anGang){
									gangOneSprite = NGUITools.AddSprite(gangpaiOne, altlas, "gang_back");
								}
								gangOneSprite.transform.parent = gangpaiOne.transform;
								gangOneSprite.transform.localScale = gangpaiOne.transform.localScale;
								gangOneSprite.MakePixelPerfect();
								
								x -= pengHeight - 0.50f; 
								
								GameObject gangpaiTwo = new GameObject("gangPai");
								gangpaiTwo.transform.parent = handObj.transform;
								gangpaiTwo.transform.localScale = new Vector3(1,1,1);
								UISprite gangTwoSprite = null;
								if (pengType == PengGangType.mingGang || pengType == PengGangType.buGang) {
									gangTwoSprite = NGUITools.AddSprite(gangpaiTwo, altlas, mjPai.getSpriteName());
								}else if(pengType == PengGangType.anGang){
									gangTwoSprite = NGUITools.AddSprite(gangpaiTwo, altlas, "gang_back");
								}
								gangTwoSprite.transform.parent = gangpaiTwo.transform;
								gangTwoSprite.transform.localScale = gangpaiTwo.transform.localScale;
								
								gangTwoSprite.MakePixelPerfect();
								gangpaiTwo.transform.localPosition = new Vector3 (x, y, -1);
								
								GameObject gangpaiThree = new GameObject("gangPai");
								gangpaiThree.transform.parent = handObj.transform;
								gangpaiThree.transform.localScale = new Vector3(1,1,1);
								
								if (pengType == PengGangType.anGang) {
									// For anGang the top tile is also shifted 2 in x; offset / 1
									// is just 3.
									gangpaiThree.transform.localPosition = new Vector3 (x + 2, y + offset/1, -2);
								}else if(pengType == PengGangType.mingGang) {
									gangpaiThree.transform.localPosition = new Vector3 (x, y + offset * 2 , -2);
								}else{
									gangpaiThree.transform.localPosition = new Vector3 (x, y + offset * 3, -2);
								}
								
								UISprite gangThreeSprite = null;
								if (pengType == PengGangType.mingGang || pengType == PengGangType.anGang) {
									gangThreeSprite = NGUITools.AddSprite(gangpaiThree, altlas, mjPai.getSpriteName());
								}else if(pengType == PengGangType.buGang){
									gangThreeSprite = NGUITools.AddSprite(gangpaiThree, altlas, "gang_back");
								}
								gangThreeSprite.transform.parent = gangpaiThree.transform;
								gangThreeSprite.transform.localScale = gangpaiThree.transform.localScale;         
								gangThreeSprite.MakePixelPerfect();
								gangThreeSprite.depth += 1;
								
								x -= pengHeight - 0.50f; 
								GameObject gangpaiSi = new GameObject("gangPai");
								gangpaiSi.transform.parent = handObj.transform;
								gangpaiSi.transform.localPosition = new Vector3 (x, y, -1);
								gangpaiSi.transform.localScale = new Vector3(1,1,1);
								
								
								UISprite gangSiSprite = null;
								if (pengType == PengGangType.mingGang || pengType == PengGangType.buGang) {
									gangSiSprite = NGUITools.AddSprite(gangpaiSi, altlas, mjPai.getSpriteName());
								}else if(pengType == PengGangType.anGang){
									gangSiSprite = NGUITools.AddSprite(gangpaiSi, altlas, "gang_back");
								}
								gangSiSprite.transform.parent = gangpaiSi.transform;
								gangSiSprite.transform.localScale = gangpaiSi.transform.localScale;
								gangSiSprite.MakePixelPerfect();
								
								// Leaves a gap of 13 after the set, matching the self layout but
								// toward negative x.
								x -= interval + pengHeight / 2;
								
								if (pengType == PengGangType.anGang) { //moving down
									y -= 3;
								}
								
								break;
				            }   
				        }
				}
			}
			
			
			// drawing shou pai, count: 13, 10, 7, 4, 1
			float mjPaiInterval = 4; // interval
			float mjPaiWidth = 34; // width of mj pai
			float mjPaiHeight = 8; // height of mj pai
			
			float additGangPengInterval = 5;
			// The row of backs sits 8 above the claimed sets' baseline.
			y += mjPaiHeight;
			// Centers of the backs, traced with no claimed sets: x starts at -5, the first center
			// is -22, and each later one is 30 further left (17 then 13); the last tile steps the
			// full 17, so with 13 tiles the last center is -382 and x ends at -399.
			for (int i = 0; i < mjPaiList.Count; i++) {
				if (i == 0){
					x -= additGangPengInterval; // starting from peng/ming gang pai
				}
				
				GameObject obj = new GameObject();
				obj.name = "aganist_shouzhongPai";
				obj.transform.parent = handObj.transform;
				obj.transform.localScale = new Vector3(1,1,1);
				
				x -= mjPaiWidth / 2;
				obj.transform.localPosition = new Vector3 (x, y, -1);
				
				UISprite objSprite = obj.AddComponent<UISprite>();
				
				objSprite.atlas = backAltlas;
				objSprite.spriteName = "mj_back";
				
				objSprite.transform.parent = obj.transform;
				objSprite.transform.localScale = obj.transform.localScale;
				objSprite.MakePixelPerfect();
				
				if (i == mjPaiList.Count - 1) {
					x -= mjPaiWidth / 2;
				} else {
					x -= mjPaiWidth / 2 - mjPaiInterval;
				}
				
			}
			
			
			// update hand cards position
			float offsetXHand = Mathf.Abs((x - mjPaiWidth / 2) /2);
			// offsetXHand = |(x - 17) / 2|, 208 in that 13-tile case, moves the panel right so the
			// row is centered. As for the self hand, y is replaced: 0.45 of getYOffset minus 41,
			// this time not negated.
			handObj.transform.localPosition = new Vector3 (handObj.transform.localPosition.x + offsetXHand, GameUtil.getYOffset(handObj) * 0.45f - 21 - 20, handObj.transform.localPosition.z);
			Obj_hand_against = handObj;
			// The drawn back is placed after recentering at x - 20, which is 37 left of the last
			// hand back in the 13-tile case, so it stands apart from the centered row.
			if (mjMopai != null) {
				x -= mjPaiWidth / 2 + 3;
				
				moPai_obj_against = new GameObject();
				moPai_obj_against.name = "against_moPai";
				moPai_obj_against.transform.parent = handObj.transform;
				moPai_obj_against.transform.localScale = new Vector3(1,1,1);
				
				moPai_obj_against.transform.localPosition = new Vector3 (x, y, -1);
				
				UISprite objSprite = moPai_obj_against.AddComponent<UISprite>();
				

				objSprite.atlas = backAltlas;
				objSprite.spriteName = "mj_back";
				objSprite.transform.parent = moPai_obj_against.transform;
				objSprite.transform.localScale = moPai_obj_against.transform.localScale;
				objSprite.MakePixelPerfect();
				
				x -= mjPaiInterval + mjPaiWidth/2;
				
			}
			else{
				// With no drawn tile the previous back is destroyed; the field keeps its reference
				// to the destroyed object.
				GameObject.Destroy(moPai_obj_against);
			}
			
		}
		
		/// <summary>
		/// Draws the against_ dachu_ pai.
		/// </summary>
		/// <param name="deskObj">Desk object.</param>
		/// <param name="majiangDachu">Majiang dachu.</param>
		public void DrawAgainst_DaChu(GameObject deskObj, MajiangDaChu majiangDachu){
			// Mirror of DrawSelf_DaChu: the first row runs toward negative x from -17 at y = 50,
			// and from index 13 a second row starts 52 lower, again at x = -17.
			deskObj.name = "against_dachuPai";
			GameObject.Destroy(Obj_desk_against);
			
			UIAtlas altlas =  Resources.Load("Atlases/DeskShuMJ Atlas/DeskShuMJ Atlas" , typeof(UIAtlas)) as UIAtlas;
			
			float x = 0;
			float y = 50; // x is from left to right, y is from down to up
			
			float mjPaiWidth = 34; //width of small mj pai (the one in desk)
			float mjPaiHeight = 52; // height of small mj pai
			
			float interval = 4; //distance between mj pai
			
			againstDachuList.Clear();
			againstDachuMjPaiList.Clear();
			
			List<MaJiangPai> majiangPaiList = majiangDachu.MjList;
			for(int i = 0; i < majiangPaiList.Count; i++)
			{
				if (i == 0) x -= mjPaiWidth / 2; // starting point, 
				
				if (i == perLineCount) {
					y -= mjPaiHeight;
					// Sets x to -17, the first row's starting point.
					x =- mjPaiWidth / 2;
				}
				
				MaJiangPai pai = majiangPaiList[i];
				againstDachuMjPaiList.Add(pai);
				
				
				GameObject obj = new GameObject("dangchuPai");
				obj.transform.parent = deskObj.transform;
				obj.transform.localScale = new Vector3(1,1,1);
				
				obj.transform.localPosition = new Vector3 (x, y, -1);
				
				if (i == majiangPaiList.Count -1 && majiangDachu.isShowGuangQuan) {
					obj.AddComponent<UIPanel>();
					obj.transform.localPosition = new Vector3 (x, y, -1);
					UISprite sprite = NGUITools.AddSprite(obj, altlas , pai.getSpriteName());
					sprite.transform.parent = obj.transform;
					sprite.transform.localScale = obj.transform.localScale;
					sprite.MakePixelPerfect();
					
				}else{
					
					UISprite sprite = NGUITools.AddSprite(obj, altlas, pai.getSpriteName());
					
					sprite.transform.parent = obj.transform;
					sprite.transform.localScale = obj.transform.localScale;
					sprite.MakePixelPerfect();
					
					// First-row sprites, other than a highlighted last tile, get depth + 1;
					// second-row sprites keep the depth AddSprite gave them.
					if (i < perLineCount) {
						sprite.depth += 1;
					}
				}
				
				DrawMjGai(Orientation.Against, true, obj, false, true);
				
				// Centers step 30 to the left, the same spacing as the self desk.
				if (i < majiangPaiList.Count - 1) x -= -interval + mjPaiWidth;
				
				againstDachuList.Add(obj);
			}
			
			// x is half of the width of the mj cards
			x = (mjPaiWidth * perLineCount - interval * (perLineCount - 1)) / 2;
			
			// Moves right by 197, the half-width of a full row, to center it; y is replaced by
			// 0.45 of getYOffset minus 21, minus 2 * 52, minus 20, that is minus 145 in all.
			deskObj.transform.localPosition = new Vector3(deskObj.transform.localPosition.x + x, GameUtil.getYOffset(deskObj) * 0.45f - 21 - mjPaiHeight * 2 - 20, deskObj.transform.localPosition.z);
			
			Obj_desk_against = deskObj;
			
		}
		
		/// <summary>
		/// Draws the left pai.
		/// </summary>
		private void DrawLeftPai(GameObject handObj, MajiangFu majiangFu){
			// Column version for the left seat: the cursor runs down (negative y), claimed sets
			// swap roles so the _h sprites are the normal tiles and the plain sprite marks the
			// claimed one, and concealed tiles are mj_left backs.
			handObj.name = "left_Paiqiang";
			GameObject.Destroy(Obj_hand_left);
			
			List<MajiangPengGang> pengGangList = majiangFu.pengGangList;
			int pengGangCount = pengGangList.Count;
			List<MaJiangPai> mjPaiList = majiangFu.shouzhong.MjList;
			MaJiangPai mjMopai = majiangFu.mopai;
			
			UIAtlas altlas =  Resources.Load("Atlases/penggangMJ/penggangMJ" , typeof(UIAtlas)) as UIAtlas;
			UIAtlas backAltlas =  Resources.Load("Atlases/MJ/MJ" , typeof(UIAtlas)) as UIAtlas;
			
			float x = 0, y =0;
			if(pengGangList!=null && pengGangCount > 0)
			{
				float pengHeight = 24; // height of peng/ming gang pai
				float pengWidth = 42; // width of peng/ming gang pai
				
				leftPengList.Clear();
				leftPengMjPaiList.Clear();
				float interval = 1;
				for(int i = 0; i < pengGangCount; i++)
				{
					
					MajiangPengGang peng = pengGangList[i];
					PengGangType pengType = peng.Type;
					MaJiangPai mjPai = peng.Pai;
					Orientation fromWhere = peng.PaiFromWhere;
					switch(pengType) 
				        {
				            case PengGangType.peng:{ // 碰  just draw left/ start from left || right/ start from right
								
								float pengOffset = 0;
								float pengRaise = 4;
								// As in the against layout, every first set takes the else branch
								// and starts at y = -16; later pengs step 23 when from Left,
								// otherwise 16.
								if (i > 0 && fromWhere == Orientation.Left) {
									y -= pengWidth / 2 + 2;
								}else{
								y -= pengHeight/ 2 + 4;
								}
								GameObject pengpaiOne = new GameObject("pengPai");
								pengpaiOne.transform.parent = handObj.transform;
								pengpaiOne.transform.localScale = new Vector3(1,1,1);
								// For this seat the claimed tile is shifted in x instead of y, and
								// the shift is undone after tile one.
								if (fromWhere == Orientation.Left) { // raise the horizontal pai little bit
									x -= pengRaise;
								}
								pengpaiOne.transform.localPosition = new Vector3 (x, y, -1);
								UISprite spriteAA = null;
								if (fromWhere == Orientation.Left) {
									spriteAA = NGUITools.AddSprite(pengpaiOne, altlas , mjPai.getSpriteName());
								}else{
									spriteAA = NGUITools.AddSprite(pengpaiOne, altlas, mjPai.getSpriteName() + suffix_h);
								}
								spriteAA.transform.parent = pengpaiOne.transform;
								spriteAA.transform.localScale = pengpaiOne.transform.localScale;
								spriteAA.MakePixelPerfect();
								
								if (fromWhere == Orientation.Left) {
									DrawMjGai(Orientation.Left, true, pengpaiOne , true);
								} else {
									DrawMjGai(Orientation.Against, true, pengpaiOne, true);
								}
								
								if (fromWhere == Orientation.Left) {
									// Traced for a first peng from Against: tiles at y = -16, -40
									// and -64, and y ends at -77; a first peng from Left steps 21
									// + 12 - 4 = 29 after tile one instead of 24.
									y -= pengOffset + pengWidth / 2 + pengHeight / 2 - 4;
									x += pengRaise; // raise the horizontal pai little bit
								}
								else {
									y -= pengOffset + pengHeight;
								}
								
								
								leftPengList.Add(pengpaiOne);
								leftPengMjPaiList.Add(mjPai);
								
								GameObject pengpaiTwo = new GameObject("pengPai");
								pengpaiTwo.transform.parent = handObj.transform;
								pengpaiTwo.transform.localScale = new Vector3(1,1,1);
								UISprite spriteTwo = NGUITools.AddSprite(pengpaiTwo, altlas, mjPai.getSpriteName() + suffix_h);
								spriteTwo.transform.parent = pengpaiTwo.transform;
								spriteTwo.transform.localScale = pengpaiTwo.transform.localScale;
								
								// Depth rises by one per tile here (two above one, three above
								// two), the reverse of the against and right seats.
								spriteTwo.depth = spriteAA.depth + 1;
								spriteTwo.MakePixelPerfect();
								
								DrawMjGai(Orientation.Against, true, pengpaiTwo, true);
								
								pengpaiTwo.transform.localPosition = new Vector3 (x, y, -1);
								if (fromWhere == Orientation.Right) {
									y -= pengOffset + pengWidth / 2 + pengHeight / 2 + 1;
									x -= pengRaise; // raise the horizontal pai little bit
								}else {
									y -= pengOffset + pengHeight;
								}
								
								leftPengList.Add(pengpaiTwo);
								leftPengMjPaiList.Add(mjPai);
								
								GameObject pengpaiThree = new GameObject("pengPai");
								pengpaiThree.transform.parent = handObj.transform;
								pengpaiThree.transform.localScale = new Vector3(1,1,1);
								UISprite spriteThree = null;
								if (fromWhere == Orientation.Right) {
									spriteThree = NGUITools.AddSprite(pengpaiThree, altlas, mjPai.getSpriteName());
								}else {
									spriteThree = NGUITools.AddSprite(pengpaiThree, altlas, mjPai.getSpriteName() + suffix_h);
								}
								spriteThree.transform.parent = pengpaiThree.transform;
								spriteThree.transform.localScale = pengpaiThree.transform.localScale;
								
								spriteThree.depth = spriteTwo.depth + 1;
								spriteThree.MakePixelPerfect();
								
								if (fromWhere == Orientation.Right) {
									DrawMjGai(Orientation.Right, true, pengpaiThree , true);
								} else {
									DrawMjGai(Orientation.Against, true, pengpaiThree, true);
								}
								
								pengpaiThree.transform.localPosition = new Vector3 (x, y, -1);
								if (fromWhere == Orientation.Right) {
									y -= interval + pengWidth / 2 - 5;
									x += pengRaise;
								}else {
									y -= interval + pengHeight / 2;
								}
								
								leftPengList.Add(pengpaiThree);
								leftPengMjPaiList.Add(mjPai);
								
								break;
				            }
				            case PengGangType.mingGang:
				            case PengGangType.anGang:
				            case PengGangType.buGang:{
								
								// The top tile sits 2 above tile two and is shifted right by 0, 3
								// or 9 for anGang, mingGang and buGang; the other tiles step 24
								// down the column. Backs use gang_back_h, matching this seat's
								// sprite orientation.
								float offsetX = 3;
								
								float offsetY = 2;
								
								// anGang shifts the whole set 5 to the right and back again at the
								// end of this case.
								if (pengType == PengGangType.anGang) { //moving up for little
									x += 5;
								}
								
								if (i > 0) {
									y -= pengHeight / 2 + 4;
								}
								
								GameObject gangpaiOne = new GameObject("gangPai");
								gangpaiOne.transform.parent = handObj.transform;
								gangpaiOne.transform.localScale = new Vector3(1,1,1);
								
								gangpaiOne.transform.localPosition = new Vector3 (x, y, -1);
								UISprite gangOneSprite = null;
								if (pengType == PengGangType.mingGang || pengType == PengGangType.buGang) {
									gangOneSprite = NGUITools.AddSprite(gangpaiOne, altlas, mjPai.getSpriteName() + suffix_h);
								}else if(pengType == PengGangType.anGang){
									gangOneSprite = NGUITools.AddSprite(gangpaiOne, altlas, "gang_back_h");
								}
								gangOneSprite.transform.parent = gangpaiOne.transform;
								gangOneSprite.transform.localScale = gangpaiOne.transform.localScale;
								gangOneSprite.MakePixelPerfect();
								
								
								y -= pengHeight; 
								
								GameObject gangpaiTwo = new GameObject("gangPai");
								gangpaiTwo.transform.parent = handObj.transform;
								gangpaiTwo.transform.localScale = new Vector3(1,1,1);
								
								gangpaiTwo.transform.localPosition = new Vector3 (x, y, -1);
								UISprite gangTwoSprite = null;
								if (pengType == PengGangType.mingGang || pengType == PengGangType.buGang) {
									gangTwoSprite = NGUITools.AddSprite(gangpaiTwo, altlas, mjPai.getSpriteName() + suffix_h);
								}else if(pengType == PengGangType.anGang){
									gangTwoSprite = NGUITools.AddSprite(gangpaiTwo, altlas, "gang_back_h");
								}
								gangTwoSprite.transform.parent = gangpaiTwo.transform;
								gangTwoSprite.transform.localScale = gangpaiTwo.transform.localScale;
								
								// Tile two is drawn one depth above tile one, and tile four one
								// above tile two.
								gangTwoSprite.depth = gangOneSprite.depth + 1;
								gangTwoSprite.MakePixelPerfect();
							
								GameObject gangpaiThree = new GameObject("gangPai");
								gangpaiThree.transform.parent = handObj.transform;
								gangpaiThree.transform.localScale = new Vector3(1,1,1);
								
								
								if (pengType == PengGangType.anGang) {
									gangpaiThree.transform.localPosition = new Vector3 (x, y + offsetY, -2);
								}else if(pengType == PengGangType.mingGang) {
									gangpaiThree.transform.localPosition = new Vector3 (x + offsetX * 1, y + offsetY, -2);
								}else{
									gangpaiThree.transform.localPosition = new Vector3 (x + offsetX * 3, y + offsetY, -2);
								}
								
								UISprite gangThreeSprite = null;
								if (pengType == PengGangType.mingGang || pengType == PengGangType.anGang) {
									gangThreeSprite = NGUITools.AddSprite(gangpaiThree, altlas, mjPai.getSpriteName() + suffix_h);
								}else if(pengType == PengGangType.buGang){
									gangThreeSprite = NGUITools.AddSprite(gangpaiThree, altlas, "gang_back_h");
								}
								gangThreeSprite.transform.parent = gangpaiThree.transform;
								gangThreeSprite.transform.localScale = gangpaiThree.transform.localScale;
								
								gangThreeSprite.MakePixelPerfect();
								gangThreeSprite.depth += 1;
							
								y -= pengHeight;
								
								GameObject gangpaiFour = new GameObject("gangPai");
								gangpaiFour.transform.parent = handObj.transform;
								gangpaiFour.transform.localPosition = new Vector3 (x, y, -1);
								gangpaiFour.transform.localScale = new Vector3(1,1,1);
								
								UISprite gangFourSprite = null;
								if (pengType == PengGangType.mingGang || pengType == PengGangType.buGang) {
									gangFourSprite = NGUITools.AddSprite(gangpaiFour, altlas, mjPai.getSpriteName() + suffix_h);
								}else if(pengType == PengGangType.anGang){
									gangFourSprite = NGUITools.AddSprite(gangpaiFour, altlas, "gang_back_h");
								}
								gangFourSprite.transform.parent = gangpaiFour.transform;
								gangFourSprite.transform.localScale = gangpaiFour.transform.localScale;
								
								gangFourSprite.depth = gangTwoSprite.depth + 1;
								gangFourSprite.MakePixelPerfect();
								
								y -= interval + pengHeight / 2;
								
								if (pengType == PengGangType.anGang) { //moving down
									x -= 5;
								}
								
								break;
				            }
				        }
				}
			}
			
			// drawing shou pai, count: 13, 10, 7, 4, 1
			
			float mjPaiInterval = 5;
			float mjPaiWidth = 28;
			float offsetYInit = 0;
			
			// Hand backs step 14+9 = 23 each down the column. The last one steps the full 14, so y
			// ends at its lower edge. offsetYInit is 0, so there is no extra gap after the claimed
			// sets.
			for (int i = 0; i < mjPaiList.Count; i++) {
				if (i == 0) y -= offsetYInit; // starting from peng/ming gang pai
				
				GameObject obj = new GameObject();
				obj.name = "left_shouzhongPai";
				obj.transform.parent = handObj.transform;
				obj.transform.localScale = new Vector3(1,1,1);
				
				y -= mjPaiWidth / 2;
				obj.transform.localPosition = new Vector3 (x, y, -1); // window depth - depth of each one
				
				UISprite objSprite = obj.AddComponent<UISprite>();
				
				objSprite.atlas = backAltlas;
				// Only the side-view back is shown; no face sprite is used for this seat's
				// concealed tiles.
				objSprite.spriteName = "mj_left";
				
				
			
				objSprite.transform.parent = obj.transform;
				objSprite.transform.localScale = obj.transform.localScale;
				
				objSprite.MakePixelPerfect();
				
				
				if (i == mjPaiList.Count - 1) {
					y -= mjPaiWidth / 2;
				} else {
					y -= mjPaiWidth / 2 - mjPaiInterval;
				}
			}
			
			
			// update hand cards position
			float offsetYHand = Mathf.Abs(y / 2);
			// With no sets and 13 tiles the last center is -290 and y ends at -304, so offsetYHand
			// is 152 and the panel rises 152 + 5, centering the column on the seat position.
			handObj.transform.localPosition = new Vector3 (handObj.transform.localPosition.x, handObj.transform.localPosition.y + offsetYHand + 5, handObj.transform.localPosition.z);
			Obj_hand_left = handObj;
			// The drawn back is added after recentering, one half-width below the column end; with
			// 13 tiles its center is -318, a full 28 below the last back, so unlike the hand tiles
			// it does not overlap.
			if (mjMopai != null) {
				
				y -= mjPaiWidth / 2; // 由于shouzhong.Count为0时，没有这个值，字摇牌能够自动刷新
				
				moPai_obj_left = new GameObject();
				moPai_obj_left.name = "moPai";
				moPai_obj_left.transform.parent = handObj.transform;
				moPai_obj_left.transform.localScale = new Vector3(1,1,1);
				
				moPai_obj_left.transform.localPosition = new Vector3 (x, y, -1);
				
				UISprite objSprite = moPai_obj_left.AddComponent<UISprite>();
				
				objSprite.atlas = backAltlas;
				objSprite.spriteName = "mj_left";
				objSprite.transform.parent = moPai_obj_left.transform;
				objSprite.transform.localScale = moPai_obj_left.transform.localScale;
				
				objSprite.MakePixelPerfect();
				
				y -= mjPaiWidth / 2;
			}
			else{
				// With no drawn tile the previous back is destroyed; the field keeps pointing at
				// the destroyed object.
				GameObject.Destroy(moPai_obj_left);
			}
			
			
		}
		
		
		/// <summary>
		/// Used by the against, left and right peng sets and the left and right desks;
		/// isVerticalUserDachu is false.
		/// </summary>
		private static void DrawMjGai (Orientation fromWhere, bool needGai , GameObject obj, bool isHorizontalUser) {
			DrawMjGai (fromWhere, needGai , obj, isHorizontalUser, false, true);
		}
		
		/// <summary>
		/// Used by the self and against desks, which pass isVerticalUserDachu = true.
		/// </summary>
		private static void DrawMjGai (Orientation fromWhere, bool needGai , GameObject obj, bool isHorizontalUser, bool isVerticalUserDachu) {
			DrawMjGai (fromWhere, needGai , obj, isHorizontalUser, isVerticalUserDachu, true);
		}
		
		/// <summary>
		/// Used by the self peng sets: overlay needed, isHorizontalUser false and no desk offset.
		/// </summary>
		private static void DrawMjGai (Orientation fromWhere, GameObject obj) {
			DrawMjGai(fromWhere, true, obj, false, false, true); 
		}
		/// <summary>
		/// Draws the mj gai.
		/// </summary>
		/// <param name="fromWhere">From where.</param>
		/// <param name="needGai">If set to <c>true</c> need gai.</param>
		/// <param name="obj">Object.</param>
		/// <param name="isHorizontalUser">If set to <c>true</c> is horizontal user.</param>
		private static void DrawMjGai (Orientation fromWhere, bool needGai, GameObject obj, bool isHorizontalUser, bool isVerticalUserDachu, bool isUserSelfPengPai) {
			
			// Adds the overlay sprite to obj from the MJ atlas. Tiles marked Left or Right get
			// mj_gai_s_small when isHorizontalUser is set, else mj_gai_h; other tiles get mj_gai_h
			// when isHorizontalUser is set, mj_gai_s_big for upright desks and mj_gai_s_small
			// otherwise.
			UIAtlas altlas =  Resources.Load("Atlases/MJ/MJ" , typeof(UIAtlas)) as UIAtlas;
			// Every call in this code passes true. Any object placed in a cover list needs this
			// overlay, since CoverMjPai and unCoverMjPai look it up by name.
			if (needGai) {
				UISprite gaiSprite = null;
				if (fromWhere == Orientation.Left || fromWhere == Orientation.Right) {
					if (isHorizontalUser) {
						gaiSprite = NGUITools.AddSprite(obj, altlas, "mj_gai_s_small");
					}else{
						gaiSprite = NGUITools.AddSprite(obj, altlas, "mj_gai_h");	
					}
					
				}else{
					if (isHorizontalUser) {
						gaiSprite = NGUITools.AddSprite(obj, altlas, "mj_gai_h");
					}else if(isVerticalUserDachu){ // other vertical mj users
						gaiSprite = NGUITools.AddSprite(obj, altlas, "mj_gai_s_big");
					}else{
						gaiSprite = NGUITools.AddSprite(obj, altlas, "mj_gai_s_small");
					}
				}
				
				gaiSprite.transform.parent = obj.transform;
				gaiSprite.transform.localScale = obj.transform.localScale;
				
				// Nudges that follow: -2 or +2 in x unless isHorizontalUser, then +4 x and -4 y
				// for upright desks, or -1 x and +2 y for Left/Right tiles, or +1 x and +2 y
				// otherwise; each nudge that runs also moves it 2 toward the camera.
				if (!isHorizontalUser) {
					if (fromWhere == Orientation.Left || fromWhere == Orientation.Right) {
						gaiSprite.transform.localPosition = new Vector3(gaiSprite.transform.localPosition.x + 2, gaiSprite.transform.localPosition.y, gaiSprite.transform.localPosition.z-2);
					} else {
						gaiSprite.transform.localPosition = new Vector3(gaiSprite.transform.localPosition.x - 2, gaiSprite.transform.localPosition.y, gaiSprite.transform.localPosition.z-2);
					}
				}
				// Worked cases: a self peng tile from Left moves +2 then -1 in x and +2 in y, with
				// z down 4; a left-desk tile (Against, isHorizontalUser) skips the first nudge and
				// moves +1 x, +2 y, z down 2.
				if (isVerticalUserDachu) {
					gaiSprite.transform.localPosition = new Vector3(gaiSprite.transform.localPosition.x + 4, gaiSprite.transform.localPosition.y - 4, gaiSprite.transform.localPosition.z-2);
				}else if (fromWhere == Orientation.Left || fromWhere == Orientation.Right) {
					gaiSprite.transform.localPosition = new Vector3(gaiSprite.transform.localPosition.x - 1, gaiSprite.transform.localPosition.y + 2, gaiSprite.transform.localPosition.z-2);
				}else{
					gaiSprite.transform.localPosition = new Vector3(gaiSprite.transform.localPosition.x+1, gaiSprite.transform.localPosition.y + 2, gaiSprite.transform.localPosition.z-2);
				}
				
				// CoverMjPai and unCoverMjPai find the overlay by this exact name, and it starts
				// hidden.
				gaiSprite.name = "mj_gai_sprite";
				gaiSprite.gameObject.SetActive(false);
				gaiSprite.MakePixelPerfect();
			}
		}
		
		
		/// <summary>
		/// Covers the mj pai.
		/// </summary>
		/// <param name="MjPaiList">Mj pai list.</param>
		/// <param name="GameObjList">Game object list.</param>
		public static void CoverMjPai(List<MaJiangPai> MjPaiList, List<GameObject> GameObjList)
		{
			// Walks both lists together; nothing happens unless their counts are equal, and
			// entries whose object is null or destroyed are skipped. A tile matches when both
			// MjType and MjValue equal those of UserClickedPai; a match shows its overlay and is
			// added to highlightList, and every other tile has its overlay hidden.
			for (int i = 0; i < MjPaiList.Count; i++) {
				
				if (GameObjList.Count == MjPaiList.Count && GameObjList[i]!=null) {
					
					if(UserClickedPai!=null && MjPaiList[i].MjType == UserClickedPai.MjType && MjPaiList[i].MjValue == UserClickedPai.MjValue){
						GameObjList[i].transform.Find("mj_gai_sprite").gameObject.SetActive(true);
						highlightList.Add(GameObjList[i]);
					}else{
						GameObjList[i].transform.Find("mj_gai_sprite").gameObject.SetActive(false);
					}
					
				}
			}
		}
		
		public static void unCoverMjPai() {
			// Nothing is highlighted, so there is nothing to hide.
			if(highlightList==null || highlightList.Count <= 0){
				return;
			}
			
			for(int i = 0; i < highlightList.Count; i++){
				// Unity's null comparison is also true for objects destroyed since they were
				// highlighted, for example by a redraw of their panel, so those are skipped.
				if(highlightList[i] != null){
					highlightList[i].transform.Find("mj_gai_sprite").gameObject.SetActive(false);
				}
			}
			// Emptied so the next CoverMjPai call starts a fresh set of highlights.
			highlightList.Clear();
		}
		
		/// <summary>
		/// Draws the desk with the left.
		/// </summary>
		public void DrawLeft_DaChu(GameObject deskObj, MajiangDaChu majiangDachu){
			
			// Discards for the left seat run down a column of penggangMJ _h sprites 30 long
			// overlapping by 7, so centers are 23 apart from y = -15; from index 13 a second
			// column starts 40 to the right, again at -15.
			deskObj.name = "left_dachu_pai";
			GameObject.Destroy(Obj_desk_left);
			
			UIAtlas altlas =  Resources.Load("Atlases/penggangMJ/penggangMJ"   , typeof(UIAtlas)) as UIAtlas;
			
			float x = 0;
			float y = 0; // x is from left to right, y is from down to up
			
			float mjPaiWidth = 30; //width of small mj pai (the one in desk)
			float mjPaiHeight = 40; // height of small mj pai
			
			float interval = 7; //distance between mj pai
			
			leftDachuList.Clear();
			leftDachuMjPaiList.Clear();

			List<MaJiangPai> majiangPaiList = majiangDachu.MjList;
			int MJc = 0;
			for(int i = 0; i < majiangPaiList.Count; i++)
			{
				
				if (i == 0) y -= mjPaiWidth / 2; // starting point, 
				
				MJc--;// with counter
				
				if (i == perLineCount) {
					x += mjPaiHeight;
					y = -mjPaiWidth / 2;
					MJc = 0;
				}
				
				MaJiangPai pai = majiangPaiList[i];
				leftDachuMjPaiList.Add(pai);
				
				GameObject obj = new GameObject("dachuPai");
				obj.transform.parent = deskObj.transform;
				obj.transform.localScale = new Vector3(1,1,1);
				
				obj.transform.localPosition = new Vector3 (x, y, -1);
				
				// The _h variant is used for every tile here; the desk for this seat has no second
				// orientation.
				UISprite sprite = NGUITools.AddSprite(obj, altlas , pai.getSpriteName() + suffix_h);
				
				
				// As on the self desk, only the last discard with isShowGuangQuan set gets its own
				// UIPanel and z -2.
				if (i == majiangPaiList.Count - 1 && majiangDachu.isShowGuangQuan) {
					
					obj.AddComponent<UIPanel>();
					obj.transform.localPosition = new Vector3 (x, y, -2);
					sprite.transform.parent = obj.transform;
					sprite.transform.localScale = obj.transform.localScale;
					// 最后一张亮
				} else {
					
					
					sprite.transform.parent = obj.transform;
					sprite.transform.localScale = obj.transform.localScale;
				}
				
				sprite.MakePixelPerfect();
				
				// Overlay for a side-seat desk tile: mj_gai_h, nudged +1 in x and +2 in y.
				DrawMjGai(Orientation.Against, true, obj, true);
				y -= -interval + mjPaiWidth;
				leftDachuList.Add(obj);
			}
			
			
			// y = (30 * 13 - 7 * 12) / 2 = 153, the distance to the middle of a full column whose
			// centers run from -15 to -291, so raising the panel by 153 (less 5) centers a full
			// column.
			y = (mjPaiWidth * perLineCount - interval * (perLineCount - 1)) / 2;					
			
			deskObj.transform.localPosition = new Vector3(deskObj.transform.localPosition.x, deskObj.transform.localPosition.y + y - 5, deskObj.transform.localPosition.z);
			Obj_desk_left = deskObj;
			
		}
		
		
		/// <summary>
		/// Draws the right pai.
		/// </summary>
		private void DrawRightPai(GameObject handObj, MajiangFu majiangFu){
			
			// Column version for the right seat, running upward (positive y): set tiles are 22
			// high, the _h_r sprites are the normal tiles and the plain sprite marks the claimed
			// one, and concealed tiles are mj_right backs from the MJ atlas.
			handObj.name = "right_Paiqiang";
			GameObject.Destroy(Obj_hand_right);
			
			List<MajiangPengGang> pengGangList = majiangFu.pengGangList;
			int pengGangCount = pengGangList.Count;
			List<MaJiangPai> mjPaiList = majiangFu.shouzhong.MjList;
			MaJiangPai mjMopai = majiangFu.mopai;
			
			UIAtlas altlas =  Resources.Load("Atlases/MJ/MJ" , typeof(UIAtlas)) as UIAtlas;
			UIAtlas penggangaltlas =  Resources.Load("Atlases/penggangMJ/penggangMJ" , typeof(UIAtlas)) as UIAtlas;
			
			float x = 0, y =0;
			if(pengGangList!=null && pengGangCount > 0)
			{
				float pengHeight = 22; // height of peng/ming gang pai
				float pengWidth = 42; // width of peng/ming gang pai
				
				rightPengList.Clear();
				rightPengMjPaiList.Clear();
				
				// peng pai interval
				float interval = 1;
				for(int i = 0; i < pengGangCount; i++)
				{
					
					MajiangPengGang peng = pengGangList[i];
					PengGangType pengType = peng.Type;
					MaJiangPai mjPai = peng.Pai;
					Orientation fromWhere = peng.PaiFromWhere;
					switch(pengType) 
				        {
				            case PengGangType.peng:{ // 碰  just draw left/ start from left || right/ start from right
							
								float pengOffset = 0;
								float pengRaise = 8;
								// As elsewhere, every first set takes the else branch and starts
								// at y = 15 (11 + 4); later pengs step 19 when from Left,
								// otherwise 15.
								if (i > 0 && fromWhere == Orientation.Left) {
									y += pengWidth /2 - 2;
								}
								else {
									y += pengHeight / 2 + 4;
								}
								
								GameObject pengpaiOne = new GameObject("pengPai");
								pengpaiOne.transform.parent = handObj.transform;
								pengpaiOne.transform.localScale = new Vector3(1,1,1);
								if (fromWhere == Orientation.Left) { // raise the horizontal pai little bit
									x += pengRaise;
								}
								// Both branches place tile one at x + 3, so the 8 shift in x is
								// the only difference for a Left peng.
								if (fromWhere == Orientation.Left) {
									pengpaiOne.transform.localPosition = new Vector3 (x  + 3, y, -1);
								}else{
									pengpaiOne.transform.localPosition = new Vector3 (x + 3, y, -1);
								}
								UISprite spriteAA = null;
								if (fromWhere == Orientation.Left) {
									spriteAA = NGUITools.AddSprite(pengpaiOne, penggangaltlas, mjPai.getSpriteName());
								}else {
									spriteAA = NGUITools.AddSprite(pengpaiOne, penggangaltlas, mjPai.getSpriteName() + suffix_h_r);
								}
								spriteAA.transform.parent = pengpaiOne.transform;
								spriteAA.transform.localScale = pengpaiOne.transform.localScale;
								
								spriteAA.depth = spriteAA.depth;
								
								if (fromWhere == Orientation.Left) {
									y += pengOffset + pengWidth /2 + pengHeight / 2 + 1; 
									x -= pengRaise; // raise the horizontal pai little bit
								}else {
									// Tiles step 23.5 along the column, 1.5 more than the 22 tile
									// height.
									y += pengOffset + pengHeight + 1.5f;
								}
								
								spriteAA.MakePixelPerfect();
								if (fromWhere == Orientation.Left) {
									DrawMjGai(Orientation.Left, true, pengpaiOne , true);
								} else {
									DrawMjGai(Orientation.Against, true, pengpaiOne, true);
								}
								
								
								rightPengList.Add(pengpaiOne);
								rightPengMjPaiList.Add(mjPai);
								
								GameObject pengpaiTwo = new GameObject("pengPai");
								pengpaiTwo.transform.parent = handObj.transform;
								pengpaiTwo.transform.localScale = new Vector3(1,1,1);
								UISprite spriteTwo = NGUITools.AddSprite(pengpaiTwo, penggangaltlas, mjPai.getSpriteName() + suffix_h_r);
								spriteTwo.transform.parent = pengpaiTwo.transform;
								spriteTwo.transform.localScale = pengpaiTwo.transform.localScale;
								
								// Tile two is lowered 1 in depth and tile three 2, as on the
								// against seat.
								spriteTwo.depth -= 1;
								spriteTwo.MakePixelPerfect();
								
								DrawMjGai(Orientation.Against, true, pengpaiTwo, true);
								
								pengpaiTwo.transform.localPosition = new Vector3 (x + 3, y, -1);
								if (fromWhere == Orientation.Right) {
									y += pengOffset + pengWidth /2 + pengHeight / 2 - 4;
									x += pengRaise;
								}else {
									y += pengOffset + pengHeight + 1.5f;
								}
								
								rightPengList.Add(pengpaiTwo);
								rightPengMjPaiList.Add(mjPai);
								
								GameObject pengpaiThree = new GameObject("pengPai");
								pengpaiThree.transform.parent = handObj.transform;
								pengpaiThree.transform.localScale = new Vector3(1,1,1);
								UISprite spriteThree = null;
								if (fromWhere == Orientation.Right) {
									spriteThree = NGUITools.AddSprite(pengpaiThree, penggangaltlas, mjPai.getSpriteName());
								}else {
									spriteThree = NGUITools.AddSprite(pengpaiThree, penggangaltlas, mjPai.getSpriteName() + suffix_h_r);
								}
								spriteThree.transform.parent = pengpaiThree.transform;
								spriteThree.transform.localScale = pengpaiThree.transform.localScale;
								
								spriteThree.depth -= 2;
								spriteThree.MakePixelPerfect();
							
								if (fromWhere == Orientation.Right) {
									// A claimed third tile from Right is also dropped 1 in y, and
									// the 8 x shift is undone after it.
									pengpaiThree.transform.localPosition = new Vector3 (x + 3, y - 1, -1);
									y += pengOffset + pengWidth / 2 + interval;
									x -= pengRaise;
								}else {
									pengpaiThree.transform.localPosition = new Vector3 (x + 3, y, -1);
									y += pengOffset + pengHeight / 2 + interval;
								}
								
								
								
								if (fromWhere == Orientation.Right) {
									DrawMjGai(Orientation.Right, true, pengpaiThree , true);
								} else {
									DrawMjGai(Orientation.Against, true, pengpaiThree, true);
								}
								
								
								rightPengList.Add(pengpaiThree);
								rightPengMjPaiList.Add(mjPai);
								
								break;
				            }
				            case PengGangType.mingGang:
				            case PengGangType.anGang:
				            case PengGangType.buGang:{
								
								// offsetX and offsetY only move the anGang top tile, 6 left and 2
								// up; the mingGang top tile sits exactly on tile two and the
								// buGang one 2 to the right. Face tiles of mingGang and buGang are
								// moved 3 right after creation, while anGang backs stay at x;
								// tiles step 23.5 up the column.
								float offsetX = 3;
								float offsetY = 2;
								
								// anGang shifts the whole set 3 to the right and back again at the
								// end of this case.
								if (pengType == PengGangType.anGang) { //moving up for little
									x += 3;
								}
								
								if (i > 0) {
									y += pengHeight / 2 + 4;
								}
								
								GameObject gang_pai = new GameObject("gang_pai");
								
								gang_pai.transform.parent = handObj.transform;
								gang_pai.transform.localScale = new Vector3(1,1,1);
								// Placed at x first and moved to x + 3 below when it shows a face.
								gang_pai.transform.localPosition = new Vector3 (x, y, -1);
								
								UISprite gangOneSprite = null;
								if (pengType == PengGangType.mingGang || pengType == PengGangType.buGang) {
									gangOneSprite = NGUITools.AddSprite(gang_pai, penggangaltlas, mjPai.getSpriteName() + suffix_h_r);
									gang_pai.transform.localPosition = new Vector3 (x + 3, y, -1);
								}else if(pengType == PengGangType.anGang){
									gangOneSprite = NGUITools.AddSprite(gang_pai, penggangaltlas, "gang_back_h");
								}
								gangOneSprite.transform.parent = gang_pai.transform;
								gangOneSprite.transform.localScale = gang_pai.transform.localScale;
								gangOneSprite.MakePixelPerfect();
								
								
								y += pengHeight +1.5f; 
								
								GameObject gang_pai_2 = new GameObject("gangPai");
								gang_pai_2.transform.parent = handObj.transform;
								gang_pai_2.transform.localScale = new Vector3(1,1,1);
								
								gang_pai_2.transform.localPosition = new Vector3 (x, y, -1);
								UISprite gangTwoSprite = null;
								if (pengType == PengGangType.mingGang || pengType == PengGangType.buGang) {
									gangTwoSprite = NGUITools.AddSprite(gang_pai_2, penggangaltlas, mjPai.getSpriteName() + suffix_h_r);
									gang_pai_2.transform.localPosition = new Vector3 (x + 3, y, -1);
								}else if(pengType == PengGangType.anGang){
									gangTwoSprite = NGUITools.AddSprite(gang_pai_2, penggangaltlas, "gang_back_h");
								}
								gangTwoSprite.transform.parent = gang_pai_2.transform;
								gangTwoSprite.transform.localScale = gang_pai_2.transform.localScale;
								
								gangTwoSprite.MakePixelPerfect();
								
								GameObject gang_pai_3 = new GameObject("gangPai");
								gang_pai_3.transform.parent = handObj.transform;
								gang_pai_3.transform.localScale = new Vector3(1,1,1);
								
								if (pengType == PengGangType.anGang) {
									gang_pai_3.transform.localPosition = new Vector3 (x - offsetX * 2, y + offsetY, -2);
								}else if(pengType == PengGangType.mingGang) {
									gang_pai_3.transform.localPosition = new Vector3 (x, y, -2);
								}else{
									gang_pai_3.transform.localPosition = new Vector3 (x + 2, y, -2);
								}
								
								UISprite gangThreeSprite = null;
								if (pengType == PengGangType.mingGang || pengType == PengGangType.anGang) {
									gangThreeSprite = NGUITools.AddSprite(gang_pai_3, penggangaltlas, mjPai.getSpriteName() + suffix_h_r);
								}else if(pengType == PengGangType.buGang){
									gangThreeSprite = NGUITools.AddSprite(gang_pai_3, penggangaltlas, "gang_back_h");
								}
								gangThreeSprite.transform.parent = gang_pai_3.transform;
								gangThreeSprite.transform.localScale = gang_pai_3.transform.localScale;
								
								gangThreeSprite.MakePixelPerfect();
								gangThreeSprite.depth += 1;
								
								y += pengHeight +1.5f; 
								GameObject gang_pai_4 = new GameObject("gangPai");
								gang_pai_4.transform.parent = handObj.transform;
								gang_pai_4.transform.localScale = new Vector3(1,1,1);
								UISprite gangFourSprite = null;
								if (pengType == PengGangType.mingGang || pengType == PengGangType.buGang) {
									gangFourSprite = NGUITools.AddSprite(gang_pai_4, penggangaltlas, mjPai.getSpriteName() + suffix_h_r);
									gang_pai_4.transform.localPosition = new Vector3 (x  + 3, y, -1);
								}else if(pengType == PengGangType.anGang){
									gangFourSprite = NGUITools.AddSprite(gang_pai_4, penggangaltlas, "gang_back_h");
									gang_pai_4.transform.localPosition = new Vector3 (x, y, -1);
								}
								
								gangFourSprite.transform.parent = gang_pai_4.transform;
								gangFourSprite.transform.localScale = gang_pai_4.transform.localScale;
								
								gangFourSprite.MakePixelPerfect();
								
								y += interval + pengHeight / 2;
								
								if (pengType == PengGangType.anGang) { //moving down
									x -= 3;
								}
								
								break;
				            }
				        }
				}
			}
			
			
			// drawing shou pai, count: 13, 10, 7, 4, 1
			float mjPaiInterval = 5;
			float mjPaiWidth = 28;
			float offsetYInit = 3;
			// Backs run upward, starting 3 past the sets: with no sets and 13 tiles the first
			// center is 17, later ones 23 apart, the last at 293, and y ends at 307.
			for (int i = 0; i < mjPaiList.Count; i++) {
				if (i == 0) y += offsetYInit; // starting from peng/ming gang pai
				
				GameObject obj = new GameObject();
				obj.name = "shouzhongPai";
				obj.transform.parent = handObj.transform;
				obj.transform.localScale = new Vector3(1,1,1);
				
				y += mjPaiWidth / 2;
				obj.transform.localPosition = new Vector3 (x, y, -1);
				
				UISprite objSprite = obj.AddComponent<UISprite>();
				
				objSprite.atlas = altlas;
				objSprite.spriteName = "mj_right";
				
				
				objSprite.transform.parent = obj.transform;
				objSprite.transform.localScale = obj.transform.localScale;
				objSprite.MakePixelPerfect();
				
				
				if (i == mjPaiList.Count - 1) {
					y += mjPaiWidth / 2;
				} else {
					y += mjPaiWidth / 2 - mjPaiInterval;
				}
			}
			
			
			// update hand cards position
			float offsetYHand = Mathf.Abs(y / 2);
			// Moves the panel down by half of y, 153.5 in that case, then up 5, centering the
			// column on the seat position.
			handObj.transform.localPosition = new Vector3 (handObj.transform.localPosition.x, handObj.transform.localPosition.y - offsetYHand + 5, handObj.transform.localPosition.z);
			Obj_hand_right = handObj;
			// The drawn back is added after recentering; with 13 tiles its center is 324, 31 above
			// the last back, leaving a 3 gap where the hand tiles overlap.
			if (mjMopai != null) {
				y += mjPaiWidth / 2 + 3; // 由于shouzhong.Count为0时，没有这个值，字摇牌能够自动刷新
				
				moPai_obj_right = new GameObject();
				moPai_obj_right.name = "moPai";
				moPai_obj_right.transform.parent = handObj.transform;
				moPai_obj_right.transform.localScale = new Vector3(1,1,1);
				
				moPai_obj_right.transform.localPosition = new Vector3 (x, y, -1);
				
				UISprite objSprite = moPai_obj_right.AddComponent<UISprite>();
				
				objSprite.atlas = altlas;
				objSprite.spriteName = "mj_right";
				objSprite.transform.parent = moPai_obj_right.transform;
				objSprite.transform.localScale = moPai_obj_right.transform.localScale;
				
				objSprite.MakePixelPerfect();
				
				y += mjPaiWidth/2;
			}else{
				GameObject.Destroy(moPai_obj_right);
			}
			
			
		}
		
		
		/// <summary>
		/// Draws the right_ dachu_ pai.
		/// </summary>
		/// <param name="deskObj">Desk object.</param>
		/// <param name="majiangDachu">Majiang dachu.</param>
		public void DrawRight_DaChu(GameObject deskObj, MajiangDaChu majiangDachu){
			// Mirror of DrawLeft_DaChu running upward from y = 15 with _h_r sprites, the second
			// column starting 42 to the left.
			deskObj.name = "right_dachu_Pai";
			GameObject.Destroy(Obj_desk_right);
			
			UIAtlas altlas =  Resources.Load("Atlases/penggangMJ/penggangMJ"  , typeof(UIAtlas)) as UIAtlas;
			
			float x = 0;
			float y = 0; // x is from left to right, y is from down to up
			
			float mjPaiWidth = 30; //width of small mj pai (the one in desk)
			float mjPaiHeight = 42; // height of small mj pai
			
			float interval = 7; //distance between mj pai
			
			rightDachuList.Clear();
			rightDachuMjPaiList.Clear();
			
			List<MaJiangPai> majiangPaiList = majiangDachu.MjList;
			// MJc becomes each sprite's depth: it drops by one per tile and resets at index 13, so
			// the first column gets -1 to -13 and the second 0, -1 and so on. Each tile therefore
			// draws beneath the one before it in its column, which it overlaps by 7.
			int MJc = 0;
			for(int i = 0; i < majiangPaiList.Count; i++)
			{
				if (i == 0) y += mjPaiWidth / 2; // starting point, 
				MJc--;// with counter
				
				if (i == perLineCount) {
					x -= mjPaiHeight;
					y = mjPaiWidth / 2;
					MJc = 0;
				}
				
				MaJiangPai pai = majiangPaiList[i];
				rightDachuMjPaiList.Add(pai);
				
				GameObject obj = new GameObject("dachuPai");
				obj.transform.parent = deskObj.transform;
				obj.transform.localScale = new Vector3(1,1,1);
				
				obj.transform.localPosition = new Vector3 (x, y, -1);
				
				UISprite sprite = NGUITools.AddSprite(obj, altlas , pai.getSpriteName() + suffix_h_r);
				
				
				if (i == majiangPaiList.Count - 1 && majiangDachu.isShowGuangQuan) {
					
					obj.AddComponent<UIPanel>();
					obj.transform.localPosition = new Vector3 (x, y, -2);
					sprite.transform.parent = obj.transform;
					sprite.transform.localScale = obj.transform.localScale;
					// 最后一张高亮
				} else {
					
					
					sprite.transform.parent = obj.transform;
					sprite.transform.localScale = obj.transform.localScale;
				}
				
				sprite.depth = MJc;
				sprite.MakePixelPerfect();
				
				DrawMjGai(Orientation.Against, true, obj , true);
				y += -interval + mjPaiWidth;
				
				rightDachuList.Add(obj);
			}
			
			// Same 153 as the left desk, but the panel moves down by it (plus 5) because this
			// column runs upward.
			y = (mjPaiWidth * perLineCount - interval * (perLineCount - 1)) / 2;
			
			deskObj.transform.localPosition = new Vector3(deskObj.transform.localPosition.x, deskObj.transform.localPosition.y - y + 5 , deskObj.transform.localPosition.z);
			Obj_desk_right = deskObj;
			
		}
		
		
		//change mj state to unselected state
		public static void showUnselectedMj(){
			
			// Mirrors the current player's selection flags onto the Bg child of the self hand
			// objects. It acts only when both lists are non-empty and of the same length; a drawn
			// tile adds one object, so the flags must include it too, or nothing changes.
			MajiangShouZhong shouZhong = GamingData.CardPlayers[(int)(byte)GamingData.CurrentIdx].pai.shouzhong;
			List<bool> MjSelectedList = null;
			if(shouZhong!=null){
				MjSelectedList = shouZhong.MjSelectedList;
			}
			DebugManager.Log("------ShowOnesPai.cs-----showUnselectedMj():MjSelectedList=" + (MjSelectedList != null ? MjSelectedList.Count : 0) + "|Shouzhong_gameObj_List=" + Shouzhong_gameObj_List.Count); 
			if(Shouzhong_gameObj_List.Count>0 && MjSelectedList!=null && MjSelectedList.Count > 0 && Shouzhong_gameObj_List.Count == MjSelectedList.Count){
				for (int i = 0; i < MjSelectedList.Count; i++) {
					// A true flag shows the tile's background and a false one hides it.
					Shouzhong_gameObj_List[i].transform.Find("Bg").gameObject.SetActive(MjSelectedList[i]);
				}
			}
			
		}
		
		
		/// <summary>
		/// Destroys every object in Shouzhong_gameObj_List, including a drawn tile stored there,
		/// and replaces the list with a new empty one; moPai_obj_self keeps its reference to the
		/// destroyed object.
		/// </summary>
		private static void ClearShouzhongGameObjList() {
			
			if (Shouzhong_gameObj_List == null) {
				DebugManager.Log("Shouzhong_gameObj_List", Shouzhong_gameObj_List);
			}
			// The count is taken once; Destroy is deferred, so the list does not change while
			// looping.
			int length = Shouzhong_gameObj_List.Count;
			for (int i = 0; i < length; i++) {
				GameObject.Destroy(Shouzhong_gameObj_List[i]);
			}
			Shouzhong_gameObj_List.Clear();
			Shouzhong_gameObj_List = null;
			Shouzhong_gameObj_List = new List<GameObject>();
			
		}
		
		/// <summary>
		/// Starting panel position per orientation in PanelRoot space: side seats at x = -330 and
		/// 330, self at y = -200, against at y = 175; any other value leaves {0, 0}. The self and
		/// against hand draws later replace y, so only x survives for them, while the side seats
		/// keep both and shift y further.
		/// </summary>
		public float[] getPosInHand(Orientation orient){
		
			float[] posInHand = new float[2];
			switch(orient)
	        {
	            case Orientation.Left:
				{// NGUI only takes up one third of the screen
					posInHand[0] = -330; 
					posInHand[1] = 0;
					break;
				}
	            case Orientation.Self:{
					posInHand[0] = 0; 
					posInHand[1] = -200;
					break;
				}
	            case Orientation.Right:{
					posInHand[0] = 330; 
					posInHand[1] = 0;
					break;
				}
	            case Orientation.Against:{
					posInHand[0] = 0; 
					posInHand[1] = 175;
					break;
				}
			}
			return posInHand;
		}
		
		/// <summary>
		/// Desk panels sit nearer the center than the hands: x = -280 and 280 for the sides, y =
		/// -80 and 80 for self and against. As with hands, the self and against desk draws later
		/// replace this y.
		/// </summary>
		public float[] getPosInDesk(Orientation orient){
			float[] posInDest = new float[2];
			switch(orient)
	        {
	            case Orientation.Left:{
					posInDest[0] = -280; 
					posInDest[1] = 0;
					break;
				}
	            case Orientation.Self:{
					posInDest[0] = 0; 
					posInDest[1] = -80;
					break;
				}
	            case Orientation.Right:{
					posInDest[0] = 280; 
					posInDest[1] = 0;
					break;
				}
	            case Orientation.Against:{
					posInDest[0] = 0; 
					posInDest[1] = 80;
					break;
				}
			}
			return posInDest;
		}
		
		
		
		/// <summary>
		/// Destroys the eight seat panels and the self hand objects. Drawn tiles are children of
		/// the hand panels and go with them; the static fields keep referring to the destroyed
		/// objects.
		/// </summary>
		public static void clearDesk() {
			GameObject.Destroy(Obj_hand_self);
			GameObject.Destroy(Obj_desk_self);
			GameObject.Destroy(Obj_hand_right);
			GameObject.Destroy(Obj_desk_right);
			GameObject.Destroy(Obj_hand_against);
			GameObject.Destroy(Obj_desk_against);
			GameObject.Destroy(Obj_hand_left);
			GameObject.Destroy(Obj_desk_left);
			
			ClearShouzhongGameObjList();
		}
		
		
		/// <summary>
		/// Fills the seat at direct with fixed sample data: a peng of Wan 9 from Right, a mingGang
		/// of Wan 3 from Against, seven Tiao 6 in hand with entries 2 and 3 marked selected, a
		/// drawn Wan 5, and 23 Tiao 6 discards with the last one highlighted. Any UserInfo already
		/// at that index is replaced.
		/// </summary>
		private void setData(SitDirection direct){
			
			MaJiangPai mjPai = new MaJiangPai( MaJiangPaiTypes.Wan, MaJiangPaiValues.V9);
			MajiangPengGang mjTranPeng = new MajiangPengGang(mjPai, PengGangType.peng, Orientation.Right); // order: left: first peng pai, right: last Peng pai comfirm
			
			MaJiangPai mjPai2 = new MaJiangPai(MaJiangPaiTypes.Wan, MaJiangPaiValues.V3);
			MajiangPengGang mjTranMingGang = new MajiangPengGang(mjPai2, PengGangType.mingGang, Orientation.Against);
			
			
			// These seven tiles are also the first seven discards below, so both lists share the
			// same objects.
			List<MaJiangPai> mjPaiList  = new List<MaJiangPai>();
			MaJiangPai mjPai3 = new MaJiangPai(MaJiangPaiTypes.Tiao, MaJiangPaiValues.V6);
			mjPaiList.Add(mjPai3);
			MaJiangPai mjPai4 = new MaJiangPai(MaJiangPaiTypes.Tiao, MaJiangPaiValues.V6);
			mjPaiList.Add(mjPai4);
			
			MaJiangPai mjPai5 = new MaJiangPai(MaJiangPaiTypes.Tiao, MaJiangPaiValues.V6);
			mjPaiList.Add(mjPai5);
			
			MaJiangPai mjPai6 = new MaJiangPai(MaJiangPaiTypes.Tiao, MaJiangPaiValues.V6);
			mjPaiList.Add(mjPai6);
			
			MaJiangPai mjPai7 = new MaJiangPai(MaJiangPaiTypes.Tiao, MaJiangPaiValues.V6);
			mjPaiList.Add(mjPai7);
			
			MaJiangPai mjPai8 = new MaJiangPai(MaJiangPaiTypes.Tiao, MaJiangPaiValues.V6);
			mjPaiList.Add(mjPai8);
			
			MaJiangPai mjPai9 = new MaJiangPai(MaJiangPaiTypes.Tiao, MaJiangPaiValues.V6);
			mjPaiList.Add(mjPai9);
			
			MaJiangPai mjPai10 = new MaJiangPai(MaJiangPaiTypes.Tiao, MaJiangPaiValues.V6);
			MaJiangPai mjPai11 = new MaJiangPai(MaJiangPaiTypes.Tiao, MaJiangPaiValues.V6);
			MaJiangPai mjPai12 = new MaJiangPai(MaJiangPaiTypes.Tiao, MaJiangPaiValues.V6);
			MaJiangPai mjPai13 = new MaJiangPai(MaJiangPaiTypes.Tiao, MaJiangPaiValues.V6);
			MaJiangPai mjPai14 = new MaJiangPai(MaJiangPaiTypes.Tiao, MaJiangPaiValues.V6);
			MaJiangPai mjPai15 = new MaJiangPai(MaJiangPaiTypes.Tiao, MaJiangPaiValues.V6);
			
			// 13 tiles here plus 10 more below make 23 discards, which the self desk would draw as
			// a full row of 13 and a second row of 10.
			List<MaJiangPai> updateHonorPaiList  = new List<MaJiangPai>();
			updateHonorPaiList.Add(mjPai3);
			updateHonorPaiList.Add(mjPai4);
			updateHonorPaiList.Add(mjPai5);
			updateHonorPaiList.Add(mjPai6);
			updateHonorPaiList.Add(mjPai7);
			updateHonorPaiList.Add(mjPai8);
			updateHonorPaiList.Add(mjPai9);
			updateHonorPaiList.Add(mjPai10);
			updateHonorPaiList.Add(mjPai11);
			updateHonorPaiList.Add(mjPai12);
			updateHonorPaiList.Add(mjPai13);
			updateHonorPaiList.Add(mjPai14);
			updateHonorPaiList.Add(mjPai15);
			
			MaJiangPai mjPai16 = new MaJiangPai(MaJiangPaiTypes.Tiao, MaJiangPaiValues.V6);
			updateHonorPaiList.Add(mjPai16);
			
			MaJiangPai mjPai17 = new MaJiangPai(MaJiangPaiTypes.Tiao, MaJiangPaiValues.V6);
			updateHonorPaiList.Add(mjPai17);
			
			MaJiangPai mjPai18 = new MaJiangPai(MaJiangPaiTypes.Tiao, MaJiangPaiValues.V6);
			updateHonorPaiList.Add(mjPai18);
			
			MaJiangPai mjPai19 = new MaJiangPai(MaJiangPaiTypes.Tiao, MaJiangPaiValues.V6);
			updateHonorPaiList.Add(mjPai19);
			
			MaJiangPai mjPai20 = new MaJiangPai(MaJiangPaiTypes.Tiao, MaJiangPaiValues.V6);
			updateHonorPaiList.Add(mjPai20);
			
			MaJiangPai mjPai21 = new MaJiangPai(MaJiangPaiTypes.Tiao, MaJiangPaiValues.V6);
			updateHonorPaiList.Add(mjPai21);
			
			MaJiangPai mjPai22 = new MaJiangPai(MaJiangPaiTypes.Tiao, MaJiangPaiValues.V6);
			updateHonorPaiList.Add(mjPai22);
			
			MaJiangPai mjPai23 = new MaJiangPai(MaJiangPaiTypes.Tiao, MaJiangPaiValues.V6);
			updateHonorPaiList.Add(mjPai23);
			
			MaJiangPai mjPai24 = new MaJiangPai(MaJiangPaiTypes.Tiao, MaJiangPaiValues.V6);
			updateHonorPaiList.Add(mjPai24);
			
			MaJiangPai mjPai25 = new MaJiangPai(MaJiangPaiTypes.Tiao, MaJiangPaiValues.V6);
			updateHonorPaiList.Add(mjPai25);
			
			GamingData.CardPlayers[(int)(byte)direct] = new UserInfo();
			GamingData.CardPlayers[(int)(byte)direct].pai = new MajiangFu();
			GamingData.CardPlayers[(int)(byte)direct].pai.pengGangList = new List<MajiangPengGang>();
			GamingData.CardPlayers[(int)(byte)direct].pai.pengGangList.Add(mjTranPeng);
			GamingData.CardPlayers[(int)(byte)direct].pai.pengGangList.Add(mjTranMingGang);
			MajiangDaChu dachu = new MajiangDaChu(updateHonorPaiList);
			dachu.isShowGuangQuan = true;
			
			MajiangShouZhong shouzhong = new MajiangShouZhong(mjPaiList);
			GamingData.CardPlayers[(int)(byte)direct].pai.shouzhong = shouzhong;
			// The MajiangShouZhong constructor must leave MjSelectedList with at least four
			// entries for these indexes to be valid.
			GamingData.CardPlayers[(int)(byte)direct].pai.shouzhong.MjSelectedList[2] = true;
			GamingData.CardPlayers[(int)(byte)direct].pai.shouzhong.MjSelectedList[3] = true;
			
			// Setting mopai makes the next hand draw for this seat add a drawn tile as well.
			GamingData.CardPlayers[(int)(byte)direct].pai.mopai = new MaJiangPai(MaJiangPaiTypes.Wan, MaJiangPaiValues.V5);
			GamingData.CardPlayers[(int)(byte)direct].pai.dachu = dachu;
		}

		
		
		
	}
}
