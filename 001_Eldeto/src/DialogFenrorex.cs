/*
 * Builds modal dialogs from prefabs loaded through Resources and keeps at most one on screen,
 * tracked by the static Obj reference and isShow flag. Each Show variant returns early while a
 * live dialog is open, then instantiates its prefab and hands the ClickDelegate to the new
 * instance's component. It sizes the background to the message through adjustStringLengthShow,
 * parents the dialog under the UI camera and, in most variants, starts a 0.2-second grow tween.
 * DoSure and DoCancel close the dialog first and only then invoke the callback with true or false.
 */
using UnityEngine;

public class DialogFenrorex : MonoBehaviour
{
    /// <summary>
    /// Receives true from DoSure and false from DoCancel.
    /// </summary>
    public delegate void ClickDelegate(bool isOK);
	
	/// <summary>
	/// States for the Update timer; Dialog_State 0 means idle, and neither case in Update handles
	/// it.
	/// </summary>
	private const int State_start = 1;
	private const int State_end = 2;
    /// <summary>
    /// Static and shared by every instance; together with a live Obj it makes new Show calls return
    /// early.
    /// </summary>
    private static bool isShow = false;
	private UILabel u_PromptLabel;
	private string PromptMessage;
	
	/// <summary>
	/// Static, so every dialog instance's Update reads and resets the same state.
	/// </summary>
	private static int  Dialog_State = 0;
	/// <summary>
	/// Seconds spent in State_start, counted per instance up to EndTime.
	/// </summary>
	private float duringTime =0;
	
	/// <summary>
	/// Used both as the scale tween length and as the State_start duration.
	/// </summary>
	private static float EndTime = 0.2f;
	
	private static float edgeDistance = 20;//文字到背景的边距
	
	/// <summary>
	/// The one live dialog; static so the static CloseDialog can destroy it from any caller.
	/// </summary>
	private static GameObject Obj;
	
	/// <summary>
	/// Assigned on the freshly instantiated prefab's component by the Show variants that take a
	/// target.
	/// </summary>
	public ClickDelegate clickBtn;
	
	/// <summary>
	/// Copies PromptMessage into the label only when a label reference has been set.
	/// </summary>
	void Start()
	{
		if (u_PromptLabel != null)
		{
			u_PromptLabel.text = PromptMessage;
		}
	}
	
	/// <summary>
	/// Clearing isShow lets the next Show call build a dialog even while Obj still exists.
	/// </summary>
	void resetData()
	{
		isShow = false;
		Dialog_State = 0;
	}

    /// <summary>
    /// Closing before the callback leaves isShow false, so the callback can open another dialog
    /// right away.
    /// </summary>
    public void DoCancel()
    {
		CloseDialog();
		if (clickBtn != null)
		{
			clickBtn (false);
		}
    }

    public void DoSure()
    {
		CloseDialog();
        if (clickBtn != null)
        {
            clickBtn(true);
        }
    }
	
	/// <summary>
	/// Destroys whatever dialog Obj holds, whichever instance calls it, and plays the close sound.
	/// Destroy is deferred to the end of the frame, so resetting isShow is what lets a Show in the
	/// same frame proceed.
	/// </summary>
	public static void CloseDialog()
	{
		isShow = false;
		Destroy(Obj);
        SoundManager.Play("11-0-0-11", SoundType.EFFECT);
	}
	
	/// <summary>
	/// Same as CloseDialog without the sound effect.
	/// </summary>
	public void CloseDialog1()
	{
		isShow = false;
		Destroy(Obj);
	}

    /// <summary>
    /// Uses the prefab's own button sprites and never replaces an open dialog.
    /// </summary>
    public static void Show(string msg, ClickDelegate target, bool isOK)
    {
        Show(msg, target, isOK, false, null, null);
    }

