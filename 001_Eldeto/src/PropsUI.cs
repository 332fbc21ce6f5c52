/*
 * Runs the item mall window, which has a purchase tab and a pack tab. Show creates the mall prefab
 * under the UI camera and registers Escape to destroy it; it returns early while PropsObj is set.
 * Start, a coroutine, caches the two row templates and builds pack rows from Props.MyProps. It
 * then waits for the product XML (read from PlayerPrefs, or downloaded if none is saved), builds
 * the product rows, and starts another download to refresh the saved XML. The static state is
 * shared with the static entry points reLoadPack and handleMsg, which return at once while
 * PropsObj is null.
 */
using System.Net.Sockets;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using UnityEngine;
using Mono.Xml;
using Eldeto.Common;
using CallBack = PropsDialogCall;
using System.Security.Cryptography;
using HOSTNAME = System.String;
using PORT = System.UInt16;


/// <summary>
/// 道具商城UI控制
/// </summary>
class PropsUI : MonoBehaviour
{
	private const string TAG="----------PropsUI-----------";
	private const string LOCALE_TAG="props_xml";

	/// <summary>
	/// Base of the charge-info request that LoadXml builds.
	/// </summary>
	public static string BASE_URL="https://mpay.example/pay/";
	private static int gameid= GameMain.GAME_ID;
	private static int uid=0;
	private static int tab = 1;//0：默认；1：购买；2：包裹
	private static GameObject PropsObj = null;
	private static GameObject TPropsItem = null;
	private static GameObject TPackItem = null;
	/// <summary>
	/// Maps each product row to its index in PropsList, so buy can find the product behind a
	/// clicked button.
	/// </summary>
	private Dictionary<GameObject, int> PropsListMap = new Dictionary<GameObject, int>();
	/// <summary>
	/// Maps each pack row to the ItemData it shows. UseButClick reads it, and reLoadPack clears and
	/// refills it.
	/// </summary>
	private Dictionary<GameObject, ItemData> PackListMap = new Dictionary<GameObject, ItemData>();
	private static List<PropsInfo> PropsList = new List<PropsInfo> ();
	
	/// <summary>
	/// 调用此方法显示商城
	/// </summary>
	/// <param name="uid">User identifier.</param>
	public static void Show(int gid, int uid,int tab)
	{
		// PropsObj is only set in Start, so this guard works once a window has started.
		if(PropsUI.PropsObj!=null)return;

		gameid = gid;
		PropsUI.uid = uid;
		UnityEngine.GameObject mall = (GameObject)Instantiate(Resources.Load("SydazoCommon/Modules/Props/Prefabs/Props", typeof(GameObject)));		
		mall.transform.parent = UICamera.mainCamera.transform;
		mall.transform.localScale = new Vector3(1, 1, 1);
		mall.transform.localPosition = new Vector3(0, 0, -200);
		PropsUI.tab = tab;

		KeyEvent.Regist(new KeyEvent.ObjectKeyEvent(){
			obj=mall,
			code=KeyCode.Escape,
			handle=delegate() {
				Destroy(mall);
				return true;
			}
		});
	}

