namespace Eldeto.Game.MaJiang.Base
{

	public enum PengGangType : byte
	{
		peng,
		mingGang,
		anGang,
		buGang
	}

	/// <summary>方位（速算方向）</summary>
	public enum Orientation : byte
	{
		/*自己*/
		Self,

		/*右（下家）*/
		Right,

		/*对家*/
		Against,

		/*左手边*/
		Left,
	}

	/// <summary>
	/// Values 0 to 3 allow seat arithmetic modulo 4.
	/// </summary>
	public enum SitDirection : byte
	{
		/// <summary>东</summary>
		East = 0,

		/// <summary>南</summary>
		South = 1,

		/// <summary>西</summary>
		West = 2,

		/// <summary>北</summary>
		North = 3,
	}
}
