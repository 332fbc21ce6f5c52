/*
 * Plays a one-shot coin sprite animation and then removes it: showAni loads the prefab and places
 * it under the "main" object. Update waits for its UISpriteAnimation to stop, then clears the
 * sprite and destroys the object.
 */
using UnityEngine;

public class MoneyAni : MonoBehaviour
{
    float delayTime = 0.0f;
    bool startTimer = false;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        UISpriteAnimation ani = GetComponent<UISpriteAnimation>();
        if (ani != null && ani.isPlaying == false)
        {
            Destroy(ani);
            UISprite sprite = GetComponent<UISprite>();
            sprite.spriteName = string.Empty;
            startTimer = true;
        }
        if (startTimer)
        {
            delayTime += Time.deltaTime;
            // delayTime starts at 0 and only grows, so this check passes on the first timed frame;
            // the object is destroyed on the frame the animation ends.
            if (delayTime >= 0f)
            {
                Destroy(gameObject);
                startTimer = false;
                delayTime = 0f;
            }
        }
    }

    internal static void showAni()
    {
        GameObject camera = GameObject.Find("main");
        GameObject prafabIcon = (GameObject)Resources.Load("WelraTia/Modules/Tasks/Prefabs/MoneyAni");
        GameObject ani = (GameObject)GameObject.Instantiate(prafabIcon);

        ani.transform.parent = camera.transform;
        ani.transform.localScale = prafabIcon.transform.localScale;
        ani.transform.localPosition = new Vector3(0, 0, -20);
    }
}
