/*
 * Closes panels when the player clicks elsewhere; it must be called every frame, as
 * GameUtil.Update does. A click clears the three show flags and starts a 0.2 s timer. A panel
 * whose Show method sets its flag again within that window survives; the others are hidden when
 * the timer ends.
 */
using UnityEngine;

public class HidePanelUtil
{

    public static bool showUserInfoPanel = false;
    public static bool showChaTingPanel = false;
    public static bool showChaHuPanel = false;
    private static bool hasClcik = false;
    private static float hideTime = 0;

    public static void ini()
    {
        showUserInfoPanel = false;
        showChaTingPanel = false;
        showChaHuPanel = false;
        hasClcik = false;
        hideTime = 0;
    }

    internal static void updateHidePanel()
    {
        if (hasClcik)
        {
            hideTime += Time.deltaTime;
            // Delay of 0.2 s, long enough for a button handled in the same click to set its flag
            // again.
            if (hideTime >= 0.2)
            {
                DebugManager.Log("  hideTime >= 0.2 ");
                if (!showUserInfoPanel)
                {
                    DebugManager.Log(" !showUserInfoPanel ");
                    UserHeaderUtil.HideUserInfoPanel();
                }
                if (!showChaHuPanel)
                {
                    ChaHuUtil.HideHuPaiPanel();
                }
                if (!showChaTingPanel)
                {
                    // Goes through HideAndEndChaTing, which keeps an own-turn check open.
                    ChaTingUtil.HideAndEndChaTing();
                }
                hasClcik = false;
            }

        }

        // && binds tighter than ||, so either a mouse press or the first touch beginning counts as
        // a click.
        bool isClick = Input.GetMouseButtonDown(0) || Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began;
        // Clicks during the pending window are ignored, so the timer is not restarted.
        if (isClick && !hasClcik)
        {
                DebugManager.Log("  Input.touchCount hide  ");
            hasClcik = true;

            showUserInfoPanel = false;
            showChaTingPanel = false;
            showChaHuPanel = false;

            hideTime = 0;
            PigUtil.closePigHint();
        }
    }
}
