/*
 * Turns grab and win results into sound, animation and redraws, and updates the per-seat tile
 * lists held in GamingData. action sends a grab message by its operation id to pengAction or
 * gangAction. Each of those plays sounds, starts a centred animation, drops the claimed tile from
 * the discarder's desk row, takes tiles out of the claimer's hand and records the meld, then
 * redraws both seats through ShowActionPai. HuAction does the same for a win, then shows the
 * result panel and scores. Score and Peng objects held in the two static lists are advanced each
 * time Update runs.
 */
using System;
using System.Collections.Generic;
using Eldeto.Game;
using Eldeto.Game.MaJiang.Base;
using System.Collections;
using UnityEngine;
public class ActionUtil
{
	/// <summary>
	/// Filled by Score.ShowAllScores, and each item is handed this same list in myUpdate.
	/// </summary>
	private static List<Score> scores = new List<Score>();
	private static List<Peng> list = new List<Peng>();
    /// <summary>
    /// Indexing against Count on each pass, rather than foreach, keeps the loop from throwing if
    /// myUpdate adds to or removes from the list it is given.
    /// </summary>
    public static void Update()
    {
        if (scores != null)
        {
            for (int i = 0; i < scores.Count; i++)
            {
                if (scores[i] != null)
                {
                    scores[i].myUpdate(scores, scores[i]);
                }
            }
        }

        for (int j = 0; j < list.Count; j++)
        {
            if (list[j] != null)
            {
                list[j].myUpdate(list, list[j]);
            }

        }
    }
	/// <summary>
	/// Builds two winners on one discard, East with 6 fan and West with 4, with South as DstTurn;
	/// the table scores sum to zero (3 × -11000 + 33000). zimo is not set here, so the branch
	/// HuAction takes depends on HuResult's default.
	/// </summary>
	public static void testShowHu()
	{
		HuResult hr=  new HuResult();
		HuResult.SubHuResult shr = new HuResult.SubHuResult();
		shr.OprTurn = SitDirection.East;
		shr.fan = 6;
		shr.huName = "qys";
		hr.subHuList.Add(shr);

		shr = new HuResult.SubHuResult();
		shr.fan = 4;
		shr.OprTurn = SitDirection.West;
		shr.huName = "ddh";
		hr.subHuList.Add(shr);
		hr.userName = "abcdefgh";
		hr.DstTurn = SitDirection.South;
		hr.tableScore = new Hashtable();
		hr.tableScore.Add(SitDirection.North, "-11000");
		hr.tableScore.Add(SitDirection.East, "-11000");
		hr.tableScore.Add(SitDirection.West, "-11000");
		hr.tableScore.Add(SitDirection.South, "+33000");
		HuAction(hr);
	}

	public static void testShow()
	{
		Score.ShowAllScores( null , scores);
		// Adding the Peng to list lets Update drive it afterwards.
		list.Add( Peng.Show( WordType.Peng , SitDirection.East ));

	}
	public static void showAnimation(CommonAnimation.AniType aniType,SitDirection direction)
	{

		int [] centerPt = getCenterPoint(aniType,direction);
		CommonAnimation.startAnimation(aniType,centerPt);


	}
	/// <summary>
	/// The animation box is 200×250 by default, 254×480 for Hu and 400×480 for Zimo. The offset is
	/// half the leftover screen, using integer division: with an 800-wide screen and a Hu, offx =
	/// (800 - 254) / 2 = 273.
	/// </summary>
	private static int[] getCenterPoint(CommonAnimation.AniType aniType,SitDirection direction)
	{
		int width = 200;
		int height = 250;

		if(aniType.Equals(CommonAnimation.AniType.Hu))
		{
			 width = 254;
			 height = 480;
		}
		else if(aniType.Equals(CommonAnimation.AniType.Zimo))
		{

			 width = 400;
			 height = 480;
		}
		
		int offx  = (GameMain.SCREEN_WIDTH - width) / 2;
		int offy  = (GameMain.SCREEN_HEIGHT - height) / 2;
		
		// Maps the absolute seat to its position relative to the local player.
		Orientation	or = GamingData.translateTheDir(direction);
		switch (or)
		{
		case Orientation.Self: //自己
			return new int[]{0,-offy};
		case Orientation.Right: //右下角玩家
			return  new int[]{offx,0};
		// For Hu or Zimo, the opposite seat is pushed 120 further along y; with offy = 60 it
		// returns (0, 180).
		case Orientation.Against: //对帐玩家
			if(aniType.Equals(CommonAnimation.AniType.Zimo) || aniType.Equals(CommonAnimation.AniType.Hu))
			{
				return new int[]{0,offy+120};
			}
			return new int[]{0,offy};
		case Orientation.Left: //左玩家
			return  new int[]{-offx,0};
		// Any other orientation is placed like Left.
		default:
            return new int[] { -offx, 0 };
		}
		
		
		
	}

