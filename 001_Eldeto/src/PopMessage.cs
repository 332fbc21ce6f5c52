/*
 * Slides a message panel down from y 31 to y −36, holds it for 5 s, slides it back up and then
 * destroys it. startCome sets up the inward tween and marks come. On the first TweenStop, come is
 * cleared and the hold timer starts. Update then reverses the tween, and the next TweenStop, with
 * come now false, destroys the object.
 */
using UnityEngine;


public class PopMessage : MonoBehaviour
{
    private const int height = 62;
    private const int x = 0;
    private const int yFrom = 31;
    private const int yTo = -36;

    private const int z = -100;

    public bool come;

    private float holdTime;
    private bool startTimer;

    void Start()
    {

    }


    void Update()
    {
        if (startTimer)
        {
            holdTime += Time.deltaTime;
            if (holdTime >= 5f)
            {
                TweenPosition tween = this.GetComponent<TweenPosition>();


                tween.from = new Vector3(x, yTo, z);

                tween.to = new Vector3(x, yFrom, z);


                DebugManager.Log("PopMessageprint Update tweenPosition.to  ");
                tween.Reset();
                tween.Play(true);
                startTimer = false;
            }
        }
    }

    void TweenStop()
    {
        DebugManager.Log("PopMessageprint TweenStop " + come);
        if (come)
        {
            startTimer = true;
            come = false;
        }
        else
        {
            GameObject.Destroy(this.gameObject);
        }
    }

    internal void startCome()
    {
        come = true;
        TweenPosition tween = this.GetComponent<TweenPosition>();

        tween.from = new Vector3(x, yFrom, z);
        tween.to = new Vector3(x, yTo, z);
    }
}
