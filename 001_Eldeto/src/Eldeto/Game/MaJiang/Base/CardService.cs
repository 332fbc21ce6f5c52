namespace Eldeto.Game.MaJiang.Base
{
	public enum MjUserStateType : byte
	{
		UNKNOW,
		LEAVE,
		NORMAL,
		CUTTING,
		PLAYING,
		PLAYEND,
		GAMEEND,
		USERDEFINE
	}

	public enum MjUICardType : byte
	{
		/// <summary>
		/// NULL is 59, above every real tile value, so it cannot collide with a tile; it is
		/// declared first but is not the default, since a zeroed field reads as WAN_1.
		/// </summary>
		NULL = 59,
		WAN_1 = 0,
		WAN_2 = 1,
		WAN_3 = 2,
		WAN_4 = 3,
		WAN_5 = 4,
		WAN_6 = 5,
		WAN_7 = 6,
		WAN_8 = 7,
		WAN_9 = 8,
		
		/// <summary>
		/// Suits are spaced by 10, so value / 10 gives the suit and value % 10 + 1 the rank, e.g.
		/// TIAO_7 = 16 gives suit 1, rank 7.
		/// </summary>
		TIAO_1 = 10,
		TIAO_2 = 11,
		TIAO_3 = 12,
		TIAO_4 = 13,
		TIAO_5 = 14,
		TIAO_6 = 15,
		TIAO_7 = 16,
		TIAO_8 = 17,
		TIAO_9 = 18,
		
		TONG_1 = 20,
		TONG_2 = 21,
		TONG_3 = 22,
		TONG_4 = 23,
		TONG_5 = 24,
		TONG_6 = 25,
		TONG_7 = 26,
		TONG_8 = 27,
		TONG_9 = 28,


		EAST = 30, /*东*/
		SOUTH = 31, /*南*/
		WEST = 32, /*西*/
		NORTH = 33, /*北*/
		
		ZHONG = 34, /*中*/
		FA = 35, /*发*/
		BAIBAN = 36, /*白板*/
		
		DABAI = 37, /*大孩子*/
		BAIDA = 38, /*白搭*/
		
		MEIHUA = 40, /*梅*/
		LANHUA = 41, /*兰*/
		ZHUHUA = 42, /*竹*/
		JUHUA = 43, /*菊*/
		
		CHUN = 44, /*春*/
		XIA = 45, /*夏*/
		QOU = 46, /*秋*/
		DONG = 47, /*冬*/
		CAISHEN = 48, /*财神*/

		PEN = 50,	//盆
		MAO = 51,	//猫
		SHU =52,	//鼠
		BACK=53, /*用于显示 背板*/
		/// <summary>
		/// The slots from 54 to 58 sit below NULL, keeping 59 as the highest value.
		/// </summary>
		NULL_0 = 54,
		NULL_1 = 55,
		NULL_2 = 56,
		NULL_3 = 57,
		MARK = 58,
	}


}