	private IEnumerator Start() 
	{
		if(tab == 2)
		{
			this.OnTabClick(this.gameObject.transform.FindChild("Top/tab/pack").gameObject);
		}
		// Payment results from the Android helper are routed to BuyResut on this instance.
		MallAndroidHelper.ResultHandleFun = BuyResut;
		PropsObj = this.gameObject;
		Props.Log(TAG, "start");
		TPropsItem = transform.FindChild("props/props_panel/props_item").gameObject;
		TPropsItem.SetActive(false); 
		TPackItem = transform.FindChild("pack/props_panel/props_item").gameObject;
		TPackItem.SetActive(false);
		InitPackList ();
		// Start waits here, so PropsList is filled before InitPropsListUI builds rows. The later
		// LoadXml only updates the saved XML, and the rows shown now are not rebuilt.
		yield return StartCoroutine (InitProps ());
		InitPropsListUI ();
		MallIOSHelper.init();
		StartCoroutine (LoadXml ());

	}
	private void BuyResut(int state, string msg)
	{
		// State 2 shows the helper's own message, and other state values show nothing.
		switch (state)
		{
		case 0://支付失败
			Props.dialog(PropsDialogType.ShowMsg,"支付失败",null);
			break;
		case 1://支付成功
			Props.dialog(PropsDialogType.ShowMsg,"亲，支付成功！道具稍后到账，请注意查收哦！",null);
			break;
		case 2://支付处理中
			Props.dialog(PropsDialogType.ShowMsg,msg,null);
			break;
		}
	}
	/// <summary>
	/// 获取保存在本地xml
	/// </summary>
	/// <value>The XM.</value>
	private string XML
	{
		get
		{

			// The value is stored URL-escaped, so it is unescaped on read. A missing key gives an
			// empty string, which InitProps treats as nothing saved.
			return WWW.UnEscapeURL(PlayerPrefs.GetString(LOCALE_TAG, string.Empty));
		}
		set
		{
			PlayerPrefs.SetString(LOCALE_TAG, WWW.EscapeURL(value));
		}
	}
	/// <summary>
	/// 加载道具xml（本地、服务器）
	/// </summary>
	/// <returns>The xml.</returns>
	private IEnumerator LoadXml()
	{

		// The query carries the game id, then systype and paytype by platform. Platforms other
		// than Android and iPhone request as ios with alipay.
		string Url = BASE_URL + "chargeinfo.aspx?&protype=2&gameid="+gameid;

		if(Application.platform == RuntimePlatform.Android)
		{
			Url += "&systype=android&paytype=" + MallAndroidHelper.getAndroidPayType();
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Url += "&systype=ios&paytype=" + MallIOSHelper.GetPayType();
		}
		else
		{
			Url += "&systype=ios&paytype=alipay";
		}

		string xml = string.Empty;
		Props.Log(TAG,Url);
		WWW www = new WWW(Url);
		yield return www;
		// On error xml stays empty, ParseXml returns an empty list, and the saved copy is left
		// unchanged.
		if(www.error == null)
		{
			xml = www.text;
			Props.Log(TAG,"from www xml=" + xml);
		}
		else
		{
			Props.Log(TAG,"load xml error:error=" + www.error);
		}
		List<PropsInfo> ret = ParseXml (xml);
		// Only text that parses to at least one product is saved, so a failed or empty download
		// keeps the previous copy.
		if(ret.Count>0)
		{
			XML = xml;
		}
	}
	
	/// <summary>
	/// Parses the xml.
	/// </summary>
	/// <returns>The xml.</returns>
	/// <param name="xml">Xml.</param>
	private List<PropsInfo> ParseXml(string xml)
	{
		List<PropsInfo> ret = new List<PropsInfo> ();
		// Text without "itemid", including an empty string, is rejected before the parser is
		// created.
		if(!xml.Contains("itemid"))
		{
			Props.Log(TAG,"xml not find itemid ，not parse！");
			return ret;
		}
		//XML格式：<list><item itemid="1001" props="1" name="测试道具1" price="20" count="200"/>
			//	<item itemid="1002" props="2" name="测试道具2" price="30" count="300"/><item........//list>
		try
		{
			SecurityParser securityParser = new SecurityParser();
			securityParser.LoadXml(xml);
			SecurityElement sep = securityParser.ToXml();
			// Each child of the root is one product. A missing itemid, props, name, price or count
			// attribute, or a value that is not a number, throws. The catch then logs it and
			// returns the products parsed so far.
			int count = sep.Children.Count;
			for (int i = 0; i < count;i++)
			{
				PropsInfo p = new PropsInfo();
				SecurityElement el = (SecurityElement)sep.Children[i];
				p.uid=uid;
				p.itemid = int.Parse( el.Attributes["itemid"].ToString());
				p.propsid = int.Parse( el.Attributes["props"].ToString());
				p.name = el.Attributes["name"].ToString();
				p.price = int.Parse( el.Attributes["price"].ToString());
				p.count = int.Parse( el.Attributes["count"].ToString());
				if(el.Attributes.ContainsKey("expand")){
					p.subinfo = el.Attributes["expand"].ToString();

				}
				ret.Add(p);
			}
		}
		catch
		{
			Props.Log(TAG,"xml 解析异常");
		}
		return ret;
	}
	/// <summary>
	/// 加载道具列表
	/// </summary>
	/// <returns>The props.</returns>
	private IEnumerator InitProps()
	{
		// A download happens only when nothing is saved; otherwise the saved copy is parsed
		// without waiting.
		if(XML.Equals(string.Empty))
		{
			DebugManager.Log("----------PropsUI-----------first load xml");
			yield return StartCoroutine(LoadXml());
		}
		// After a first download that yielded no products, XML is still empty, so PropsList
		// becomes empty.
		PropsList = ParseXml (XML);
	}

