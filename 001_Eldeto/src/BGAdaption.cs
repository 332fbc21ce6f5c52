/*
 * Scales the attached object at startup so it covers the screen. The screen's short side is raised
 * to at least 480 and its long side to at least 854, keeping the aspect ratio. The comparison at
 * the end picks which scaled axis goes on x and which on y.
 */
using UnityEngine;

public class BGAdaption : MonoBehaviour 
{
    void Start()
    {
        float barScale = this.transform.localScale.y;
        float initWidth = this.transform.localScale.x;

        float sw = Mathf.Min(Screen.width, Screen.height);
        float sh = Mathf.Max(Screen.width, Screen.height);

        // For example, a 360x640 screen becomes 480x853.3 here, and the next check lifts it to
        // about 480.4x854.
        if (sw < 480) 
        {
            sh = 480.0f / sw * sh;
            sw = 480.0f;
        }
        
        if (sh < 854) 
        {
            sw = 854.0f / sh * sw;
            sh = 854.0f;
        }


        float hscale = sh / initWidth * barScale;
        float wscale = sw / barScale * initWidth;

        // A 480x854 shape gives radio 1 and finalScale 1; wider shapes give radio above 1, which
        // widens originWidth.
        float radio = sw / 480.0f * 854 / sh;

        float originWidth = 480.0f;
        if(radio > 1)
        {
            originWidth *= radio;
        }

        float finalScale = originWidth / sw;

        if (wscale >= sh) 
        {
            transform.localScale = new Vector3(wscale * finalScale, sw * finalScale, 1);
        }
        else 
        {
            transform.localScale = new Vector3(sh * finalScale, hscale * finalScale, 1);
        }
    }
}
