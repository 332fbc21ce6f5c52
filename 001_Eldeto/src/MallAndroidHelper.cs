/*
 * Carries out purchases on Android. buy chooses a path by the pay type read from the Java
 * activity, and callBack routes the Java reply back along the same path. One path posts an order
 * to the pay server, hands the signed reply to the activity, then has the server check the
 * activity's result. The other passes the item's query string to the activity and relays whatever
 * comes back. Both paths end in resultData, which reports state 0, 1 or 2 to ResultHandleFun.
 */
using UnityEngine;
using System.IO.Compression;
using System;

public class MallAndroidHelper
{

	//public delegate 这个是用来生成 回调代理方法的。
	public delegate void ResultHandle(int state,string result);



	public static string PAY_BASE_URL ="https://mpay.example/pay/";
	public static string PostUrl = PAY_BASE_URL + "trade_alipay.aspx";

	public static string CallBackUrl = PAY_BASE_URL + "callback_alipay.aspx";
	

	public static string AndroidPayType = string.Empty;

	public static ResultHandle ResultHandleFun = null;


	private static AndroidJavaObject _jo = null;

	public static void buy(GameObject obj, GoodsInfo info)
	{
		string paytype = getAndroidPayType();
		if (paytype.Equals("alipay"))
		{
			android_alipay(obj, info);
		}
		else
		{
			android_public_pay(obj, info);
		}
	}

	public static void callBack(string str)
	{
		string paytype = getAndroidPayType();

		if (paytype.Equals("alipay"))
		{
			alipayCallBack(str);
		}
		else
		{
			android_public_callback(str);
		}
	}

	public static string getAndroidPayType()
	{
		// A non-empty pay type is cached. An empty answer is not, so the activity is asked again
		// on the next call.
		if (!AndroidPayType.Equals(string.Empty))
		{
			return AndroidPayType;
		}

		string paytype = GetJO().Call<string>("GetPayType");
		
		if (!paytype.Equals(string.Empty))
		{
			AndroidPayType = paytype;
		}

		return paytype;
	}

	private static void android_alipay(GameObject obj, GoodsInfo info)
	{
		string result = HttpManager.Post(PostUrl , GetPostData(info));

		Debug.Log("--------------------\n" + PostUrl + "?" + GetPostData(info));

		Debug.Log("----------result----------\n" + result);
		//支付失败
		
		if (result.IndexOf("sign") == -1)
		{
			
			resultData (0, result);
		}
		else
		{
			// Passes this GameObject's name and the method name so the activity can send its
			// result to Mall.AndroidCallBack, which forwards it to callBack.
			GetJO().Call("AliPay", result, obj.name, "AndroidCallBack");
		}
	}

	private static void android_public_pay(GameObject obj, GoodsInfo info)
	{
		GetJO().Call("pay", info.ToString(), obj.name, "AndroidCallBack");
	}

	private static void android_public_callback(string str)
	{
		// The reply text is reported as state 2 without being checked, and Mall shows it as the
		// dialog text.
		resultData (2 , str);
	}

	/// <summary>
	/// The current activity is fetched once and reused for every later call.
	/// </summary>
	private static AndroidJavaObject GetJO()
	{
		if (_jo == null)
		{
			AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.solravan.unity.UnityBaseActivity");
			_jo = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}

		return _jo;
	}

	private static string GetPostData(GoodsInfo info)
	{

		// chargecount is always 1, amount is the item price, and uid comes from the current user.
		return "sortid=" + info.sortid + "&codepayid=" + info.codepayid + "&uid=" + GameMain.CurrentUser.Uid + "&itemid=" + info.itemid + "&chargecount=" + 1 + "&amount=" + info.price + "&systype=android&paytype=" + getAndroidPayType();

	}

	private static void alipayCallBack(string str)
	{
		//正则表达式
		System.Text.RegularExpressions.Regex reg1 = new System.Text.RegularExpressions.Regex("resultStatus={(.*?)};memo");
		System.Text.RegularExpressions.Regex reg2 = new System.Text.RegularExpressions.Regex("memo={(.*?)};result");
		System.Text.RegularExpressions.Regex reg3 = new System.Text.RegularExpressions.Regex("result={(.*?)&sign_type");
		System.Text.RegularExpressions.Regex reg4 = new System.Text.RegularExpressions.Regex("sign=\"(.*?)\"}");
		

		// Each of these takes the first match of its pattern; the status and memo sit inside
		// braces in the reply string.
		string resultStatus = reg1.Matches(str)[0].Groups[1].Value;
		string memo = reg2.Matches(str)[0].Groups[1].Value;
		
		// Any status other than the one compared here is reported as state 0, with "支付失败" used
		// when memo is empty.
		if (!resultStatus.Equals("9000"))
		{
			if (memo.Length == 0)
			{
				memo = "支付失败";
			}
			resultData (0, memo);
		}
		else
		{
			string result = reg3.Matches(str)[0].Groups[1].Value;
			string returnsign = reg4.Matches(str)[0].Groups[1].Value;

			// The signed result is sent back to the server to be checked, and only a reply of
			// exactly "1" counts as success.
			string Url = "systype=android&paytype=alipay&content=" + HttpManager.UrlEncode(result) + "&sign=" + HttpManager.UrlEncode(returnsign);

			Debug.Log(Url);

			string res = HttpManager.Post(CallBackUrl ,Url);
			
			Debug.Log("-------result-----\n" + res);

			if (res.Equals("1"))
			{
				resultData (1, "支付成功");
			}
			else
			{
				resultData (0 , "支付失败");
			}
		}


	}

	private static void resultData (int state , string str)
	{
		if (ResultHandleFun != null)
		{
			ResultHandleFun (state , str);
		}
	}
}