	private void InitPackList()
	{
		List<ItemData> items = Props.MyProps;
		foreach(ItemData item in items)
		{
			GameObject g = Instantiate(TPackItem) as GameObject;
			UISprite iconSprite = g.transform.FindChild("icon").GetComponent<UISprite>();
			iconSprite.spriteName =  "icon_props"+GetIcon(item.iItemID);
			iconSprite.MakePixelPerfect();
			UISprite propsNameSprite = g.transform.FindChild("label").GetComponent<UISprite>();
			propsNameSprite.spriteName =  "label_props"+GetIcon(item.iItemID);
			propsNameSprite.MakePixelPerfect();

			GameObject iconnum = g.transform.FindChild("num").gameObject;
			GameObject numicon = g.transform.FindChild("icon_num").gameObject;
			// The count label and its icon appear only for item ids above 1.
			if(item.iItemID > 1)
			{
				iconnum.GetComponent<UILabel>().text=item.iItemNum.ToString();
			}
			else
			{
				iconnum.SetActive(false);
				numicon.SetActive(false);
			}
			GameObject iconuse= g.transform.FindChild("use").gameObject;
			GameObject iconendtime = g.transform.FindChild("time_out").gameObject;
			// With iSta 0 the use button shows; otherwise it is hidden and the remaining time,
			// read as seconds, is shown in the largest whole unit. 90000 gives 1 day, 7200 gives 2
			// hours, and 59 shows the expired text.
			if(item.iSta==0)
			{
				iconendtime.SetActive(false);
			}
			else
			{
				iconuse.SetActive(false);
				string time="[ca9378]剩余有效期:[ffdd75]";
				int day=item.iExpireTime/86400;
				int hour=item.iExpireTime/3600;
				int min=item.iExpireTime/60;
				if(day>0)
				{
					time+=day+"天";
				}
				else if(hour>0)
				{
					time+=hour+"小时";
				}
				else if(min>0)
				{
					time+=min+"分";
				}
				else 
				{
					time+="已过期";
				}
				iconendtime.GetComponent<UILabel>().text=time;
			}
			g.transform.parent = TPackItem.transform.parent;
			g.transform.localScale = new Vector3(1, 1, 1);
			Vector3 v = TPackItem.transform.localPosition;
			int pos = items.IndexOf(item);
			// Rows stack down from the template by 85 units per index, so index 2 sits at the
			// template's y minus 170.
			v.y -= (pos * 85);
			g.transform.localPosition = v;
			
			PackListMap.Add(g, item);
			g.SetActive(true);	
		}
		NGUITools.AddWidgetCollider(transform.FindChild("pack/props_panel").gameObject);
	}
	/// <summary>
	/// 重新加载包裹
	/// </summary>
	public static void reLoadPack()
	{
		// Called by the bag update handler after Props.MyProps changes.
		if(PropsObj == null)return;
		PropsUI ui = PropsObj.GetComponent<PropsUI>();
		// The old rows are destroyed and dropped from PackListMap before InitPackList rebuilds it.
		foreach(GameObject obj in ui.PackListMap.Keys)
		{
			Destroy(obj);
		}
		ui.PackListMap.Clear();

		ui.InitPackList();

	}
	/// <summary>
	/// 使用按钮
	/// </summary>
	/// <param name="obj">Object.</param>
	private void UseButClick(GameObject obj)
	{
		// The clicked button's parent is the row key in PackListMap.
		ItemData item = PackListMap[obj.transform.parent.gameObject];

		// The dialog reads the name from Props.ItemList, so the item config must contain this id.
		// The request is sent only on confirm, with both parameters 0.
		Props.dialog(PropsDialogType.UseConfirm,"确定要使用“"+Props.ItemList[item.iItemID].ItemName+"”道具吗？",delegate(bool state){
			if(state){
				Props.Log(TAG,"use+"+Props.ItemList[item.iItemID].ItemName);
				PropsMsgSend.SEND_MSG_USE_ITEM_REQ(item.iItemID,0,0);
			}
		});
	}

