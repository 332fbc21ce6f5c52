/*
 * One win: the target seat, the tile, a score table and one SubHuResult per winner with its fan,
 * read by ChaHuUtil.addHuPai.
 */
using System.Collections;
using Eldeto.Common;
using UnityEngine;
using Eldeto.Game.MaJiang.Base;


/// <summary>
/// 表示胡牌的结果
/// </summary>
public class HuResult
{
    public string userName;
    public SitDirection DstTurn;
    public MaJiangPai pai;
    public Hashtable tableScore = new Hashtable();
    /// <summary>
    /// Holds SubHuResult objects; ChaHuUtil.addHuPai casts every element to that type.
    /// </summary>
    public ArrayList subHuList = new ArrayList();
    public class SubHuResult
    {
        public string huName;
        public int fan;
        public SitDirection OprTurn;
    }
    public bool zimo; 
    
}