	public static void showScore(Hashtable tableScore)
	{

		Score.ShowAllScores(tableScore , scores);
	}


	public static void action(MsgMjPlayGrab msgMjPlayGrab)
	{

		// Ting, hu and any unlisted id cause no action here.
		switch (msgMjPlayGrab.OperID)
		{
			case MjBaseDef.MJ_GRABTYPE_PENG://碰
				pengAction( msgMjPlayGrab.DestTurn , msgMjPlayGrab.OperTurn , MaJiangPai.Convert(msgMjPlayGrab.OperCard)  );
				break;
			
			case MjBaseDef.MJ_GRABTYPE_GANG_ZG://杠
			case MjBaseDef.MJ_GRABTYPE_GANG_MX://杠
			case MjBaseDef.MJ_GRABTYPE_GANG_AN://杠
                gangAction(msgMjPlayGrab.DestTurn, msgMjPlayGrab.OperTurn, MaJiangPai.Convert(msgMjPlayGrab.OperCard), convertGangType(msgMjPlayGrab.OperID));
				break;
			case MjBaseDef.MJ_GRABTYPE_TING:
				break;
			case MjBaseDef.MJ_GRABTYPE_HU:
				break;

		}
	
	}

	/// <summary>
	/// The claimed tile is taken as the discarder's last desk tile, so removeLastDeskPai must run
	/// before the redraw. The meld stores the discarder's direction relative to the claimer.
	/// </summary>
	public static void pengAction(SitDirection DstTurn,SitDirection OprTurn,MaJiangPai pai)
	{
        Debug.Log(" pengAction pai " + pai);
		ActionSoundUtil.playSound(ActionSoundUtil.AudioType.peng, OprTurn);
		ActionSoundUtil.playSoundEffect(ActionSoundUtil.AudioEffectType.peng);
		showAnimation(CommonAnimation.AniType.Peng,OprTurn);
		removeLastDeskPai(DstTurn);
		List<MaJiangPai> shouZhongList = GamingData.CardPlayers[(byte) OprTurn].pai.shouzhong.MjList;
		// Two from the hand, because the third tile comes off the desk.
		MaJiangPaiListUtil.removeFromList(shouZhongList, pai, 2);
		List<MajiangPengGang> pengGangList = GamingData.CardPlayers[(byte) OprTurn].pai.pengGangList;
		MajiangPengGang pg = new MajiangPengGang(pai, PengGangType.peng, GamingData.translateTheDir(DstTurn, OprTurn));
		pengGangList.Add(pg);
		ShowActionPai(DstTurn, OprTurn);
	}
	public static void gangAction(SitDirection DstTurn,SitDirection OprTurn,MaJiangPai pai,PengGangType gangType)
	{
		ActionSoundUtil.playSound(ActionSoundUtil.AudioType.gang, OprTurn);
		ActionSoundUtil.playSoundEffect(ActionSoundUtil.AudioEffectType.gang);
		showAnimation(CommonAnimation.AniType.Gang,OprTurn);

		// Only a mingGang takes a tile from another seat's desk; buGang and anGang use the
		// claimer's own tiles.
		if (gangType == PengGangType.mingGang)
		{
			removeLastDeskPai(DstTurn);
		}
		//移除手牌中的组
		List<MaJiangPai> shouZhongList = GamingData.CardPlayers[(byte) OprTurn].pai.shouzhong.MjList;
		if (gangType == PengGangType.mingGang)
		{
			// Three from the hand plus the one taken from the desk makes four.
			MaJiangPaiListUtil.removeFromList(shouZhongList, pai, 3);
		}
		else
		{
			 //将摸来的牌添加到手牌中
			if (GamingData.CardPlayers[(byte) OprTurn].pai.mopai != null) {
				shouZhongList.Add(GamingData.CardPlayers[(byte) OprTurn].pai.mopai);
				GamingData.CardPlayers[(byte) OprTurn].pai.mopai = null;
				shouZhongList.Sort(MaJiangPaiDefaultComparer.Instance);
			}
			// buGang removes the single fourth tile added to an existing peng; anGang removes all
			// four.
			int num = 1;
			if (gangType == PengGangType.anGang)
			{
				num = 4; //如果是暗杠的话要移除四张
			}
			MaJiangPaiListUtil.removeFromList(shouZhongList, pai, num);
		}
		
		List<MajiangPengGang> pengGangList = GamingData.CardPlayers[(byte) OprTurn].pai.pengGangList;
		if (gangType == PengGangType.buGang)
		{
			// Upgrades the first peng entry that matches the tile. If none matches, no meld is
			// added or changed.
			foreach (MajiangPengGang m in pengGangList)
			{
				if (MaJiangPaiDefaultComparer.CompareTo(m.Pai, pai) == 0)
				{
					m.Type = PengGangType.buGang;
					break;
				}
			}
		}
		else
		{
			MajiangPengGang mpg = new MajiangPengGang(pai, gangType, GamingData.translateTheDir(DstTurn, OprTurn));
			pengGangList.Add(mpg);
		}
		ShowActionPai(DstTurn, OprTurn);
	}

