using System.Collections.Generic;
using Eldeto.Common;
using UnityEngine;

/// <summary>
/// Props (items) data shared by the mall, the bag and the message handlers.
/// </summary>
public static class Props
{
    public static Dictionary<int, ItemConfigData> ItemList = new Dictionary<int, ItemConfigData>();
    public static Dictionary<int, ItemEffect> EffectList = new Dictionary<int, ItemEffect>();
    public static List<ItemData> MyProps = new List<ItemData>();
    // The effects active on each user, by user id.
    public static Dictionary<uint, List<int>> UserEffect = new Dictionary<uint, List<int>>();
    public static HallModule hallModule = HallModule.Singleton;
    public static PropsDialog dialog = ShowDialog;

    public static void Log(string tag, string msg)
    {
        Debug.Log(tag + ": " + msg);
    }

    // Confirmations get OK/cancel buttons, messages a single OK; the answer goes to call.
    private static void ShowDialog(PropsDialogType type, string msg, PropsDialogCall call)
    {
        bool confirm = type == PropsDialogType.BuyConfirm || type == PropsDialogType.UseConfirm;
        Dialog.Show(msg, delegate(bool isOK)
        {
            if (call != null)
            {
                call(isOK);
            }
        }, !confirm);
    }
}

public class PropsInfo : GoodsInfo
{
    public int propsid;
}
