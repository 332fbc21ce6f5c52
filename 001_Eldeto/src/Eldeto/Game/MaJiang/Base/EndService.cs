/*
 * Byte-sized enums naming the phases of a mahjong game and the ways a round can end.
 */
namespace Eldeto.Game.MaJiang.Base
{
	public enum MjGameStateType : byte
	{
		Inited,
		Begin,
		Dice,
		DealBaseCard,
		PlayCard,
		GameEnd,

		/*FunCode.C2S.Notify-->FunCode.S2C_Notify_SetBaseScore.*/
		SetBaseScore,       //系统通知转换成
		TianTing,
		UserDefine,
		
		/// <summary>
		/// Set to 20, so values 9 through 19 stay unassigned after UserDefine, which is 8.
		/// </summary>
		Change3Cards = 20,
	}

	public enum MjEndType : byte
	{
		/// <summary> 普通胡牌</summary>
		Normal = 0,
		Runaway = 1,
		Supper = 2,
		UnKnow = 3,
		LiuJu = 4,
		UserDefine = 7
	}
}
