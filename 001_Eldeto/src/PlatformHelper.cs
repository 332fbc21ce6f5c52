using UnityEngine;

/// <summary>
/// 平台信息: what the phone tells about itself (Android's Java side), with the desktop's answers
/// elsewhere.
/// </summary>
public static class PlatformHelper
{
    private const string DEFAULT_CHANNEL = "default";
    private const int FULL_POWER = 100;

    /// <summary>
    /// The channel the app was published through.
    /// </summary>
    public static string GetChannelName()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return GetActivity().Call<string>("getChannelName");
        }
        return DEFAULT_CHANNEL;
    }

    /// <summary>
    /// The device's model.
    /// </summary>
    public static string GetPhoneType()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return GetActivity().Call<string>("getPhoneType");
        }
        return Application.platform.ToString();
    }

    /// <summary>
    /// Battery charge 0-100.
    /// </summary>
    public static int GetPower()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return GetActivity().Call<int>("getPower");
        }
        return FULL_POWER;
    }

    private static AndroidJavaObject GetActivity()
    {
        AndroidJavaClass proxyClass = new AndroidJavaClass("com.solravan.fenrorex.FenrorexProxyActivity");
        return proxyClass.GetStatic<AndroidJavaObject>("currentActivity");
    }
}
