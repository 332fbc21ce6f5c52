/*
 * Shows a pop-up of preset chat phrases, sends the one picked and displays chat from other
 * players. Start splits the configured chat string on '|' and clones the Label template under Text
 * once per phrase. Picking a phrase closes the pop-up, shows the text at the local player's seat
 * and sends it to the server. The static Show opens the pop-up, or closes it if the static self is
 * set, and HandleChatMsg shows incoming chat at the sender's seat.
 */
using System;
using UnityEngine;
using Eldeto.Common;
using Eldeto.Game.MaJiang.Base;

public class Chat : MonoBehaviour
{
    public GameObject Text;
    public GameObject Label;
    /// <summary>
    /// Static reference to the pop-up created by Show, used by Show to close it on a second call.
    /// </summary>
    private static GameObject self = null;

    void OnClick() { Destroy(gameObject); }

    void Start()
    {
        string[] words = GameMain.Get("chat").Split('|');
        int y = 170;
        foreach (string word in words)
        {
            // The row position drops before each use, so rows sit 60 units apart: the first at
            // 110, then 50, then -10.
            y -= 60;
            GameObject temp = Instantiate(Label) as GameObject;
            temp.transform.parent = Text.transform;
            temp.transform.localScale = new Vector3(1, 1, 1);
            temp.transform.localPosition = new Vector3(0, y, -1);
            temp.GetComponentInChildren<UILabel>().text = word;
        }

        // The template is removed once every phrase has its own clone, so it is not shown as an
        // extra row.
        Destroy(Label);
        NGUITools.AddWidgetCollider(Text);
    }

    private void OnChatSelect(GameObject obj)
    {
        Destroy(gameObject);
        string chatcontent = obj.GetComponentInChildren<UILabel>().text;
        Speak.Show(chatcontent, GamingData.CurrentIdx);
        MaJiangGameModule.Instance.SendUserChatContent(chatcontent);
    }

    private void OnChatPress(GameObject obj)
    {
        obj.GetComponentInChildren<UILabel>().color = new Color(0.603f, 0.243f, 0f);
    }

    private void OnChatRelease(GameObject obj)
    {
        obj.GetComponentInChildren<UILabel>().color = new Color(0.388f, 0.157f, 0f);
    }

    public static void Show()
    {
        // A call made while the pop-up is recorded as open closes it and opens nothing new.
        if (self != null)
        {
            Destroy(self);
            return;
        }
        GameObject chat = Instantiate(Resources.Load("Prefabs/Game/Chat", typeof(GameObject))) as GameObject;
        chat.transform.parent = UICamera.mainCamera.transform;
        chat.transform.localScale = new Vector3(1, 1, 1);
        chat.transform.localPosition = new Vector3(30, -40, -28);
        self = chat;
    }

    public static void HandleChatMsg(WPServer_HALL_UserChat msgChat)
    {
        DebugManager.Log("chat", msgChat._srcUser + "|" + msgChat.ChatString);

        // A sender id of 0, or a sender the game data does not know, shows nothing; otherwise the
        // text appears at that sender's seat.
        if (!msgChat._srcUser.Equals(0) && GamingData.ExistUserById(msgChat._srcUser))
        {
            Speak.Show(msgChat.ChatString, GamingData.GetSitById(msgChat._srcUser));
        }
    }
}
