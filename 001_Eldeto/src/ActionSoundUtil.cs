/*
 * Builds hyphen-separated sound keys from enum values and the seat's player data and passes them
 * to SoundManager: an action plays a spoken clip plus the fixed "8-0-0-0" effect, and an effect
 * type plays a single clip.
 */
using Eldeto.Game.MaJiang.Base;

public class ActionSoundUtil
{
    public enum AudioType
    {
        peng = 2,
        gang = 3,
        hu=4,
        zimo=5,
        dice=8
    }

    public enum AudioEffectType
    {
        peng=1,
        gang=2,
        hu=3,
        zimo=4,
         pig = 10
    }

	/// <summary>
	/// ID 对象 性别 动作
	/// </summary>
	public static void playSound(AudioType type, SitDirection seat)
    {
        // The key has four parts: type number, 0 if seat is GamingData.CurrentIdx else 1, 1 if the
        // seat's Sex is true else 0, then 0. For example, peng for the current seat with Sex true
        // gives "2-0-1-0".
        string shuzi = ((int)type).ToString()+"-"; // 第一位
		shuzi += (seat == GamingData.CurrentIdx) ? "0-" : "1-";// 第二位
        shuzi += GamingData.CardPlayers[(int)seat].Sex ? "1-" : "0-";// 第三位
        shuzi += "0";// 第四位
        SoundManager.Play(shuzi, SoundType.SPEAK);
        SoundManager.Play("8-0-0-0", SoundType.EFFECT);
    }

    public static void playSoundEffect(AudioEffectType type)
    {
        // An effect key is always "11-0-0-" plus the enum number, so zimo gives "11-0-0-4".
        string shuzi = "11-0-0-"+(int)type;
        SoundManager.Play(shuzi, SoundType.EFFECT);
    }

    
}
