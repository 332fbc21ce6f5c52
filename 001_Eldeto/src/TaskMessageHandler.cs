/*
 * Subscribes a message module to sub IDs 208 through 216 and passes every message it distributes
 * to TaskUtil.HandleTaskMsgs. The IDs and the handler are registered before the DistributeMsgs
 * coroutine starts. The coroutine runs on this component, so it stops when the component's object
 * is disabled or destroyed.
 */
using UnityEngine;
using Eldeto.Common;

public class TaskMessageHandler : MonoBehaviour
{
    SimpleBaseMsgModule m_SimpleModule;
    // Use this for initialization
    void Start()
    {
        InitSimpleModule();
    }

    // Update is called once per frame
    void Update()
    {
    }

    protected void InitSimpleModule()
    {
        m_SimpleModule = new SimpleBaseMsgModule();
        m_SimpleModule.RegisterHandleSubId(208);
        m_SimpleModule.RegisterHandleSubId(209);
        m_SimpleModule.RegisterHandleSubId(210);
        m_SimpleModule.RegisterHandleSubId(211);
        m_SimpleModule.RegisterHandleSubId(212);
        m_SimpleModule.RegisterHandleSubId(213);
        m_SimpleModule.RegisterHandleSubId(214);
        m_SimpleModule.RegisterHandleSubId(215);
        m_SimpleModule.RegisterHandleSubId(216);
        m_SimpleModule.RegUiMsgHandler(new UiMsgHandler(HandleMsgs));
        StartCoroutine(m_SimpleModule.DistributeMsgs());
    }

    /// <summary>
    /// TaskUtil.HandleTaskMsgs returns false on every path, so this does too.
    /// </summary>
    public bool HandleMsgs(MsgItem item)
    {
        return TaskUtil.HandleTaskMsgs(item);
    }
}
