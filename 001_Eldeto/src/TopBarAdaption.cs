/*
 * Stretches the bar's x scale to the screen width, never below GameMain.SCREEN_WIDTH, keeping its
 * y scale and setting z to 1.
 */
using UnityEngine;

public class TopBarAdaption : MonoBehaviour {
	// Use this for initialization
	void Start () {
		float scaleY=transform.localScale.y;
		if (Screen.width < GameMain.SCREEN_WIDTH) {
			transform.localScale = new Vector3 (GameMain.SCREEN_WIDTH, scaleY, 1);
		} else {
			transform.localScale = new Vector3 (Screen.width, scaleY, 1);
		}
		
	}
}
