/*
 * Shows the sibling "boards" object while this object is held down and hides it on release, unless
 * Enable is false.
 */
using UnityEngine;

public class Board : MonoBehaviour {

	private bool enable=true;
	void OnPress(bool isDown)
	{
		if(!enable)
		{
			return;
		}
		GameObject obj=transform.parent.Find("boards").gameObject;
		
		if(isDown)
		{
			obj.SetActive(true);
		}
		else{
			
			obj.SetActive(false);
		}
	}
	
	public bool Enable
	{
		get{ return enable; }
		set{ enable=value; }
	}
	
}