    /// <summary>
    /// With showLatest the open dialog is destroyed and replaced; otherwise the call does nothing
    /// while one is showing. If Obj is already destroyed, a stale isShow does not block it.
    /// </summary>
    public static void Show(string msg, ClickDelegate target, bool isOK, bool showLatest, string btnPicStr1, string btnPicStr2)
    {
        if (showLatest)
        {
            Destroy(Obj);
        }
        else if (isShow && Obj != null)
        {
            return;
        }

        isShow = true;

        //依据要求决定创建哪种dialog
        if (isOK)
        {
            // isOK picks the single-button prefab; false picks the two-button one.
            Obj = Instantiate(Resources.Load("SydazoCommon/Prefabs/Dialog_OK", typeof(GameObject))) as GameObject;
        }
        else
        {
            Obj = Instantiate(Resources.Load("SydazoCommon/Prefabs/Dialog", typeof(GameObject))) as GameObject;
        }

        // A failed load leaves isShow true, but Obj is null, so the next Show call still passes
        // the guard.
        if (Obj == null)
            return;

        DialogFenrorex scrip = Obj.GetComponent<DialogFenrorex> ();
		scrip.clickBtn = target;
		
		// Sizes the background for 16 characters per line.
		adjustStringLengthShow(msg,16);


        // Custom sprites apply only to the two-button prefab, and an empty name keeps the prefab's
        // sprite. Hover and pressed use name + "_pressed", e.g. "ok" becomes "ok_pressed".
        if (!isOK)
        {
            GameObject btn1 = Obj.transform.Find("ConfirmBtn").gameObject;
            if (btn1 != null && !string.IsNullOrEmpty(btnPicStr1))
            {
                btn1.GetComponent<UIImageButton>().normalSprite = btnPicStr1;
                btn1.GetComponent<UIImageButton>().hoverSprite = btnPicStr1 + "_pressed";
                btn1.GetComponent<UIImageButton>().pressedSprite = btnPicStr1 + "_pressed";
                btn1.GetComponent<UIImageButton>().target.MakePixelPerfect();
                btn1.GetComponent<UIImageButton>().target.spriteName = btnPicStr1;
            }

            GameObject btn2 = Obj.transform.Find("UnConfirmBtn").gameObject;
            if (btn2 != null && !string.IsNullOrEmpty(btnPicStr2))
            {
                btn2.GetComponent<UIImageButton>().normalSprite = btnPicStr2;
                btn2.GetComponent<UIImageButton>().hoverSprite = btnPicStr2 + "_pressed";
                btn2.GetComponent<UIImageButton>().pressedSprite = btnPicStr2 + "_pressed";
                btn2.GetComponent<UIImageButton>().target.MakePixelPerfect();
                btn2.GetComponent<UIImageButton>().target.spriteName = btnPicStr2;
            }
        }

        // Setting transform.parent keeps world scale, so local position and scale are rewritten
        // afterwards to centre the dialog at z -280 under the camera.
        Obj.transform.parent = UICamera.mainCamera.transform;
        Obj.transform.localPosition = new Vector3(0f, 0f, -280f);
        Obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        // Grows the dialog linearly from half size to full size over EndTime.
        TweenScale ts = UITweener.Begin<TweenScale>(Obj, EndTime);
        ts.from = new Vector3(0.5f, 0.5f, 1f);
        ts.to = new Vector3(1f, 1f, 1f);
		ts.method = UITweener.Method.Linear;
    }
	
	/// <summary>
	/// Single-button dialog with no callback assigned, so its button only closes it. Returns null
	/// when another dialog is open or the prefab fails to load.
	/// </summary>
	public static GameObject ShowOnlyMessage(string msg)
    {
        if (isShow && Obj != null)
        {
            return null;
        }

        isShow = true;
		
       
        Obj = Instantiate(Resources.Load("SydazoCommon/Prefabs/Dialog_OK", typeof(GameObject))) as GameObject;

        if (Obj == null)
            return null;
		adjustStringLengthShow(msg,16);
		
        Obj.transform.parent = UICamera.mainCamera.transform;
        Obj.transform.localPosition = new Vector3(0f, 0f, -280f);
        Obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        TweenScale ts = UITweener.Begin<TweenScale>(Obj, EndTime);
        ts.from = new Vector3(0.5f, 0.5f, 1f);
        ts.to = new Vector3(1f, 1f, 1f);
		ts.method = UITweener.Method.Linear;

        return Obj;
    }

