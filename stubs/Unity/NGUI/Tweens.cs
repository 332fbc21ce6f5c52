// Stand-in for NGUI 2's tweens: they run linearly from `from` to `to` over `duration` (after `delay`),
// then call callWhenFinished on eventReceiver (Style.Once) or keep going (Loop / PingPong).
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public enum Style { Once, Loop, PingPong }

    float mTime;
    bool mForward = true;

    /// <summary>
    /// Nothing reads method, so every tween here runs linearly; NGUI shapes the factor with the
    /// chosen ease or bounce curve.
    /// </summary>
    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public GameObject eventReceiver;
    public string callWhenFinished;

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>() ?? go.AddComponent<T>();
        comp.duration = duration;
        comp.mTime = 0f;
        comp.mForward = true;
        comp.enabled = true;
        if (duration <= 0f)
        {
            comp.Sample(1f);
            comp.enabled = false;
        }
        return comp;
    }

    public void Reset()
    {
        mTime = 0f;
        Sample(mForward ? 0f : 1f);
    }

    /// <summary>
    /// mTime is kept, so a finished Once tween played again snaps to its end on the next frame;
    /// NGUI plays on from the tween's current point.
    /// </summary>
    public void Play(bool forward)
    {
        mForward = forward;
        enabled = true;
    }

    void Update()
    {
        mTime += Time.deltaTime;
        float t = duration > 0f ? (mTime - delay) / duration : 1f;
        if (t < 0f)
            return;
        if (style == Style.Once && t >= 1f)
        {
            Sample(mForward ? 1f : 0f);
            enabled = false;
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, this);
            return;
        }
        t = t % (style == Style.PingPong ? 2f : 1f);
        if (t > 1f)
            t = 2f - t;
        Sample(mForward ? t : 1f - t);
    }

    protected abstract void Sample(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
        comp.from = go.transform.localPosition;
        comp.to = pos;
        if (duration <= 0f)
            go.transform.localPosition = pos;
        return comp;
    }

    protected override void Sample(float factor)
    {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = new Vector3(1, 1, 1);
    public Vector3 to = new Vector3(1, 1, 1);

    protected override void Sample(float factor)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }
}
