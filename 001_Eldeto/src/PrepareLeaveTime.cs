/*
 * Shows a countdown label of the seconds left to get ready, starting from MaJiangGameModule's
 * PrepareWaitSeconds and ending with a localized unit suffix. The count starts in Start and
 * refreshes once per second.
 */
using UnityEngine;
using System.Collections;
using Eldeto.Game.MaJiang.Base;

public class PrepareLeaveTime : MonoBehaviour
{
    private const float REFRESH_SPAN_SECONDS = 0.2f;

    /// <summary>
    /// Filled once, on the first Awake, and shared by all instances.
    /// </summary>
    private static string SECOND_TEXT = string.Empty;

    public UILabel m_TimeLabel;
    protected System.DateTime m_BeginTime;
    protected bool m_IsDoing;
    protected int m_WaitSeconds;

    void Awake()
    {
        if (string.IsNullOrEmpty(SECOND_TEXT))
        {
            SECOND_TEXT = GameMain.Get("second");
        }
        m_WaitSeconds = MaJiangGameModule.Instance.PrepareWaitSeconds;
    }

    // Use this for initialization
    void Start()
    {
        BeginCount();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void BeginCount()
    {
        m_IsDoing = true;
        m_BeginTime = System.DateTime.Now;
        StartCoroutine(RefreshPerSecond());
    }

    IEnumerator RefreshPerSecond()
    {
        while (m_IsDoing)
        {
            RefreshCount();
            yield return new WaitForSeconds(1);
        }
    }

    protected void EndCount()  
    {
        m_IsDoing = false;

    }

    protected void RefreshCount()
    {
        System.TimeSpan diffSpan = System.DateTime.Now - m_BeginTime;
        // Remaining time comes from elapsed wall-clock whole seconds, not from counted ticks, so
        // coroutine delays do not add up. A 15-second wait with 3.7 s elapsed gives 12. At 0 the
        // loop in RefreshPerSecond ends after this update.
        int rest = m_WaitSeconds - (int)diffSpan.TotalSeconds;

        if (rest <= 0)
        {
            rest = 0;
            m_IsDoing = false;

        }
        m_TimeLabel.text = rest.ToString() + SECOND_TEXT;

    }


}
