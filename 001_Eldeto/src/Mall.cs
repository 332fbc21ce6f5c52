/*
 * Shows the shop panel. Show instantiates the prefab, Start builds one row per item from a cached
 * XML price list, and buy hands the chosen item to the Android or iOS helper. The list is read
 * from PlayerPrefs if it is there and fetched first otherwise, then fetched again after the rows
 * are built, so changes appear on the next opening. Purchase results come back through
 * MallAndroidHelper.ResultHandleFun into BuyResut. After a buy the panel polls the coin balance
 * about every two seconds to update the money label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.IO.Compression;
using Mono.Xml;
using System.Security;
using Eldeto.Common;

public class Mall : MonoBehaviour {
	
	private const string TAG_LOG = "----------MALL-----------\n";
	
	/// <summary>
	/// PlayerPrefs key under which the last price list that parsed to at least one item is cached;
	/// the XML property URL-escapes it.
	/// </summary>
	private const string TAG_SAVE = "mall_xml";

	//**************external interface*************

	public static string PAY_BASE_URL ="http://account.example/chthnew/phone/";

	public static bool isShow = false;

	public static GameObject self;


    /// <summary>
    /// Set from the root codepayid attribute by ParseXml and copied into each item.
    /// </summary>
    private int codepayid;

	private List<GoodsInfo> GoodsList = new List<GoodsInfo>();
	private GameObject rawGoodsObj;

	//GameObject 值作为索引，对应在XML文件的中位置
	private Dictionary<GameObject, int> GoodsMap = new Dictionary<GameObject, int>();




	private int sortid = base_def.SORT_ID;
	private int gameid =GameMain.GAME_ID;

	void Update ()
	{
		CheckCoin();
	}

	IEnumerator Start ()
	{
		// Escape closes the panel. Returning true stops KeyEvent from passing the key to panels
		// that were opened earlier.
		KeyEvent.Regist (new KeyEvent.ObjectKeyEvent (gameObject, KeyCode.Escape, delegate() {
			OnBack ();
			return true;}));
		// Purchase results from the Android helper go to this panel's BuyResut. The handler is
		// static, so the most recently opened panel receives them.
		MallAndroidHelper.ResultHandleFun = BuyResut;
		self = gameObject;
		DebugManager.Log(TAG_LOG + "start");
		rawGoodsObj = transform.FindChild ("main/goods_panel/raw_goods").gameObject;
		rawGoodsObj.SetActive (false);

		transform.FindChild ("Top/content/money").GetComponent<UILabel> ().text = GameMain.CurrentUser.Coin.ToString ();

		

		// Rows are built only after InitGoods has loaded the list, from the cache or the network.
		yield return StartCoroutine (InitGoods ());
		InitGoodsUi ();
		MallIOSHelper.init ();
		// Fetches the list again so the cache is up to date for the next opening; the rows already
		// built are not rebuilt.
		StartCoroutine (LoadXml ());
	}

	void BuyResut (int state, string msg)
	{
		// state comes from MallAndroidHelper.resultData: 0 means failure, 1 means success, and 2
		// means msg is shown as given.
		switch (state) {
		case 0 : // 支付失败
			Dialog.Show ("充值失败", delegate(bool isOk) {
			}, true);
			break;

		case 1 : // 支付成功
			Dialog.Show ("亲，充值成功！金币稍后到账，请注意查收哦！", delegate(bool isOk) {
			}, true);
			break;
		case 2 : // 领取
				Dialog.Show (msg, delegate(bool isOk) {
			}, true);
			break;
		}
	}

	void OnBack ()
	{
		Close ();
	}

	/// <summary>
	/// Static, so the single open panel can be closed from anywhere; it destroys the object held in
	/// self.
	/// </summary>
	public static void Close ()
	{
		MallIOSHelper.release ();
		Destroy (self);
		isShow = false;
	}

	public static void Show ()
	{
		// isShow prevents a second panel from opening; Close and OnDestroy clear it.
		if (isShow)
			return;
		//打开
		StatisticsUtil.addUIEvent ("mall");
		GameObject pa;
		pa = UICamera.mainCamera.gameObject;
		GameObject go;
		// The prefab is placed under the NGUI main camera at unit scale.
		go = Instantiate (Resources.Load ("WelraTia/Prefabs/Mall", typeof(GameObject))) as GameObject;
		go.transform.parent = pa.transform;
		go.transform.localScale = new Vector3 (1f, 1f, 1f);
		go.transform.localPosition = new Vector3 (0, 0, -200f);
		isShow = true;

	}

	void OnDestroy ()
	{
		isShow = false;
	}

	public string XML {
		get {
			// A missing key gives an empty string, which InitGoods treats as having no cache.
			return WWW.UnEscapeURL (PlayerPrefs.GetString (TAG_SAVE, string.Empty));
		}
		
		set {
			PlayerPrefs.SetString (TAG_SAVE, WWW.EscapeURL (value));
		}
	}
	
	IEnumerator InitGoods ()
	{
		// Only the first opening waits on the network; later openings parse the cached copy.
		if (XML.Equals (string.Empty)) {
			DebugManager.Log (TAG_LOG + "first load xml");
			yield return StartCoroutine (LoadXml ());
		}
		
		GoodsList = ParseXml (XML);
	}
	
	IEnumerator LoadXml ()
	{
		// The query carries sortid and gameid, then the platform and pay type. Platforms other
		// than Android and iPhone ask as iOS with a fixed pay type.
		string Url = PAY_BASE_URL+"chargeinfo.aspx?sortid=" + sortid + "&gameid=" + gameid;
		if (Application.platform == RuntimePlatform.Android) {
			Url = Url + "&systype=android&paytype=" + MallAndroidHelper.getAndroidPayType ();
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Url = Url + "&systype=ios&paytype=" + MallIOSHelper.GetPayType ();
		}
		else {
			Url += "&systype=ios&paytype=alipay"; // PC端当成IOS处理
		}

		// On Android, a pay type other than the three listed in checkNewUrl replaces the whole
		// address with one on a different host.
		Url = checkNewUrl (Url);
			
		DebugManager.Log (TAG_LOG, Url);
		string xml = string.Empty;
		WWW www = new WWW (Url);
		yield return www;
		// On a network error xml stays empty, so ParseXml returns no items and the cached copy is
		// kept.
		if (www.error == null) {
			xml = www.text;
			DebugManager.Log (TAG_LOG + "from www xml=" + xml);
		} else {
			DebugManager.Log (TAG_LOG + "load xml error:error=" + www.error);
		}
		List<GoodsInfo> list = ParseXml (xml);
		// The cache is overwritten only by a reply that yields at least one item.
		if (list.Count > 0) {
			XML = xml;
		}
	}

	private string checkNewUrl(string Url){
		if (Application.platform == RuntimePlatform.Android) {
			string payType = MallAndroidHelper.getAndroidPayType ();
			bool isNormalPayType = payType.Equals ("alipay") ||
								   payType.Equals ("mobilemm") ||
								   payType.Equals ("anzhi");
			if (!isNormalPayType)
			{
				return "http://mpay.example/pay/chargeinfo.aspx?systype=android&paytype="+ payType +"&gameid=" + gameid;
			}
		}

		return Url;
	}
	
	private List<GoodsInfo> ParseXml (string xml)
	{
		List<GoodsInfo> list = new List<GoodsInfo> ();
		// Text without codepayid is rejected before parsing, which also covers the empty string
		// left by a failed download.
		if (!xml.Contains ("codepayid")) {
			DebugManager.LogErr (TAG_LOG + "xml not find codepayid ，not parse！");
				
			return list;
		}
		try {
			SecurityParser spa = new SecurityParser ();
			spa.LoadXml (xml);
			SecurityElement se = spa.ToXml ();
			// This local gameid, read from the root attribute, hides the field and is the value
			// each item receives.
			int gameid = int.Parse (se.Attributes ["gameid"].ToString ());
			codepayid = int.Parse (se.Attributes ["codepayid"].ToString ());
			int count = se.Children.Count;
			for (int i = 0; i < count; i++) {
				GoodsInfo goodsInfo = new GoodsInfo ();
				SecurityElement child = (SecurityElement)se.Children [i];
				goodsInfo.uid = GameMain.CurrentUser.Uid;
				goodsInfo.sortid = sortid;
				goodsInfo.codepayid = codepayid;
				goodsInfo.gameid = gameid;
				goodsInfo.itemid = int.Parse (child.Attributes ["itemid"].ToString ());
				goodsInfo.name = child.Attributes ["name"].ToString ();
				goodsInfo.price = int.Parse (child.Attributes ["price"].ToString ());
				goodsInfo.hot = child.Attributes ["hot"].ToString ().Equals ("1");
				goodsInfo.rate = child.Attributes ["rate"].ToString ();
				goodsInfo.count = int.Parse (child.Attributes ["count"].ToString ());
				if (child.Attributes.ContainsKey ("expand")) {
					goodsInfo.subinfo = child.Attributes ["expand"].ToString ();
				}
				list.Add (goodsInfo);
			}
		} catch {
			DebugManager.LogErr (TAG_LOG + "xml 解析异常");
		}
		
		return list;
	}
	
	void InitGoodsUi ()
	{
		foreach (GoodsInfo goodsInfo in GoodsList) {
			var go = Instantiate (rawGoodsObj) as GameObject;
			go.transform.FindChild ("number").GetComponent<UILabel> ().text = goodsInfo.name;
			go.transform.FindChild ("info").GetComponent<UILabel> ().text = goodsInfo.rate;
			// Picks one of four coin images from price/10, limited to 0..3. For example, a price
			// of 5 gives money_1, 25 gives money_3 and 80 gives money_4.
			int imgNum = goodsInfo.price/10;
			if (goodsInfo.price < 10)
				imgNum = 0;
			if (imgNum > 3)
				imgNum = 3;
			go.transform.FindChild ("gold").GetComponent<UISprite> ().spriteName = "money_" + (imgNum+1);
			
			//Hot
			go.transform.FindChild ("price/hot").gameObject.SetActive (goodsInfo.hot);
			//Price
			Transform p1 = go.transform.FindChild ("price/p1");
			Transform p2 = go.transform.FindChild ("price/p2");
			Transform p3 = go.transform.FindChild ("price/p3");
			// The price is drawn with three digit sprites. Small prices are padded to three digits
			// and the unused leading sprites are hidden: 6 becomes 116 with only p3 showing 6, and
			// 45 becomes 145 with p2 and p3 showing 4 and 5.
			int priceResult = goodsInfo.price;
			if (goodsInfo.price < 10) {
				p1.gameObject.SetActive (false);
				p2.gameObject.SetActive (false);
				priceResult += 10;
			}
			if (goodsInfo.price < 100) {
				p1.gameObject.SetActive (false);
				priceResult += 100;
			}
			p1.GetComponent<UISprite> ().spriteName = priceResult.ToString () [0].ToString ();
			p2.GetComponent<UISprite> ().spriteName = priceResult.ToString () [1].ToString ();
			p3.GetComponent<UISprite> ().spriteName = priceResult.ToString () [2].ToString ();
			
			go.transform.parent = rawGoodsObj.transform.parent;
			go.transform.localScale = new Vector3 (1f, 1f, 1f);
			Vector3 po = rawGoodsObj.transform.localPosition;
			int index = GoodsList.IndexOf (goodsInfo);
			// Each row sits 85 units below the previous one, starting at the hidden template's
			// position.
			po.y -= index * 85;
			go.transform.localPosition = po;
			// Maps each row to its list index so buy can find the item for a clicked row.
			GoodsMap.Add (go, index);
			go.SetActive (true);
		}
		
		// Adds a collider sized to the goods panel's widgets so the panel can receive touch input.
		NGUITools.AddWidgetCollider (transform.FindChild ("main/goods_panel").gameObject);
		
		if (GoodsList.Count > 0) {
			gameObject.transform.FindChild ("tip").gameObject.SetActive (false);
		}
	}
	
	private void buy (GameObject obj)
	{
		// Visitors, and users with no HasModifyInitialPW value, must fill in their info first;
		// confirming the dialog loads the RegisterInfo scene.
		if (GameMain.IsVisitor () || string.IsNullOrEmpty (GameMain.HasModifyInitialPW)) {
			Dialog.show (GameMain.Get ("mall_notallow"), delegate(bool isOk) {
				if (isOk) {
					GameMain.readyToModifyInfoScene ();
					GameMain.LoadAppScenes ("RegisterInfo");
				} else {
				}
			}, null, "btn_fillinfo_right", "btn_go_on", true);
			return;
		}
		// Setting a non-zero start time turns on coin polling in CheckCoin.
		_CheckCoin [0] = DateTime.Now.Ticks;
		// obj is a child of a goods row, so its parent is the GameObject that InitGoodsUi used as
		// the GoodsMap key.
		GoodsInfo goodsInfo = GoodsList [GoodsMap [obj.transform.parent.gameObject]];
		if (Application.platform == RuntimePlatform.Android) {
			MallAndroidHelper.buy (this.gameObject,goodsInfo);
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			DebugManager.Log ("----ios--mall---info=" + goodsInfo.ToString ());
			MallIOSHelper.buy (goodsInfo);
		}
		
		
		
	}


	/// <summary>
	/// The Java side calls this by name; MallAndroidHelper gives it this object's name and
	/// "AndroidCallBack".
	/// </summary>
	void AndroidCallBack (string str)
	{
		MallAndroidHelper.callBack (str);
	}

	#region  ---------------- check coin  -----------------
	//check coin
	private long[] _CheckCoin=new long[4]{0,0,20000000,0};

	private void CheckCoin(){
		if(_CheckCoin[0]==0){
						return;
				}
		// Once a buy has happened, this requests the balance from the server each time more than
		// two seconds have passed since the last request or reply.
		if(DateTime.Now.Ticks-_CheckCoin[1]>_CheckCoin[2]){
			_CheckCoin[1]=DateTime.Now.Ticks;
			HallModule.Singleton.SendGetJettonMoney();
			MsgHandler _hanlder=delegate(byte idMain, byte idSub, object obj) {
				if (obj is Eldeto.Common.WPServer_Res_JettonMoney) {
					_CheckCoin[1]=DateTime.Now.Ticks;
					WPServer_Res_JettonMoney result=(WPServer_Res_JettonMoney)obj;
					if(result.iRes==0){
						transform.FindChild ("Top/content/money").GetComponent<UILabel> ().text = GameMain.CurrentUser.Coin.ToString ();
					}
					return true;
				}
				return false;
			};
			// A new handler is built on each poll, but only the first one is registered. On a
			// JettonMoney reply with iRes 0 it rewrites the label from GameMain.CurrentUser.Coin,
			// and it marks the message as handled.
			if(_CheckCoin[3]==0){
				_CheckCoin[3]=1;
				HallModule.Singleton.RegisterMsgHandler(_hanlder, null, false);
			}
		}
	}
	#endregion
}
