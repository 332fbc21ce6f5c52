/*
 * Sound flags for mahjong actions, stored as uint and numbered upward from PLAYCARD at zero.
 */
using UnityEngine;

namespace Eldeto.Game.MaJiang.Base
{
	/// <summary>Sound枚举设计（Mj：麻将）</summary>
	public enum MjSoundFlag : uint
	{
		PLAYCARD = 0,
		CHI,
		PENG,
		GANG,
		HU,
		ZIMO,
		TING,
		BUHUA,
		DICE
	}
}