    /// <summary>
    /// Single-button dialog whose button label sprite is switched to "word_leave"; returns null
    /// under the same conditions as ShowOnlyMessage.
    /// </summary>
    public static GameObject ShowLeave(string msg, ClickDelegate target)
    {
        if (isShow && Obj != null)
        {
            return null;
        }

        isShow = true;

        //依据要求决定创建哪种dialog
        Obj = Instantiate(Resources.Load("SydazoCommon/Prefabs/Dialog_OK", typeof(GameObject))) as GameObject;

        if (Obj == null)
            return null;

        DialogFenrorex scrip = Obj.GetComponent<DialogFenrorex> ();
		scrip.clickBtn = target;
		
		adjustStringLengthShow(msg,16);

        UISprite sprite = Obj.transform.Find("ConfirmBtn").Find("word").gameObject.GetComponent<UISprite>();
        sprite.spriteName = "word_leave";
		
        Obj.transform.parent = UICamera.mainCamera.transform;
        Obj.transform.localPosition = new Vector3(0f, 0f, -280f);
        Obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        TweenScale ts = UITweener.Begin<TweenScale>(Obj, EndTime);
        ts.from = new Vector3(0.5f, 0.5f, 1f);
        ts.to = new Vector3(1f, 1f, 1f);
        ts.method = UITweener.Method.Linear;

        return Obj;
    }

    /// <summary>
    /// Form-style dialog with an optional title and two relabelled buttons. Unlike the other
    /// variant, the sprite names are applied even when empty.
    /// </summary>
    public static void Show(string msg, ClickDelegate target, string title, string btn_pic_words, string btn_pic_words_Left, bool isFillInfoBtnRight)
    {
        if (isShow && Obj != null)
        {
            return;
        }

        isShow = true;

        Obj = Instantiate(Resources.Load("SydazoCommon/Prefabs/Dialog_FillInfo", typeof(GameObject))) as GameObject;

        if (Obj == null)
            return;

        DialogFenrorex scrip = Obj.GetComponent<DialogFenrorex>();
        scrip.clickBtn = target;

        adjustStringLengthShow(msg, 16);

        GameObject titleLabel = Obj.transform.Find("Label_title").gameObject;
        if (titleLabel != null)
        {
            // An empty title hides the title label instead of showing blank text.
            if (!string.IsNullOrEmpty(title))
            {
                titleLabel.GetComponent<UILabel>().text = title;
            }
            else
            {
                titleLabel.SetActive(false);
            }
        }

        GameObject btn = Obj.transform.Find("ConfirmBtn").gameObject;

        if (btn != null)
        {
            btn.GetComponent<UIImageButton>().normalSprite = btn_pic_words;
            btn.GetComponent<UIImageButton>().hoverSprite = btn_pic_words + "_pressed";
            btn.GetComponent<UIImageButton>().pressedSprite = btn_pic_words + "_pressed";
            btn.GetComponent<UIImageButton>().target.MakePixelPerfect();
            btn.GetComponent<UIImageButton>().target.spriteName = btn_pic_words;
        }

        Vector3 left_pos = btn.transform.localPosition;
        GameObject btn_left = Obj.transform.Find("QuitAppBtn").gameObject;
        if (btn_left != null)
        {
            btn_left.GetComponent<UIImageButton>().normalSprite = btn_pic_words_Left;
            btn_left.GetComponent<UIImageButton>().hoverSprite = btn_pic_words_Left + "_pressed";
            btn_left.GetComponent<UIImageButton>().pressedSprite = btn_pic_words_Left + "_pressed";
            btn_left.GetComponent<UIImageButton>().target.MakePixelPerfect();
            btn_left.GetComponent<UIImageButton>().target.spriteName = btn_pic_words_Left;
        }
        Vector3 right_pos = btn_left.transform.localPosition;

        // Swaps the two buttons: ConfirmBtn takes QuitAppBtn's position and QuitAppBtn takes
        // ConfirmBtn's original one.
        if (isFillInfoBtnRight)
        {
            btn.transform.localPosition = right_pos;
            btn_left.transform.localPosition = left_pos;
        }

        Obj.transform.parent = UICamera.mainCamera.transform;
        Obj.transform.localPosition = new Vector3(0f, 0f, -280f);
        Obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        TweenScale ts = UITweener.Begin<TweenScale>(Obj, EndTime);
        ts.from = new Vector3(0.5f, 0.5f, 1f);
        ts.to = new Vector3(1f, 1f, 1f);
        ts.method = UITweener.Method.Linear;
    }
	
