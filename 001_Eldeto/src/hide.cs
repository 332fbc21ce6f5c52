using UnityEngine;

/// <summary>
/// Fades the sprite on gb during its first three seconds.
/// </summary>
public class hide : MonoBehaviour {
    float allTime = 3;
    float durationTime = 0;
    public GameObject gb;
    UISprite sprite;

    void Start()
    {
        sprite = gb.GetComponent<UISprite>();
    }

    void Update()
    {
        durationTime += Time.deltaTime;

        if (durationTime < allTime && sprite != null)
        {
            // The fade is per second, so the sprite is gone after allTime at any frame rate.
            sprite.alpha -= Time.deltaTime / allTime;
        }
    }
}
