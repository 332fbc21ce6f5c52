/*
 * Shows the final die face once the roll animation ends, then hands control to the next step.
 * diceNumber picks the face from spriteName by position, so 2 gives "d2". Three seconds after the
 * face appears, the object is destroyed, the tile wall is hidden and DiceUtil.handler runs if it
 * is set.
 */
using System;
using UnityEngine;

public class DiceAnimation : MonoBehaviour {
    
    float diceTime = 0;
	bool startTimer = false;
	public string[] spriteName = new string[]{"d1", "d2", "d3", "d4", "d5", "d6"};
	public int diceNumber = 2;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		UISpriteAnimation sprita = GetComponent<UISpriteAnimation>();
		
		if (sprita != null && !sprita.isPlaying) {
			
			Destroy(sprita);
			
			UISprite sp = GetComponent<UISprite>();
			DebugManager.Log("@@@@dev@@@@     DiceAnimation " + sp);
            // diceNumber must be between 1 and the length of spriteName.
            print(spriteName[diceNumber-1]);
			sp.spriteName = spriteName[diceNumber-1];
            if ("dfl".Equals(spriteName[diceNumber - 1]))
            {
                sp.spriteName = "d5";
            }
			startTimer = true;
		}
		
		if(startTimer){
			diceTime += Time.deltaTime;
			if(diceTime >= 3){
				Destroy(gameObject);
                DiceUtil.HidePaiQiang();
				if (DiceUtil.handler != null)
				{
					DiceUtil.handler();
				}
			}
		}
	}
}
