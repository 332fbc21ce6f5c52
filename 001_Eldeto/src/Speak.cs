/*
 * Shows a chat bubble beside a seat. Show turns the seat direction into a screen orientation,
 * destroys that orientation's previous bubble and creates a new one from a prefab. It then
 * activates the child for that orientation, picking the in-game or pre-game layout, sets the text
 * and widens the background. Each bubble destroys itself after 3 seconds in Update. The static
 * fields hold one live bubble per orientation.
 */
using Eldeto.Game.MaJiang.Base;
using UnityEngine;

public class Speak : MonoBehaviour {
    /// <summary>
    /// Seconds counted since this bubble's first Update.
    /// </summary>
    private float time = 0;

    /// <summary>
    /// After a bubble destroys itself, Unity's overloaded equality makes its reference compare
    /// equal to null, so Show skips destroying it again.
    /// </summary>
    private static GameObject Right;
    private static GameObject Against;
    private static GameObject Left;

    private static GameObject Self = null;

    private void Update()
    {
        time += Time.deltaTime;

        if (time >= 3)
        {
            Destroy(gameObject);
        }
    }

    public static void Show(string str, SitDirection direction)
    {
        GameObject oldBubble = null;
        Orientation dir = GamingData.translateTheDir(direction);
        // The in-game and pre-game layouts use different children, e.g. "game_left" or "pre_left".
        bool isGaming = UserHeaderUtil.currentType.Equals(UserHeaderUtil.UserHeaderPositionType.gaming);
        string childObjName = string.Empty;

        switch (dir)
        {
            case Orientation.Self:
                oldBubble = Self;
                childObjName = isGaming ? "game_self" : "pre_self";
                break;
            case Orientation.Right:
                oldBubble = Right;
                childObjName = isGaming ? "game_right" : "pre_right";
                break;
            case Orientation.Against:
                oldBubble = Against;
                childObjName = isGaming ? "game_against" : "pre_against";
                break;
            case Orientation.Left:
                oldBubble = Left;
                childObjName = isGaming ? "game_left" : "pre_left";
                break;
        }

        if (oldBubble != null)
        {
            Destroy(oldBubble);
        }

        GameObject instance = Instantiate(Resources.Load("Prefabs/Game/Speak", typeof(GameObject))) as GameObject;

        instance.transform.parent = UICamera.mainCamera.transform;
        instance.transform.localScale = new Vector3(1, 1, 1);
        instance.transform.localPosition = new Vector3(0, 0, -20);

        Transform target = instance.transform.FindChild(childObjName);
        target.gameObject.SetActive(true);

        target.GetComponentInChildren<UILabel>().text = str;
        // Adds str.Length * 24 - 300 to the x scale, so 12 characters narrow it by 12 and 13 widen
        // it by 12.
        target.FindChild("speak_bg").localScale += new Vector3(str.Length * 24 - 300, 0, 0);

        // The new bubble is recorded only after it is set up, so the next Show for this
        // orientation replaces it.
        switch (dir)
        {
            case Orientation.Self:
                Self = instance;
                break;
            case Orientation.Right:
                Right = instance;
                break;
            case Orientation.Against:
                Against = instance;
                break;
            case Orientation.Left:
                Left = instance;
                break;
        }
    }
}
