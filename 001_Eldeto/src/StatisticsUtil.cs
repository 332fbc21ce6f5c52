/*
 * Reports analytics events to the Android activity through JNI. Every public method ends in
 * addUserEvent, which calls into Java only on Android and does nothing elsewhere; the activity
 * object is fetched once and cached.
 */
using UnityEngine;

public class StatisticsUtil {

	static AndroidJavaObject _jo = null;

	/**
	 * 用户金币，每变一档的时候调用
	 * 注意，不要传人民币余额进去
	 * */
	public static void addUserMoneyEvent(long money){
		addUserEvent("userMoneyLevel",getMoenyLevel(money));
	}
	
	/// <summary>
	/// Upper bounds are inclusive: 1000 gives 1,000, 1001 gives 20,000, and anything over 1,000,000
	/// gives no_limit.
	/// </summary>
	static private string getMoenyLevel(long money){
		if(money <= 1000){
			return "1,000";
		}else if(money <= 20000){
			return "20,000";
		}else if(money <= 100000){
			return "100,000";
		}else if(money <= 500000){
			return "500,000";
		}else if(money <= 1000000){
			return "1,000,000";
		}else{
			return "no_limit";
		}
	}
    /*
     *游戏房间进入
     *界面  房间类型名称,不要使用中文汉字
	 * */
    public static void addRoomEvent(string roomType)
    {
        addUserEvent("gameRoom", roomType);
    }

    /*
     * 打开界面
     * 界面  界面名称
	 * */
    public static void addUIEvent(string UIName)
    {
        addUserEvent("UI", UIName);
    }

	/**
	 * 用户事件数据统计
	 * eventID:  String   事件ID
	 * label: String 事件标签
	 * */
	public static void addUserEvent(string eventID, string label){
		if (Application.platform == RuntimePlatform.Android) {
			GetJO ().Call ("addUserEvent", eventID,label);
			Debug.Log(" addUserEvent "+ eventID + " "+ label );
		}
	}
	
	/// <summary>
	/// Reads the activity class's static currentActivity field on first use; later calls reuse the
	/// cached object.
	/// </summary>
	private static AndroidJavaObject GetJO(){
		if (_jo == null) {
			AndroidJavaClass jc = new AndroidJavaClass ("com.javgame.unity.UnityBaseActivity");
			_jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		}
		
		return _jo;
	}
}
