/*
 * Sets up the mahjong table scene and keeps watch over it each frame. Awake resets the game data
 * and builds the message routes before Start registers the message receiver and asks the server
 * for game info, so handlers are ready for the first reply. Start also begins a coroutine that
 * checks every 3 seconds that messages keep arriving and that the local tile count is valid.
 * Update forces offline once that check fails, returns to the hall when the game is no longer
 * running and drives the game utilities.
 */
using UnityEngine;
using System.Collections;
using Eldeto.Game.MaJiang.Base;
using Eldeto.Common;

/// <summary>
/// 游戏界面根节点
/// </summary>
public class GameRootPanel : MonoBehaviour
{
    private CheckMjHelper m_Checker;

    // Use this for initialization
    void Awake()
    {
        // GamingData.Init runs before clearData and CleanAll, which reset the per-seat data it
        // creates.
        GamingData.Init();
        GameUtil.clearData();
        Count.CleanAll();

        GameUtil.Init();

        GameMsgHandleCenter.Init();
    }

    // Use this for initialization
    void Start()
    {
        CommModule.Singleton.RegUiMsgHandler(GameMsgHandleCenter.ReceiveAllMsgs);
        MaJiangGameModule.Instance.SendGetGameInfo();
        PaiOperation.CanOperation = true;


        m_Checker = new CheckMjHelper();
        StartCoroutine(m_Checker.LoopCheck());
    }

    // Update is called once per frame
    void Update()
    {
        // After the offline dialog is shown, the frame does nothing else, including the hall check
        // and GameUtil.Update.
        if (m_Checker.HasShowOffline)
        {
            return;
        }
        if (m_Checker.ToForceOffline)
        {
            MaJiangGameModule.Instance.IsOffline = true;
            // Setting the flag first keeps the dialog from being shown again on the next frame.
            m_Checker.HasShowOffline = true;
            UserHeaderUtil.showOffLineDialog();

        }
        if (!MaJiangGameModule.Instance.IsGaming)
        {
            MaJiangGameModule.Instance.ExitGame();
            GameMain.LoadAppScenes("hall");
        }

        GameUtil.Update();
    }

    void HelpDestroy(GameObject obj) { Destroy(obj); }

    /// <summary>
    /// Sets a force-offline flag when the coroutine finds a fault, and stops checking once it has
    /// set it.
    /// </summary>
    private class CheckMjHelper
    {
        private bool m_ToForceOffline;
        public bool HasShowOffline;
        private bool m_IsDoing = true;

        /// <summary>
        /// The result of the previous check; a tile count error forces offline only when two checks
        /// in a row fail, about 3 seconds apart.
        /// </summary>
        private bool m_IsCorrect = true ;

        public bool ToForceOffline {
            get
            {
                return m_ToForceOffline;
            }
        }

        public System.Collections.IEnumerator LoopCheck()
        {
            m_IsDoing = true;
            float waitSeconds = 3f;
            float seconds = 0f;
            while (m_IsDoing)
            {
                bool isCurOk = IsMjNumCorrect();
                if (!isCurOk && !m_IsCorrect)
                {
                    m_IsDoing = false;
                    m_ToForceOffline = true;
                    DebugManager.LogErr("--CheckMjNumHelper--Error!!!--mjnum is error---");
                }
                m_IsCorrect = isCurOk;
                // The first pass only advances the timer. Every later pass, from about 3 seconds
                // in, forces offline if no game message has been received.
                if (seconds < 3f)
                {
                    seconds += waitSeconds;
                }
                else
                {
                    if (!MaJiangGameModule.Instance.HasReceiveMsgs)
                    {
                        m_IsDoing = false;
                        m_ToForceOffline = true;
                        DebugManager.LogErr("--CheckMjNumHelper--Error!!!----not receive mj msgs---");
                    }
                }
                // Stop takes effect after this wait, when the loop condition is tested again.
                yield return new WaitForSeconds(waitSeconds);
            }
        }

        /// <summary>
        /// Checked only during PlayCard: tiles in hand plus 3 for each peng or gang group must be
        /// 13 or 14. For example, 10 in hand with one group gives 13, which passes, and 8 with one
        /// group gives 11, which fails.
        /// </summary>
        private bool IsMjNumCorrect()
        {
            if (MaJiangGameModule.Instance.GameState != MjGameStateType.PlayCard)
            {
                return true;
            }
            int szcount = GamingData.CardPlayers[(int)((byte)GamingData.CurrentIdx)].pai.shouzhong.MjList.Count;
            int pgcount = 0;
            if(GamingData.CardPlayers[(int)((byte)GamingData.CurrentIdx)].pai.pengGangList != null){
                pgcount = GamingData.CardPlayers[(int)((byte)GamingData.CurrentIdx)].pai.pengGangList.Count * 3;
            }
            int count = szcount + pgcount;
            if (count < 13 || count >14)
            {
                DebugManager.LogErr("----CheckMjNumHelper---" + string.Format("--Count={0}, SZCount={1}, PGcount={2}", count, szcount, pgcount));
                return false;
            }
            return true;
        }

        public void Stop()
        {
            m_IsDoing = false;
        }

    }


}