	/// <summary>
	/// Connecting dialog without a tween, sized for 10 characters per line. While any dialog is
	/// open it returns that dialog instead of null, which may be a different kind.
	/// </summary>
	public static GameObject Show(string msg, ClickDelegate target)
    {
        if (isShow && Obj != null)
        {
            return Obj;
        }

        isShow = true;

        //依据要求决定创建哪种dialog
        Obj = Instantiate(Resources.Load("SydazoCommon/Prefabs/DialogConnecting", typeof(GameObject))) as GameObject;

        if (Obj == null)
            return null;
		
		DialogFenrorex scrip = Obj.GetComponent<DialogFenrorex> ();
		scrip.clickBtn = target;
		
		adjustStringLengthShow(msg,10);
		
        Obj.transform.parent = UICamera.mainCamera.transform;
        Obj.transform.localPosition = new Vector3(0f, 0f, -280f);
        Obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        return Obj;
    }
	
	/// <summary>
	/// Result dialog sized for 14 characters per line that shows "true_pic" or "error_pic"
	/// depending on success.
	/// </summary>
	public static void showResult(string msg, ClickDelegate target, bool success)
    {
        if (isShow && Obj != null)
        {
            return;
        }

        isShow = true;
		
		
        //依据要求决定创建哪种dialog
        Obj = Instantiate(Resources.Load("SydazoCommon/Prefabs/Dialog_Result", typeof(GameObject))) as GameObject;

        if (Obj == null)
            return;

        DialogFenrorex scrip = Obj.GetComponent<DialogFenrorex> ();
		scrip.clickBtn = target;
		
		adjustStringLengthShow(msg,14);
		
		GameObject object_pic = Obj.transform.Find("Result_pic").gameObject;
        if(object_pic != null)
		{
            object_pic.GetComponent<UISprite>().spriteName = success ? "true_pic" : "error_pic";
            object_pic.GetComponent<UISprite>().MakePixelPerfect();
		}
        Obj.transform.parent = UICamera.mainCamera.transform;
        Obj.transform.localPosition = new Vector3(0f, 0f, -280f);
        Obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        TweenScale ts = UITweener.Begin<TweenScale>(Obj, EndTime);
        ts.from = new Vector3(0.5f, 0.5f, 1f);
        ts.to = new Vector3(1f, 1f, 1f);
		ts.method = UITweener.Method.Linear;
    }

