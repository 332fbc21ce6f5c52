/*
 * Shows a single pop-up text message: each call destroys the previous one, instantiates the
 * PopMessage prefab under the PopMsgPanel object at a fixed position, sets its label and starts
 * its PopMessage component. The message's tween calls TweenStop on it when done. ini destroys
 * whatever message is showing.
 */
using UnityEngine;

public class PopMessageUtil
{
    public PopMessageUtil()
    {
    }

    private static GameObject popMessageObject;

    public static void ini()
    {
        UnityEngine.Object.Destroy(popMessageObject);
    }

    public static void showPopMessage(string message, GameObject rootPanel)
    {
        UnityEngine.Object.Destroy(popMessageObject);
        GameObject rootPage = GameObject.Find("PopMsgPanel");
        GameObject popMessageRes = (GameObject)Resources.Load("Prefabs/Game/PopMessage");
        popMessageObject = (GameObject)UnityEngine.Object.Instantiate(popMessageRes);
        popMessageObject.transform.parent = rootPage.transform;
        popMessageObject.transform.localScale = popMessageRes.transform.localScale;
        popMessageObject.transform.localPosition = new Vector3(30, 30, -100);
        Transform labelTransform = popMessageObject.transform.Find("Label");
        UILabel label = labelTransform.GetComponent<UILabel>();
        label.text = message;
        TweenPosition tweenComponent = popMessageObject.GetComponent<TweenPosition>();
        tweenComponent.eventReceiver = popMessageObject;
        tweenComponent.callWhenFinished = "TweenStop";
        popMessageObject.AddComponent("PopMessage");
        popMessageObject.GetComponent<PopMessage>().startCome();
    }

    public static void showPopMessage(string message)
    {
        // This overload looks up PanelRoot and forwards it with the text.
        GameObject panelRoot = GameObject.Find("PanelRoot");
        showPopMessage(message, panelRoot);
    }
}