	/// <summary>
	/// 初始化道具列表UI
	/// </summary>
	private void InitPropsListUI()
	{
		foreach(PropsInfo item in PropsList)
		{
			GameObject g = Instantiate(TPropsItem) as GameObject;
			UISprite iconSprite = g.transform.FindChild("icon").GetComponent<UISprite>();

			iconSprite.spriteName =  "icon_props"+GetIcon(item.propsid);
			iconSprite.MakePixelPerfect();

			UISprite propsNameSprite = g.transform.FindChild("label").GetComponent<UISprite>();

			propsNameSprite.spriteName =  "label_props"+GetIcon(item.propsid);
			propsNameSprite.MakePixelPerfect();

			Transform price = 		g.transform.FindChild("price/p1");
			Transform priceten = 	g.transform.FindChild("price/p2");
			Transform priceunit = 	g.transform.FindChild("price/p3");
			// The price is drawn as hundreds, tens and units sprites. Below 10, the first two are
			// hidden and pr gains 110; below 100, the hundreds sprite is hidden and pr gains 100.
			// A price of 7 becomes 117, so only "7" shows; a price of 45 becomes 145 and shows "4"
			// and "5".
			int pr = item.price;
			if(item.price<10)
			{
				price.gameObject.SetActive(false);
				priceten.gameObject.SetActive(false);
				pr+=10;
			}
			if(item.price<100)
			{
				price.gameObject.SetActive(false);
				pr+=100;
			}
			price.GetComponent<UISprite>().spriteName=pr.ToString()[0].ToString();
			priceten.GetComponent<UISprite>().spriteName=pr.ToString()[1].ToString();
			priceunit.GetComponent<UISprite>().spriteName=pr.ToString()[2].ToString();

			g.transform.parent = TPropsItem.transform.parent;
			g.transform.localScale = new Vector3(1, 1, 1);
			Vector3 v = TPropsItem.transform.localPosition;
			int pos = PropsList.IndexOf(item);
			v.y -= (pos * 85);
			g.transform.localPosition = v;
			
			PropsListMap.Add(g, pos);
			g.SetActive(true);	
		}
		NGUITools.AddWidgetCollider(transform.FindChild("props/props_panel").gameObject);
		// The tip under the list is hidden once there is at least one product.
		if(PropsList.Count>0)
		{
			transform.FindChild("props/tip").gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// 购买入口
	/// </summary>
    /// <param name="obj">Object.</param>
	private void buy(GameObject obj)
	{
		int p = this.PropsListMap[obj.transform.parent.gameObject];
		PropsInfo info = PropsList[p];
		// After confirm, Android gets this window's object along with the product, iPhone gets
		// only the product, and other platforms do nothing.
		Props.dialog(PropsDialogType.BuyConfirm,"你想以￥"+info.price+"的价格购买“"+info.name+"”吗？",delegate(bool state){
			if(state){
				Props.Log(TAG,"buy info=" + info.ToString());
				if (Application.platform == RuntimePlatform.Android) 
				{
					MallAndroidHelper.buy(this.gameObject, info);
				}
				else if (Application.platform == RuntimePlatform.IPhonePlayer) 
				{
					MallIOSHelper.buy(info);
				}
			}
		});
		return;
	}

	/// <summary>
	/// android 回调
	/// </summary>
	/// <param name="str">String.</param> 
	private void AndroidCallBack(string str)
	{
		// The raw string is forwarded to the helper without being parsed here.
		MallAndroidHelper.callBack(str);
	}
	
	/// <summary>
	/// 返回操作
	/// </summary>
	private void OnBack()
	{
		Destroy(this.gameObject);
	}
	/// <summary>
	/// 顶部按钮切换购买和使用仓库
	/// </summary>
	/// <param name="obj">Object.</param>
	private void OnTabClick(GameObject obj)
	{
		// A click on "pack" shows the pack panel; any other name shows the product panel. The
		// selected tab uses the "_up" sprite.
		SetTabState("pack",obj.name.Equals("pack"));	
		SetTabState("props",obj.name.Equals("props"));	
		transform.FindChild("props").gameObject.SetActive(!obj.name.Equals("pack"));
		transform.FindChild("pack").gameObject.SetActive(obj.name.Equals("pack"));
		NGUITools.AddWidgetCollider(transform.FindChild("props/props_panel").gameObject);
		NGUITools.AddWidgetCollider(transform.FindChild("pack/props_panel").gameObject);
	}
	private void SetTabState(string name, bool state)
	{
		UISprite s = transform.FindChild("Top/tab/"+name).GetComponent<UISprite>();
		s.spriteName = "but_"+name+(state?"_up":"_down");
	}
	
	/// <summary>
	/// 根据ID显示相应图片
	/// </summary>
	/// <param name="itemid">Itemid.</param>
	private int GetIcon(int itemid)
	{
			// Returns the id unchanged, so id 3 gives sprite names "icon_props3" and
			// "label_props3".
			return itemid;
	}
	public static void handleMsg(object obj)
	{
		if(PropsObj==null)return;
		Type type = obj.GetType();
		if(type == typeof(WPServer_UseItemResp))
		{
			// Only a nonzero result shows a dialog. On success the pack refresh comes from the bag
			// update message.
			if(((WPServer_UseItemResp)obj).iResult!=0)
			{
				Props.dialog(PropsDialogType.ShowMsg,"道具使用失败!",null);
			}
		}
	}

}
