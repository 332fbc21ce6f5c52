/*
 * Drives one shared turn clock that counts down whole seconds and points an arrow at the seat
 * whose turn it is. ShowClock creates the clock prefab on first use, then reuses it for each turn:
 * it sets the start time, the arrow orientation and the label reset flag. Update on that instance
 * lowers the count once per accumulated second and plays a tick sound in the last seconds of the
 * local player's turn. CloseClock hides the object and clears the static showing flag, which stops
 * the countdown until the next ShowClock.
 */
using UnityEngine;
using Eldeto.Game.MaJiang.Base;
public class Clock : MonoBehaviour
{
    public const byte ARROW_UP = 0;//对方
    public const byte ARROW_DOWN = 1;
    public const byte ARROW_LEFT = 2;
    public const byte ARROW_RIGHT = 3;

    //设置箭头的位置
    private static Vector3 Vector3_Up = new Vector3(-1f, 36f, 0f);
    private static Vector3 Vector3_Down = new Vector3(-2, -36f, 0f);
    private static Vector3 Vector3_Left = new Vector3(-36f, 0f, 0f);
    private static Vector3 Vector3_Right = new Vector3(36f, 0f, 0f);

    /// <summary>
    /// Length of one countdown step in seconds.
    /// </summary>
    private const float SECONDS_PER_STEP = 1;

    public UILabel u_Time_Label;
    private float durationTime = 0;
    private int currentTime;
    public AudioSource Audio = null;

    /// <summary>
    /// Cleared by ShowClock so the next Update writes the new start time to the label before any
    /// step is counted.
    /// </summary>
    private bool isShowClockMaxTime = false;

    /// <summary>
    /// These static fields are shared by every Clock, and the countdown only runs while isShowing
    /// is true.
    /// </summary>
    private static bool isShowing = false;
    private static GameObject Clock_Obj = null;
    private static Orientation arrow_orientation = Eldeto.Game.MaJiang.Base.Orientation.Self;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (isShowing)
        {
            if (!isShowClockMaxTime)
            {
                isShowClockMaxTime = true;
                u_Time_Label.text = currentTime.ToString();
            }

            durationTime += Time.deltaTime;
            // The timer goes back to 0 rather than keeping the extra fraction, so each step lasts
            // at least one second of frame time.
            if (durationTime >= SECONDS_PER_STEP)
            {
                durationTime = 0;
                if (currentTime > 0)
                {
					// Only on the local player's turn: a step that starts at 6, 5, 4, 3, 2 or 1
					// plays the sound, so a 10 second turn ticks six times before reaching 0.
					if(arrow_orientation == Orientation.Self && currentTime <= 6 && currentTime > 0)
					{
						PlayClockSound(true);
					}
					currentTime--;
                    u_Time_Label.text = currentTime.ToString();
                }
                else
                {
                    // At 0 the label stays at "0" until ShowClock or CloseClock is called.
                    currentTime = 0;
                    u_Time_Label.text = "0";
                }
            }
        }
    }

    /// <summary>
    /// 播放计时器声音
    /// </summary>
    /// <param name="last"></param>
    public void PlayClockSound(bool last)
    {
		if (Audio != null)
		{
			// Any sound still playing on the stored source is stopped first, so ticks never
			// overlap.
			Audio.Stop();
		}
		string audioPath = string.Empty;
		if (last)
		{
			audioPath = "9-0-0-1";
		}
		else {
			audioPath = "9-0-0-0";
		}
		Audio = SoundManager.Play(audioPath, SoundType.EFFECT);
    }

    public static void ShowClock(SitDirection direct, int time)
    {
        if (Clock_Obj == null)
        {
            Clock_Obj = Instantiate(Resources.Load("Prefabs/Clock", typeof(GameObject))) as GameObject;
            Clock_Obj.transform.parent = UICamera.mainCamera.transform;
            Clock_Obj.transform.localPosition = new Vector3(0, 0, -3);
            Clock_Obj.transform.localScale = new Vector3(1, 1, 1);
        }
        Clock_Obj.SetActive(true);
        // The server seat is turned into an orientation relative to the local player; it picks
        // both the arrow's placement and its sprite.
        arrow_orientation = GamingData.translateTheDir(direct);
        Clock_Obj.GetComponent<Clock>().currentTime = time;
        Clock_Obj.GetComponent<Clock>().isShowClockMaxTime = false;
        //显示方向箭头 		
        GameObject arrow = Clock_Obj.transform.Find("arrow").gameObject;
        UISprite arrow_sprite = arrow.GetComponent<UISprite>();
        if (arrow != null && arrow_sprite != null)
        {
            switch (arrow_orientation)
            {
                case Orientation.Self: //下   
                    arrow.transform.localPosition = Vector3_Down;
                    arrow_sprite.spriteName = "arrow_down";
                    break;
                case Orientation.Against: //上 
                    arrow.transform.localPosition = Vector3_Up;
                    arrow_sprite.spriteName = "arrow_up";
                    break;
                case Orientation.Left:  //左
                    arrow.transform.localPosition = Vector3_Left;
                    arrow_sprite.spriteName = "arrow_left";
                    break;
                case Orientation.Right: //右
                    arrow.transform.localPosition = Vector3_Right;
                    arrow_sprite.spriteName = "arrow_right";
                    break;
            }
            // Resizes the sprite to its native pixel size after the sprite name changes.
            arrow_sprite.MakePixelPerfect();
        }

        isShowing = true;
    }

    /// <summary>
    /// The object is deactivated but kept, so the next ShowClock reuses it.
    /// </summary>
    public static void CloseClock()
    {
        if (Clock_Obj != null)
        {
            Clock_Obj.SetActive(false);
            isShowing = false;
        }
    }
}
