/*
 * Renders one day's cell in a row of login rewards. SetShowStyle stores the DayRewardsInfo,
 * chooses the icon and day sprites from its HasDraw and CanDraw flags, and always passes
 * DrawNumber to SetShowNumber. For a day that can be claimed, it also attaches or reuses a sprite
 * animation on the icon and creates a star effect once, kept in m_Star. SetShowNumber draws the
 * number as one sprite per digit: it grows or shrinks NumSpriteList to the digit count, then
 * centres the digits, so the array always matches the last number shown.
 */
using UnityEngine;
using System;

public class LoginOneDayItem : MonoBehaviour {

	public UISprite IconSprite;

	public UISprite DaySprite;
	/// <summary>
	/// Overwritten on every SetShowStyle call with the info it was given.
	/// </summary>
	public DayRewardsInfo RewardsInfo;

	/// <summary>
	/// HasDraw is checked before CanDraw, so a claimed day never shows the claimable look.
	/// </summary>
	public class DayRewardsInfo
	{
		public int DayIndex;//当前显示的是哪天的内容("1","2",...)
		public bool HasDraw;//当前天的是否已领取
		public bool CanDraw;//是否可以领取
		public int DrawNumber;//领取数量
		public DayRewardsInfo(){}
		public DayRewardsInfo(int dayIndex , bool hasDraw , bool canDraw , int drawNumber)
		{
			this.DayIndex = dayIndex;
			this.HasDraw = hasDraw;
			this.CanDraw = canDraw;
			this.DrawNumber = drawNumber;
		}
	}

	/// <summary>
	/// Its length tracks the digit count of the last number shown, and element 0 is the template
	/// that SetShowNumber clones when more digits are needed.
	/// </summary>
	public UISprite[] NumSpriteList = new UISprite[4];
	/// <summary>
	/// Null until the first claimable SetShowStyle call, so at most one star is created per cell.
	/// </summary>
	private GameObject m_Star;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// When the day is neither claimed nor claimable, DaySprite is left as it was. For DayIndex 3
	/// with CanDraw set, the day sprite becomes "day_3_cur".
	/// </summary>
	public void SetShowStyle(DayRewardsInfo info)
	{
		this.RewardsInfo = info;
		if(info.HasDraw)
		{
			IconSprite.spriteName = "icon_draw_has";
			DaySprite.spriteName = "day_" + info.DayIndex;
			SetShowNumber(info.DrawNumber);
		}
		else
		{
			IconSprite.spriteName = "icon_draw_wait";
			SetShowNumber(info.DrawNumber);
			if(info.CanDraw)
			{
				DaySprite.spriteName = "day_" + info.DayIndex + "_cur";
				// The icon starts on the first frame, and the animation then cycles sprites named
				// with the "anim_icon_" prefix at 15 frames per second.
				IconSprite.spriteName = "anim_icon_1";
				 // The animation component is added once; a later call for the same cell reuses it.
				 UISpriteAnimation anim = IconSprite.gameObject.GetComponent<UISpriteAnimation>();
				if(anim == null)
				{
					anim = IconSprite.gameObject.AddComponent<UISpriteAnimation>();
				}
				anim.framesPerSecond = 15;
				anim.namePrefix = "anim_icon_";

				//生成星星
				if(m_Star == null)
				{
					GameObject prefabStar = Resources.Load("SydazoCommon/Modules/Rewards/Prefabs/StarAnim")as GameObject;
					GameObject star = (GameObject)UnityEngine.Object.Instantiate(prefabStar);
					star.transform.parent = this.transform;
					// Assigning transform.parent keeps the world scale and changes the local
					// scale, so the prefab's local scale is copied back afterwards.
					star.transform.localScale = prefabStar.transform.localScale;
					star.transform.localPosition = new Vector3(0,0,0);
					m_Star = star;
				}


			}
		}
	}

	/// <summary>
	/// 显示Number
	/// </summary>
	public void SetShowNumber(int number)
	{
		// Each character becomes a sprite name, so 120 gives "1", "2", "0".
		char[] arrayNumber = number.ToString().ToCharArray();
		UISprite[] numList = NumSpriteList;
		// With the same digit count, only the sprite names change and the positions from the
		// earlier layout are kept.
		if(arrayNumber.Length == numList.Length)
		{
			for (int i = 0 ; i < arrayNumber.Length ; i++)
			{
				numList[i].spriteName = arrayNumber[i].ToString();
			}
			return;
		}
		else if(arrayNumber.Length < numList.Length)
		{
			// With 4 sprites and the number 25, sprites 2 and 3 are destroyed and the array
			// shrinks to length 2.
			for(int i = arrayNumber.Length ; i < numList.Length ; i++)
			{
				// Extra sprites are destroyed and dropped from NumSpriteList.
				Destroy(numList[i].gameObject);
			}
			System.Array.Resize(ref NumSpriteList, arrayNumber.Length);
			numList = NumSpriteList;
		}
		else
		{
			UISprite[] newArraySprite = new UISprite[arrayNumber.Length];
			for(int i = 0 ; i < numList.Length ; i ++)
			{
				newArraySprite[i] = numList[i];
			}

			for(int i = numList.Length ; i < arrayNumber.Length ; i++)
			{
				// Each extra digit is a copy of the first sprite under the same parent, with a
				// fixed scale of 16 by 25.
				GameObject go = (GameObject)GameObject.Instantiate(numList[0].gameObject);
				go.transform.parent = numList[0].transform.parent;
				go.transform.localScale = new Vector3(16,25,1);
				newArraySprite[i] = go.GetComponent<UISprite>();
			}
			// The larger array replaces NumSpriteList, so the clones are kept for later calls.
			NumSpriteList = numList = newArraySprite;
		}

		float offsetX = 0f;
		float spriteWidth = 16f;
		// With a width of 16, no gap and 3 digits: -(48)/2 + 6 = -18, so the digits sit at x =
		// -18, -2 and 14.
		float beginX = -(spriteWidth * arrayNumber.Length + (arrayNumber.Length - 1) * offsetX) / 2 + 6;
		// The first sprite's depth is reused so that the clones stay on the same layer.
		float posZ = numList[0].transform.localPosition.z;
		for(int i = 0 ; i < arrayNumber.Length ; i ++)
		{
			numList[i].transform.localPosition = new Vector3(beginX, 0, posZ);
			numList[i].spriteName = arrayNumber[i].ToString();
			beginX += (spriteWidth + offsetX);
		}
	}
}
