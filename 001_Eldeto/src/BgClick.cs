using UnityEngine;

/// <summary>
/// 处理场景中背景 关闭窗口的功能
/// </summary>
public class BgClick : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
    void OnClick()
    {
        // All background-close behavior is in GameUtil.BgClick.
        GameUtil.BgClick();
    }
}
