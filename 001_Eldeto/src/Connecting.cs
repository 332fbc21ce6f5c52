/*
 * Runs once when the scene starts. If the previous scene was one of four login-related scenes, it
 * replaces any RegisterOrModify on this object with a ClickLoginBtn and gives it the two sprites.
 */
using UnityEngine;

public class Connecting : MonoBehaviour {

	public UISprite loginWordSprite;
	public UISprite loadingPic;


	// Use this for initialization
	void Start () {
		DebugManager.Log("Connecting.cs GameMain.LastScenes－－－"+GameMain.LastScenes);
		switch (GameMain.LastScenes) {
			case "StartGame":
			case "JYLogin":
			case "verify":
			case "PhoneNumberLogin":
				RegisterOrModify rom = this.gameObject.GetComponent<RegisterOrModify>();
				if( rom != null)
				{
					Destroy(rom);
				}
					
				ClickLoginBtn clickLoginBtn = this.gameObject.AddComponent<ClickLoginBtn>();
				ClickLoginBtn.loginWordSprite = loginWordSprite;

				clickLoginBtn.loadingPic=loadingPic;
				break;
		} 

    }

	// Update is called once per frame
	void Update () {

	}
}
