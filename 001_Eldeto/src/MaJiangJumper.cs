/// <summary>
/// 这个类将会取导出Ngui中的麻将Sprite，然后让麻将跳动
/// </summary>

using UnityEngine;

public class MaJiangJumper : MonoBehaviour
{
	
	private UISprite[] m_SpriteList;
	/// <summary>
	/// Seconds between starting one tile's jump and starting the next.
	/// </summary>
	private float m_TimeGap = 0.15f;
	private int m_Index = 0;
	private float m_TimeSpan = 0f;
	/// <summary>
	/// Set once every sprite has started jumping, or when no sprites were found; after that
	/// TweenOneMaJiangSprite does nothing.
	/// </summary>
	bool m_HasSpriteFinish = false;




	// Use this for initialization
	void Start()
	{
		InitJumpSpriteList();
	}
	
	// Update is called once per frame
	void Update()
	{
		TweenOneMaJiangSprite();
	}

	int CompareSpriteName(UISprite a , UISprite b)
	{
		return string.Compare(a.spriteName , b.spriteName);
	}
	/// <summary>
	/// 去到麻将的Sprite列表
	/// </summary>
	void InitJumpSpriteList()
	{
		m_SpriteList = this.GetComponentsInChildren<UISprite>();

		if (m_SpriteList == null || m_SpriteList.Length == 0)
		{
			Debug.Log("not get majiang sprite");
			m_HasSpriteFinish = true;
			return;
		}

		// Sorting by spriteName makes the tiles jump in the order of their sprite names rather
		// than their order in the hierarchy.
		System.Array.Sort(m_SpriteList, CompareSpriteName);

	}

	/// <summary>
	/// 将动画一个一个的执行
	/// </summary>
	void TweenOneMaJiangSprite()
	{
		if (m_HasSpriteFinish)
			return;
		

		//这是时间间隔
		m_TimeSpan += Time.deltaTime;

		//这是设定的时间间隔
		if (m_TimeSpan < m_TimeGap)
			return;

		//重新回0
		m_TimeSpan = 0f;
		//Jump的高度为麻将高度的4/5
		float DeltaY = m_SpriteList[0].transform.localScale.y / 5 * 4;

		// For example, if the first sprite has a localScale.y of 50, DeltaY is 40, so each tile
		// rises 40 units above where it currently sits.
		Vector3 spriteLocalPosition = m_SpriteList[m_Index].transform.localPosition;

		Vector3 spriteTargetPosition = new Vector3(spriteLocalPosition.x, spriteLocalPosition.y + DeltaY, spriteLocalPosition.z);
		
		TweenPosition t = TweenPosition.Begin(m_SpriteList[m_Index].gameObject, 1f, spriteTargetPosition);
		
		// PingPong keeps each tile bouncing up and back until StopTween disables it. The 1f passed
		// to Begin is replaced by the 0.45 seconds set below.
		t.style = UITweener.Style.PingPong;
		
		t.duration = 0.45f;
		
		m_Index += 1;
		
		if (m_Index >= m_SpriteList.Length)
		{
			m_HasSpriteFinish = true;
		}
	}

	public void StopTween()
	{
		for(int index = 0 ; index < m_SpriteList.Length ; index ++ )
		{
			TweenPosition t = m_SpriteList[index].gameObject.GetComponent<TweenPosition>() ;
			if(t == null)
			{
				continue ; 
			}

			// from holds the position the tween started at, so this puts the tile back where it
			// rested.
			Vector3 target = t.from ;
			t.enabled = false;
			m_SpriteList[index].transform.localPosition = target ;

		}

		
	}
}
