/*
 * Static front for DialogFenrorex: each overload forwards to it, filling in defaults where the
 * caller gives fewer arguments, and hands back the created GameObject where DialogFenrorex returns
 * one.
 */
using UnityEngine;

public class Dialog : MonoBehaviour
{

    public static void Show(string msg, DialogFenrorex.ClickDelegate target, bool isOK)
    {
        DialogFenrorex.Show(msg, target, isOK);
    }

    /// <summary>
    /// Same as the three-argument form plus showLatest; both button picture names are sent as null.
    /// </summary>
    public static void Show(string msg, DialogFenrorex.ClickDelegate target, bool isOK, bool showLatest)
    {
        DialogFenrorex.Show(msg, target, isOK, showLatest, null, null);
    }

    /// <summary>
    /// Always sends isOK and showLatest as false along with the two button picture names.
    /// </summary>
    public static void Show(string msg, DialogFenrorex.ClickDelegate target, string btnPicStr1, string btnPicStr2)
    {
        DialogFenrorex.Show(msg, target, false, false, btnPicStr1, btnPicStr2);
    }

    public static GameObject ShowOnlyMessage(string msg)
    {

        return DialogFenrorex.ShowOnlyMessage(msg);
    }

    public static GameObject ShowLeave(string msg, DialogFenrorex.ClickDelegate target)
    {
        return DialogFenrorex.ShowLeave(msg, target);
    }
    public static void show(string msg, DialogFenrorex.ClickDelegate target, string title, string btnwords, string btnwordsLeft, bool isFillInfoBtnRight)
    {
        DialogFenrorex.Show(msg, target, title, btnwords, btnwordsLeft, isFillInfoBtnRight);
    }
    public static GameObject Show(string msg, DialogFenrorex.ClickDelegate target)
    {
        return DialogFenrorex.Show(msg, target);
    }
    /// <summary>
    /// Shows the message with no callback attached.
    /// </summary>
    public static GameObject Show(string msg)
    {
        return DialogFenrorex.Show(msg, null);
    }
    public static void showResult(string msg, DialogFenrorex.ClickDelegate target, bool success)
    {
        // Any open DialogFenrorex dialog is closed first, then the result is shown.
        DialogFenrorex.CloseDialog();
        DialogFenrorex.showResult(msg, target, success);
    }
}