	/// <summary>
	/// Sizes the current Obj's background and label from the label's x scale (the character size,
	/// truncated to int) and a per-line character count. Example with scale 24, spacing 2 and 16
	/// per line: width = 26*16 + 40 + 24 = 480, and lineWidth = 384.
	/// </summary>
	private static void adjustStringLengthShow(string msg,int strLengthPerLine)
	{
        GameObject bigBg = Obj.transform.Find("big_bg").gameObject;
        GameObject object_prompt = Obj.transform.Find("Label_prompt").gameObject;
        UILabel uiLabel_prompt = null;
        UISprite bigBgSprite = null;
		if(object_prompt != null && bigBg != null)
		{
			object_prompt.GetComponent<UILabel>().text = msg;
			uiLabel_prompt = object_prompt.GetComponent<UILabel>();

            int scale = 0;
            if (uiLabel_prompt != null)
            {
                scale = (int)uiLabel_prompt.transform.localScale.x;
            }

            bigBgSprite = bigBg.GetComponent<UISprite>();
            if (bigBgSprite != null)
            {
                Vector3 bigBgLocalScale = bigBgSprite.transform.localScale;
                bigBgSprite.transform.localScale =
                    new Vector3((scale + uiLabel_prompt.font.horizontalSpacing) * strLengthPerLine + (int)(edgeDistance * 2) + scale,
                        bigBgLocalScale.y, bigBgLocalScale.z);

                //设置行宽
                uiLabel_prompt.lineWidth = scale * strLengthPerLine;


                 // A message whose length leaves one character over a full line (e.g. 17) and fits
                 // within maxLineCount lines plus one gets one extra character of width. That is
                 // 480 + 26 = 506 wide with lineWidth 410, so it does not wrap.
                 if (uiLabel_prompt.text.Length % strLengthPerLine == 1 && msg.Length <= uiLabel_prompt.maxLineCount * strLengthPerLine + 1)
                {
                    //正好满行时会换行 所以增加一个字的宽度
                    bigBgSprite.transform.localScale = new Vector3(
                        bigBgSprite.transform.localScale.x + scale + uiLabel_prompt.font.horizontalSpacing,
                       bigBgLocalScale.y,
                        bigBgLocalScale.z);
                    uiLabel_prompt.lineWidth = uiLabel_prompt.lineWidth + scale + uiLabel_prompt.font.horizontalSpacing;
                }

                //设置高度
                if (msg.Length > uiLabel_prompt.maxLineCount * strLengthPerLine)
                {
                    bigBgLocalScale = bigBgSprite.transform.localScale;
                    int res = msg.Length % strLengthPerLine;
                    int org_linesCount = uiLabel_prompt.maxLineCount;
                    uiLabel_prompt.maxLineCount = res == 0 ? msg.Length / strLengthPerLine : msg.Length / strLengthPerLine + 1;
                    int add_linesCount = uiLabel_prompt.maxLineCount - org_linesCount;
                    //最大不超过6行
                    add_linesCount = (uiLabel_prompt.maxLineCount > 6) ? (6 - org_linesCount) : add_linesCount;
                    uiLabel_prompt.maxLineCount = org_linesCount + add_linesCount;

                    bigBgSprite.transform.localScale = new Vector3(
                        bigBgLocalScale.x,
                        bigBgLocalScale.y + (scale + uiLabel_prompt.font.verticalSpacing) * add_linesCount,
                        bigBgLocalScale.z);
                }
                // Runs only if the first widening was skipped, because lineWidth is still the base
                // value. E.g. 49 chars with 2 max lines exceeds 33, yet 49 % 16 == 1, so it widens
                // here.
                if (uiLabel_prompt.text.Length % strLengthPerLine == 1 && uiLabel_prompt.lineWidth == scale * strLengthPerLine)
                {
                    //正好满行时会换行 所以增加一个字的宽度
                    bigBgLocalScale = bigBgSprite.transform.localScale;
                    bigBgSprite.transform.localScale = new Vector3(
                        bigBgLocalScale.x + scale + uiLabel_prompt.font.horizontalSpacing,
                       bigBgLocalScale.y,
                        bigBgLocalScale.z);
                    uiLabel_prompt.lineWidth = uiLabel_prompt.lineWidth + scale + uiLabel_prompt.font.horizontalSpacing;
                }
            }
		}
	}
	
	private void Test()
	{
		Debug.Log("Test");
	}
	
	/// <summary>
	/// State_start counts deltaTime up to EndTime and then moves to State_end, which clears isShow
	/// and returns Dialog_State to 0.
	/// </summary>
	void Update()
	{
		switch(Dialog_State)
		{
			case State_start :{
				if(duringTime < EndTime)
				{
					duringTime += Time.deltaTime;
				}
				else
				{
					Dialog_State = State_end;
				}
				break;
			}
			case State_end :{
				Debug.Log("obj " + Obj);
				resetData();
				break;
			}
				
		}
	}

}
