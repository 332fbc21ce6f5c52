/*
 * Lifecycle and per-frame hooks for the game scene. clearData resets each static UI helper. Update
 * advances the back-key timer, may open the exit dialog, and runs the HuUtil, ActionUtil and
 * HidePanelUtil per-frame checks. getYOffset measures a height from an NGUI panel or camera.
 */
using UnityEngine;
using Eldeto.Common;
using Eldeto.Game.MaJiang.Base;

/// <summary>
/// 游戏工具模块
/// </summary>
public class GameUtil
{
    /// <summary>
    /// Minimum seconds between Android back-key dialogs; backKeyTimer counts since the last one.
    /// </summary>
    public static float backKeyInterval = 0.6f;
    /// <summary>
    /// Seconds since the last back-key dialog; Update adds Time.deltaTime each frame.
    /// </summary>
    public static float backKeyTimer = 0;
    public static void Init()
    {
        UserHeaderUtil.iniRoomUser();
    }
    /// <summary>
    /// 清理数据方法
    /// </summary>
    public static void clearData() {
        // Each listed helper keeps its state in static fields; this resets them together.
        UserHeaderUtil.ini();
        ButtonPanelUtil.ini();
        ChaHuUtil.ini();
        ChaTingUtil.ini();
        HuUtil.ini();
        PrepareUtil.ini();
        PigUtil.ini();
        HidePanelUtil.ini();
    }
    /// <summary>
    /// 背景点击操作
    /// </summary>
    public static void BgClick()
    {
        HuUtil.checkHideHuPanel();
    }
    public static void Update()
    {
        backKeyTimer += Time.deltaTime;
        // Back key is only checked on Android, and only once backKeyInterval has passed since the last
        // dialog.
        if (UnityEngine.Application.platform == RuntimePlatform.Android &&
            UnityEngine.Input.GetKey(KeyCode.Escape) && backKeyTimer > backKeyInterval)
        {
            // GetKey stays true while Escape is held, so resetting the timer limits a held key to
            // one dialog per 0.6 s.
            backKeyTimer = 0;
            // LeaveDialog receives true when the leave button is chosen.
            Dialog.Show( GameMain.Get("gaming_exit"), LeaveDialog, "btn_leave", "btn_no");
        }

        HuUtil.checkHideHuPanel();
        ActionUtil.Update();
        HidePanelUtil.updateHidePanel();
    }

    private static void LeaveDialog(bool isok)
    {
        if (isok)
        {
            // The game module is exited before the hall scene is loaded.
            MaJiangGameModule.Instance.ExitGame();
            GameMain.LoadAppScenes("hall");
        }
    }
    /// <summary>
    /// Gets the height of the area covering the given object.
    /// </summary>

    static public float getYOffset (GameObject obj1)
    {
		UIRoot ui =  NGUITools.FindInParents<UIRoot>(obj1);
		var cam =  NGUITools.FindCameraForLayer(obj1.layer);

        Rect rect;
		UIPanel panel = obj1.GetComponent<UIPanel>();
		rect = new Rect();

		UIWidget widget = null;
        if (panel != null)
        {
            if (panel.clipping == UIDrawCall.Clipping.None)
            {
                // Without clipping the rect spans the screen in UIRoot units, so height =
                // Screen.height · manualHeight/Screen.height = manualHeight. Without a UIRoot the
                // factor is 0.5, giving Screen.height.
                var invWindowSize = (ui != null) ? (float)ui.manualHeight / Screen.height * 0.5f : 0.5f;
                rect.xMin = -Screen.width * invWindowSize;
                rect.yMin = -Screen.height * invWindowSize;
                rect.xMax = -rect.xMin;
                rect.yMax = -rect.yMin;
            }
            else
            {
                // clipRange holds centre x, centre y, width and height, so the returned height is
                // cr.w.
                var cr = panel.clipRange;
                rect.x = cr.x - cr.z * 0.5f;
                rect.y = cr.y - cr.w * 0.5f;
                rect.width = cr.z;
                rect.height = cr.w;
            }
        }
        else if (widget != null)
        {
            Transform t = widget.cachedTransform;
            Vector3 scale = t.localScale;
            Vector3 pos = t.localPosition;
            Vector3 size = widget.relativeSize;
            Vector3 offs = widget.pivotOffset;

            offs.y -= 1;

            offs.x *= widget.relativeSize.x * scale.x;
            offs.y *= widget.relativeSize.y * scale.y;

            rect.x = pos.x + offs.x;
            rect.y = pos.y + offs.y;
            rect.width = size.x * scale.x;
            rect.height = size.y * scale.y;
        }
        else if (cam != null)
        {
            // Camera pixelRect is in screen pixels, not UI units.
            rect = cam.pixelRect;
        }
        
		// With no panel and no camera, rect stays empty and 0 is returned.
		float yOffset = rect.height;

        
        return yOffset;
    }
}
