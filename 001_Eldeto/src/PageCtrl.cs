/*
 * Switches tabs: each child's "show" and "hide" objects make only the selected tab look active,
 * and the Pages entry at the same position is enabled.
 */
using UnityEngine;

public class PageCtrl : MonoBehaviour {
    public int currPageIndex = 0;
    public GameObject[] Pages;
    public void ChangePage(int index)
    {
        // Selecting the current tab does nothing.
        if (index == currPageIndex)
        {
            return;
        }
        Transform child;
        bool isShow = false;
        for (int i = 0; i < transform.childCount; i++)
        {
            isShow = (i == index);
            child = transform.GetChild(i).FindChild("show");
            child.gameObject.SetActive(isShow);
            child = transform.GetChild(i).FindChild("hide");
            child.gameObject.SetActive(!isShow);

            // Pages may be shorter than the child list or hold nulls.
            if (i < Pages.Length && Pages[i] != null)
            {
                Pages[i].SetActive(i == index);
            }
        }
        currPageIndex = index;
    }
	void Start () {
	
	}
	
	void Update () {
	
	}
}
