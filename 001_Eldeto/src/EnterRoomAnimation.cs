/*
 * Shows a waiting animation under the Camera object and acts as its timer. Update adds frame time
 * and, once timeOutTime is reached, calls the static handler and destroys the object. That also
 * stops the timer, so the handler fires once. The handler, the limit and the last shown object are
 * static, so only one animation is tracked, and showEnterAnimation destroys the previous one
 * first.
 */
using UnityEngine;

public class EnterRoomAnimation : MonoBehaviour {
	private float elapsedTime = 0;
	private bool startTimer=true;

	public static TimeOut handler;

	public delegate void TimeOut();

	public static float timeOutTime;

	// Use this for initialization
	void Start () {
	}
		// Update is called once per frame
	void Update () {
		
		if (startTimer) {
			elapsedTime += Time.deltaTime;
						
			if (elapsedTime >= timeOutTime) {				
				if (handler != null) {
					handler();
				}
				endAnimation ();
			}
		}
	}

	private static GameObject enterRoomAnimation;

	internal void endAnimation()
	{
		if (gameObject!=null) {
			Destroy (gameObject);
		}
		
		startTimer = false;
	}

	internal static void endTheAnimation()
	{
		if (enterRoomAnimation!=null) {
			Destroy (enterRoomAnimation);
		}
	}

	internal static EnterRoomAnimation showEnterAnimation(float timeOutTimeP,TimeOut timeOutDel)
	{
		if (enterRoomAnimation != null) {
			Destroy(enterRoomAnimation);
		}
		
		GameObject camera = GameObject.Find("Camera");
		GameObject enterRoomAniPrefab = (GameObject)Resources.Load("Prefabs/hall/EnterRoomAni");
		enterRoomAnimation = (GameObject)Instantiate(enterRoomAniPrefab);
		
		enterRoomAnimation.transform.parent = camera.transform;

		// After reparenting, the prefab's scale is restored and the object is placed at local (0,
		// 0, -110) under the camera.
		enterRoomAnimation.transform.localScale = enterRoomAniPrefab.transform.localScale;

		enterRoomAnimation.transform.localPosition = new Vector3(0,0,-110);

		timeOutTime  = timeOutTimeP;

		handler = timeOutDel;
		EnterRoomAnimation enterRoomAnimationScript = enterRoomAnimation.GetComponent<EnterRoomAnimation>();
		enterRoomAnimationScript.startTimer = true;
		
		return enterRoomAnimationScript;
	}

}
