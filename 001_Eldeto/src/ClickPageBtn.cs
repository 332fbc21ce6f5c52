/*
 * Forwards a click to the parent's PageCtrl to show page index.
 */
using UnityEngine;

public class ClickPageBtn : MonoBehaviour {
    public int index;
    void OnClick()
    {
        transform.parent.GetComponent<PageCtrl>().ChangePage(index);
    }
	void Start () {
	
	}
	
	void Update () {
	
	}
}