	/// <summary>
	/// Removes only the newest discard, and does nothing when the desk row is empty.
	/// </summary>
	public static void removeLastDeskPai(SitDirection DstTurn)
	{
		List<MaJiangPai> dachuList = GamingData.CardPlayers[(byte) DstTurn].pai.dachu.MjList;
		Debug.Log("removeLastDeskPai dachuList.Count " + dachuList.Count);
		if (dachuList.Count > 0)
		{
			dachuList.RemoveAt(dachuList.Count - 1);
		}
	}
	

	/// <summary>
	/// With zimo, DstTurn is the winner: their drawn tile is cleared and their hand is shown.
	/// Otherwise DstTurn is the discarder, and each entry in subHuList is a winner on that one
	/// discard. Both branches end with the hu panel and the scores.
	/// </summary>
	public static void HuAction(HuResult huResult)
	{
		DebugManager.Log(" ShowHuPanel huResult.userName " + huResult.userName + " zimo " + huResult.zimo);
		if (huResult.zimo)
		{

			ActionSoundUtil.playSound(ActionSoundUtil.AudioType.zimo, huResult.DstTurn);
			ActionSoundUtil.playSoundEffect(ActionSoundUtil.AudioEffectType.zimo);
			GamingData.CardPlayers[(byte) huResult.DstTurn].pai.mopai = null;
			ShowSomebodyPai(huResult.DstTurn, DrawMJPai_Type.drawHand); //胡牌后把牌亮出来
			showAnimation(CommonAnimation.AniType.Zimo, huResult.DstTurn);
		}
		else
		{
			ActionSoundUtil.playSoundEffect(ActionSoundUtil.AudioEffectType.hu);
			foreach (HuResult.SubHuResult shr in huResult.subHuList)
			{
				ActionSoundUtil.playSound(ActionSoundUtil.AudioType.hu, shr.OprTurn);
				showAnimation(CommonAnimation.AniType.Hu,shr.OprTurn);
				//点炮把自己那张牌亮出来
				if (shr.OprTurn == GamingData.CurrentIdx)
				{
					ShowOnesPai.unCoverMjPai();
				}
			}

			
			// Runs once after the loop, because several winners share the same discarded tile.
			removeLastDeskPai(huResult.DstTurn);
			ShowSomebodyPai(huResult.DstTurn, DrawMJPai_Type.drawDesk);
		}

		HuUtil.ShowHuPanel(huResult);
		showScore(huResult.tableScore);
	}
	public static PengGangType convertGangType(MjBaseDef gangType)
	{
		
		// Any id other than the three kong ids falls back to mingGang.
		switch (gangType)
		{
			case MjBaseDef.MJ_GRABTYPE_GANG_ZG://杠
				return PengGangType.mingGang;
			
			case MjBaseDef.MJ_GRABTYPE_GANG_MX://杠
				return PengGangType.buGang;
			case MjBaseDef.MJ_GRABTYPE_GANG_AN://杠
				return PengGangType.anGang;
		}
		return PengGangType.mingGang;
	}
	//显示牌面
	public static void ShowActionPai(SitDirection DstTurn, SitDirection OprTurn)
	{

		// The local player's tiles are uncovered only when they made the claim. Then the
		// discarder's desk row and the claimer's hand are redrawn.
		if (OprTurn == GamingData.CurrentIdx)
		{
			ShowOnesPai.unCoverMjPai();
		}
		ShowSomebodyPai(DstTurn, DrawMJPai_Type.drawDesk);
		ShowSomebodyPai(OprTurn, DrawMJPai_Type.drawHand);
	}

	public static void ShowPai()
	{
		ShowOnesPai op = ShowOnesPai.Instance;
		// Fully redraws all four seats.
		op.showMajiangPai(SitDirection.East, DrawMJPai_Type.drawAll);

		op.showMajiangPai(SitDirection.South, DrawMJPai_Type.drawAll);
		op.showMajiangPai(SitDirection.West, DrawMJPai_Type.drawAll);
		op.showMajiangPai(SitDirection.North, DrawMJPai_Type.drawAll);
	}

	
	public static void ShowSomebodyPai(SitDirection direct, DrawMJPai_Type drawType)
	{

		ShowOnesPai.Instance.showMajiangPai(direct, drawType);

		
	}

	public static void GetConnectionState()
	{
		
	}
}
