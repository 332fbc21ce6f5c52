// Stand-in for NGUI 2's widgets and UI components: they hold what they show; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public float alpha { get; set; } = 1f;
    public Color color { get; set; }
    public int depth { get; set; }
    public Transform cachedTransform { get { return transform; } }
    /// <summary>
    /// pivotOffset and relativeSize are fixed at zero and (1, 1) here, whereas NGUI works them out
    /// from the widget's pivot and content.
    /// </summary>
    public Vector2 pivotOffset { get { return new Vector2(); } }
    public Vector2 relativeSize { get { return new Vector2(1f, 1f); } }

    /// <summary>
    /// This does nothing here; NGUI's version snaps the widget's position and scale to whole
    /// pixels.
    /// </summary>
    public void MakePixelPerfect()
    {
    }
}

public class UILabel : UIWidget
{
    string mText = "";

    public string text { get { return mText; } set { mText = value ?? ""; } }
    public int lineWidth { get; set; } = 300;
    public int maxLineCount { get; set; }

    public UIFont font { get { return Resources.Load("Fonts/Default", typeof(UIFont)) as UIFont; } }

    public void MakePositionPerfect()
    {
    }
}

public class UISprite : UIWidget
{
    public UIAtlas atlas { get; set; }
    public string spriteName { get; set; }
}

public class UIAtlas : MonoBehaviour
{
}

public class UIFont : MonoBehaviour
{
    public enum SymbolStyle { None, Uncolored, Colored }

    public int horizontalSpacing { get { return 0; } }
    public int verticalSpacing { get { return 0; } }

    /// <summary>Size in font-size units: a wide (CJK) character is 1 wide, any other 0.5; one line is 1 high.</summary>
    public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
    {
        float width = 0f;
        foreach (char c in text ?? "")
            width += c > 0x2E7F ? 1f : 0.5f;
        return new Vector2(width, 1f);
    }
}

public class UIInput : MonoBehaviour
{
    string mText = "";

    public UILabel label;
    public int maxChars;
    public bool isPassword;

    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? "";
            UpdateLabel();
        }
    }

    public void UpdateLabel()
    {
        if (label != null)
            label.text = isPassword ? new string('*', mText.Length) : mText;
    }
}

public class UICheckbox : MonoBehaviour
{
    bool mChecked, mStarted;

    public bool startsChecked;
    /// <summary>Checkboxes sharing this root act as radio buttons (set by the scene).</summary>
    public Transform radioButtonRoot;

    public bool isChecked
    {
        get { return mChecked; }
        set
        {
            if (radioButtonRoot == null || value || !mStarted)
                Set(value);
        }
    }

    void Start()
    {
        mStarted = true;
        Set(startsChecked);
    }

    void OnClick()
    {
        if (enabled)
            isChecked = !isChecked;
    }

    /// <summary>
    /// Only the state and the radio siblings change here; NGUI's checkbox also fades its
    /// checkSprite and sends functionName to its eventReceiver.
    /// </summary>
    void Set(bool state)
    {
        if (!mStarted)
            startsChecked = state;
        mChecked = state;
        if (state && radioButtonRoot != null)
            foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>())
                if (cb != this && cb.radioButtonRoot == radioButtonRoot)
                    cb.Set(false);
    }
}

public class UISlider : MonoBehaviour
{
    public float sliderValue { get; set; } = 1f;
}

public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;

    /// <summary>
    /// Only the normal sprite is set, and only on enable; NGUI's image button also swaps to
    /// hoverSprite and pressedSprite on hover and press.
    /// </summary>
    void OnEnable()
    {
        if (target != null && !string.IsNullOrEmpty(normalSprite))
            target.spriteName = normalSprite;
    }
}

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None, HardClip, AlphaClip, SoftClip }
}

public class UIPanel : MonoBehaviour
{
    public UIDrawCall.Clipping clipping { get { return UIDrawCall.Clipping.None; } }
    public Vector4 clipRange { get { return new Vector4(); } }
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

    public static List<UIRoot> list = new List<UIRoot>();

    public Scaling scalingStyle = Scaling.FixedSize;
    public int manualHeight = 480;

    void OnEnable()
    {
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }
}

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
    }

    public static Camera currentCamera;
    public static MouseOrTouch currentTouch = new MouseOrTouch();

    /// <summary>The camera of the scene's first UICamera (the scene's first camera when none).</summary>
    public static Camera mainCamera
    {
        get
        {
            UICamera ui = Object.FindObjectOfType(typeof(UICamera)) as UICamera;
            Camera cam = ui != null ? ui.gameObject.FindComponent(typeof(Camera)) as Camera : null;
            return cam ?? Camera.main;
        }
    }
}

/// <summary>A tap (OnClick) on the object sends functionName to target (itself when none), with the tapped object.</summary>
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        if (enabled && !string.IsNullOrEmpty(functionName))
            (target ?? gameObject).SendMessage(functionName, gameObject);
    }
}

/// <summary>Plays namePrefix's frames (a fixed count, as the atlas is absent) at framesPerSecond; stops at the end unless loop.</summary>
public class UISpriteAnimation : MonoBehaviour
{
    const int Frames = 6;
    float mTime;
    bool mActive = true;

    public int framesPerSecond { get; set; } = 30;
    public string namePrefix { get; set; } = "";
    public bool loop { get; set; }
    public bool isPlaying { get { return mActive; } }

    void Update()
    {
        if (!mActive || framesPerSecond <= 0)
            return;
        mTime += Time.deltaTime;
        if (!loop && mTime * framesPerSecond >= Frames)
            mActive = false;
    }
}
