using System;
using Eldeto.Common;

namespace Eldeto.Common
{
    /// <summary>
    /// 超时协议存储结构
    /// </summary>
    public class TStatusInfo
    {
        /// <summary>
        /// 发送的协议
        /// </summary>
        Pub.TMsgIds m_msgIds;
        /// <summary>
        /// 期待收到的协议队列
        /// </summary>
        Pub.TMsgIds[] m_ackMsgIdsAry;
        /// <summary>
        /// m_ackMsgIdsAry已经检查过的协议的计数
        /// </summary>
        int m_cntChecked;
        /// <summary>
        /// m_ackMsgIdsAry中已经收到的协议
        /// </summary>
        bool[] m_checked;
        /// <summary>
        /// 超时时间
        /// </summary>
        int m_timeout;

        /// <summary>
        /// 建立超时协议存储实例
        /// </summary>
        /// <param name="msgIds"></param>
        /// <param name="timeout"></param>
        /// <param name="ackMsgIdsAry"></param>
        /// <returns></returns>
        public bool SetInfo(Pub.TMsgIds msgIds, int timeout, params Pub.TMsgIds[] ackMsgIdsAry)
        {
            m_msgIds = msgIds;
            m_timeout = timeout;

            // At most the first four expected replies are kept; any extra ones are dropped.
            int min = ackMsgIdsAry.Length < 4 ? ackMsgIdsAry.Length : 4;
            m_ackMsgIdsAry = new Pub.TMsgIds[min];
            Array.Copy(ackMsgIdsAry, m_ackMsgIdsAry, min);
            m_checked = new bool[min];
            m_cntChecked = 0;

            return true;
        }

        /// <summary>
        /// 获取当前状态
        /// </summary>
        /// <param name="ids"></param>
        /// <returns>true: 接收完所有期待协议 false: 继续等待</returns>
        public bool GetStatus(Pub.TMsgIds ids)
        {
            // A null array means nothing is awaited, or the wait has already finished, so the
            // result is true.
            if (m_ackMsgIdsAry == null) return true;
            for (int i = 0; i < m_ackMsgIdsAry.Length; i++)
            {
                if (!m_checked[i] && m_ackMsgIdsAry[i].Equals(ids))
                {
                    // Each expected reply is counted once; a repeated one does not add to the count.
                    m_checked[i] = true;
                    m_cntChecked++;
                    break;
                }
            }

            bool re = m_cntChecked == m_ackMsgIdsAry.Length;
            if (re)
            {
                // Resets after completion, so the next GetStatus returns true until SetInfo is
                // called again.
                m_cntChecked = 0;
                m_ackMsgIdsAry = null;
            }
            return re;
        }
    }
}
