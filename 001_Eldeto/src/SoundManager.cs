/*
 * Plays sounds by key through a text config loaded on first use. Each key maps to a clip name
 * under Resources/Sounds, clips are loaded once and cached in Sounds, and the sound type decides
 * whether a clip plays as a one-shot effect, looping background music or speech. Background music
 * goes through one shared AudioSource, so each new background clip replaces the one that is
 * playing.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class SoundManager
{
    private static AudioListener mListener;

    /// <summary>
    /// Name of the file under Resources/Sounds that LoadConfig reads.
    /// </summary>
    public static string ConfigName = "Default";

    /// <summary>
    /// 声音配置
    /// </summary>
    public static Dictionary<string, string> Config = new Dictionary<string, string>();

    public static Dictionary<string, AudioClip>  Sounds = new Dictionary<string, AudioClip>();

    private static AudioSource _BgAudioSource = null;//背景音乐的时候赋值:
    /// <summary>
    /// 播放声音
    /// </summary>
    /// <param name="key"></param>
    /// <param name="type"></param>
    public static AudioSource Play(string key, SoundType type)
    {
        // The config loads only while it is empty, so a config with no matching lines is read
        // again on every call.
        if (Config.Count == 0)
        {
            LoadConfig(ConfigName);
        }
       
        if (!Config.ContainsKey(key))
        {
            return null;
        }

		if (!Sounds.ContainsKey(key)) {	//当不包含此clip的时候
			// A missing asset is cached as null, so it is not loaded again.
			Sounds[key] = Resources.Load("Sounds/" + Config[key], typeof(AudioClip)) as AudioClip;
		}


        switch (type)
        {
            case SoundType.EFFECT:
                return NGUITools.PlaySound(Sounds[key]);
            case SoundType.BG:
                return PlayBgMusic(Sounds[key], GameMain.BgMusic);
            // Speech plays only when GameMain.IsSpeak is on; otherwise, and for any other type,
            // the result is null.
            case SoundType.SPEAK:
                if (GameMain.IsSpeak)
                {
                    return NGUITools.PlaySound(Sounds[key]);
                }
                break;
        }

        return null;
    }

    /// <summary>
    /// 加载配置
    /// </summary>
    /// <param name="name"></param>
    public static void LoadConfig(string name)
    {
        TextAsset asset = Resources.Load("Sounds/" + ConfigName, typeof(TextAsset)) as TextAsset;        

        // Matches lines that follow a newline and hold four integers and a name ended by a period,
        // e.g. "1 2 3 4 hu." gives key 1-2-3-4 and value hu. The name runs to the last period on
        // the line, and a later line with the same numbers overwrites an earlier one.
        Regex exp = new Regex(@"\n(\d+)\s+(\d+)\s+(\d+)\s+(\d+)\s+(.*)\.");
        MatchCollection matches = exp.Matches(asset.text);
        foreach (Match m in matches)
        {
            string key = m.Groups[1].Value + "-" + m.Groups[2].Value + "-" + m.Groups[3].Value + "-" +
                         m.Groups[4].Value;
            Config[key] = m.Groups[5].Value;
        }
    }
    /// <summary>
    /// Returns null for a null clip, or when no AudioListener can be found or added to a camera.
    /// </summary>
    private static AudioSource PlayBgMusic(AudioClip clip, float volume)
    {
        if (clip != null)
        {
            //1.查找或添加AudioListener
            if (mListener == null)
            {
                mListener = Object.FindObjectOfType(typeof(AudioListener)) as AudioListener;
                if (mListener == null)
                {
                    Camera tagCamera = Camera.main;
                    if (tagCamera == null)
                    {
                        tagCamera = Object.FindObjectOfType(typeof(Camera)) as Camera;
                    }
                    if (tagCamera != null)
                    {
                        mListener = tagCamera.gameObject.AddComponent<AudioListener>();
                    }
                }
            }

            //2.检查AudioListener时都已经赋值;
            if (mListener != null)
            {
                //3.怎么播放背景音乐
                {
                    //添加一个AudioSource, 播放背景音乐,支持背景音乐一直播放
                    if (_BgAudioSource == null)
                    {
                        GameObject musceGo = new GameObject("BGMUSIC_PLAY");                        
                        _BgAudioSource = musceGo.AddComponent<AudioSource>();
                    }
                    // 255 is near the low-importance end of Unity's 0 to 256 priority scale, where
                    // 0 is served first.
                    _BgAudioSource.priority = 255;//player重要的背景，低优先级
                    _BgAudioSource.loop = true;//直接循环播放
                    _BgAudioSource.clip = clip;
                    _BgAudioSource.volume = volume;
                    _BgAudioSource.Play();
                    return _BgAudioSource;
                }
            }
        }

        return null;
    }
}
