using Eldeto.Common;
using Eldeto.Common.Utils;
using UnityEngine;

/// <summary>
/// Lets the rewards code ask the lobby to redraw the coin label. RootPanel assigns it in Awake.
/// </summary>
public delegate void RefreshMoneyForRewards();

public class RewardsModule : TaskBaseModule
{  

    //请求活动列表
	public static Txt req_activity;
    
    public static RefreshMoneyForRewards  RefreshMoneyCallBack;
    
    public static LoginRewards loginRewards;
	
	/// <summary>
	/// Created on first access and stored in the shared Module.Singleton slot.
	/// </summary>
	public static RewardsModule Singleton
    {
        get
        {
            if (Module.Singleton == null)
            {
                Module.Singleton = new RewardsModule();
            }
            return (RewardsModule)Module.Singleton;
        }
    }

}
