/*
 * Sets up a scene. It scales the NGUI root to the screen, starts background music only in the
 * "game" scene and keeps its volume in step with settings changes. On quit it disconnects the hall
 * and clears the cached login, and quitApp delays Application.Quit by time1 seconds through
 * Update.
 */
using UnityEngine;
using Eldeto.Common;

	
public class GlobalInit : MonoBehaviour
	{

	AudioSource BgMusic;
	
	public bool canQuit=false;
	public float time=0;

	public float time1=0.6f;//结束延迟时间


	void Start ()
	{
		Adaption ();
		bool isQuiet = GameMain.IsQuiet;
		if (Application.loadedLevelName.Equals ("game")) {
			Debug.Log("startBgMusic");
			BgMusic = SoundManager.Play("10-0-0-0", SoundType.BG);	
			Debug.Log("endBgMusic");
		}
		Setting.RegisterReceive (OnSettingChange);
		
	}



	void OnSettingChange ()
	{
	if (BgMusic != null) {
		BgMusic.volume = GameMain.BgMusic;
		}

	}
	
	void Adaption ()
	{
		float shortSide = Mathf.Min (Screen.width, Screen.height);
		float longSide = Mathf.Max (Screen.width, Screen.height);
		// Compares the screen aspect with the design aspect. For example, a 1024x768 screen
		// against a 1280x720 design gives 768/720*1280/1024 ≈ 1.33, so manualHeight becomes 960
		// and the layout fits the narrower width.
		float nowRate = shortSide / GameMain.SCREEN_HEIGHT * GameMain.SCREEN_WIDTH / longSide;
		
		UIRoot.list [0].scalingStyle = UIRoot.Scaling.FixedSize;
		float height = GameMain.SCREEN_HEIGHT;
		if (nowRate > 1f) {
			height = height * nowRate;
		}


		UIRoot.list [0].manualHeight = (int)height ;	
		
	}



	#region 	----- 退出处理 -----

	private void OnApplicationQuit() {
			GameMain.Hall.Disconnect ();
		PlayerPrefs.DeleteKey ("cache_name");
		PlayerPrefs.DeleteKey ("cache_password");
	}
	#endregion
	
	void Update(){
		if (canQuit) {
			time+=Time.deltaTime;
			if (time >= time1) {
				time=0;
				canQuit=false;
				Application.Quit();
			}
		}
		}
	void quitApp(){
		canQuit = true;
		}
	}
