/*
 * Collects server messages from the hall and room modules into a queue and hands them to one UI
 * handler, one message per frame, through a coroutine. ReceiveMsg keeps only MAIN_CLT2HALL
 * messages whose sub-ID was registered first. DistributeMsgs must be started as a coroutine after
 * RegUiMsgHandler, and Stop ends both queuing and that loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Eldeto.Common;

public class SimpleBaseMsgModule
{
    /// <summary>
    /// True from construction; Stop sets it false, which halts queuing in ReceiveMsg and ends the
    /// DistributeMsgs loop.
    /// </summary>
    private bool m_IsDoing;
    /// <summary>
    /// Used as a set of sub-IDs; only the keys are checked.
    /// </summary>
    private Dictionary<byte, bool> m_HandleIdSubList;
    private Queue<MsgItem> m_Queue = new Queue<MsgItem>();
    private UiMsgHandler m_UiMsgHandler;

    // 检查 MsgMgr 里队列进来有无数据
    // 其处理业务：有无数据，有数据则分发数据
    // 其处理技术：上一条处理没完成，本次检查则仍会等待，直到处理完成
    // 使用的是MonoBehaviour的协同程序，协同于 Update()

    public SimpleBaseMsgModule()
    {
        this.m_IsDoing = true;
        this.m_HandleIdSubList = new Dictionary<byte, bool>();

        // 注册好友消息
        HallModule.Singleton.RegisterMsgHandler(this.ReceiveMsg, null, false);
        // 注册游戏消息
        RoomModule.Singleton.RegisterMsgHandler(this.ReceiveMsg, null, false);
    }

    // 注册处理方法
    public void RegisterHandleSubId(byte idSub)
    {
        // The indexer overwrites an entry, so registering the same sub-ID twice is harmless.
        this.m_HandleIdSubList[idSub] = true;
    }

    // 接收服务器通信响应包消息
    public bool ReceiveMsg(byte idMain, byte idSub, object msg)
    {
        //只处理好友相关的消息
        if (idMain != Pub.MAIN_CLT2HALL)
        {
            return false;
        }
        // 在已注册的类别中，做入队处理
        // After Stop nothing is queued any more.
        if (!this.m_IsDoing || !this.m_HandleIdSubList.ContainsKey(idSub))
        {
            return false;
        }
        // Messages come on the network thread; the dequeue in DistributeMsgs takes the same lock.
        lock (m_Queue)
        {
            // 入队
            m_Queue.Enqueue(new MsgItem(idMain, idSub, msg));
        }
        return true;
    }

    public void RegUiMsgHandler(UiMsgHandler uiMsgHandler)
    {
        if (null == uiMsgHandler)
        {
            throw new ArgumentNullException("!!! Error: uiMsgHandler can NOT be null !!!");
        }
        m_UiMsgHandler = uiMsgHandler;
    }

    /// <summary>
    /// Each pass takes at most one message and yields the handler's result to the coroutine runner,
    /// then waits a frame with yield null. Messages queued before a handler is registered stay
    /// queued until one is.
    /// </summary>
    public IEnumerator DistributeMsgs()
    {
        // 控制无穷的循环
        while (m_IsDoing)
        {
            // 处理完消息队列后再等下次
            if (m_Queue.Count > 0 && null != m_UiMsgHandler)
            {
                MsgItem item;
                lock (m_Queue)
                {
                    item = m_Queue.Dequeue();
                }
                yield return m_UiMsgHandler(item);
            }
            yield return null;
        }
    }

    public void Stop()
    {
        m_IsDoing = false;
    }
}
