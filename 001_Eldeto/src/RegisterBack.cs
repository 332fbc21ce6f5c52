/*
 * Button handler that clears Register.isFromConnecting and then opens the hall scene.
 */
using UnityEngine;
using Eldeto.Common;

public class RegisterBack : MonoBehaviour
{

	void OnClick()
	{
		Register.isFromConnecting = false;
		GameMain.LoadAppScenes("hall");
	}
}
