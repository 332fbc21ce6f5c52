using UnityEngine;

/// <summary>
/// Fades the sprite on gb during its first three seconds.
/// </summary>
public class hide : MonoBehaviour {
    float allTime = 3;
    float durationTime = 0;
    public GameObject gb;
    UISprite peng;

    void Start()
    {
        peng = gb.GetComponent<UISprite>();
    }

    void Update()
    {
        durationTime += Time.deltaTime;

        if (durationTime < allTime && peng != null)
        {
            // The fade is per frame, not per second, so its speed depends on the frame rate.
            peng.alpha -= 0.01f;
        }
    }
}
