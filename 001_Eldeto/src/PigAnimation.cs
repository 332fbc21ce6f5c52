/*
 * TweenStop either freezes the pig on the static "pig_horn" sprite or destroys the whole object,
 * depending on come. In the first case it removes the sprite animation before setting the name, so
 * the animation cannot replace it.
 */
using UnityEngine;


public class PigAnimation : MonoBehaviour
{
    public bool come;

    void Start()
    {
      
    }


    void Update()
    {

    }

    void TweenStop()
    {
        UISpriteAnimation sa = this.GetComponent<UISpriteAnimation>();
        UISprite us= this.GetComponent<UISprite>();

        if (come)
        {
            GameObject.Destroy(sa);
            us.spriteName = "pig_horn";
            us.MakePixelPerfect();
        }
        else
        {
            GameObject.Destroy(this.gameObject);
        }
    }

}
