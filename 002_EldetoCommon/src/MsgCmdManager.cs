/*
 * Runs a task, which is an ordered list of MsgCmdItem, on one background thread, one item at a
 * time. Each item is either handled locally (sleep or reconnect) or sent through SyComPacker.
 * After a send, the thread polls MsgAckQueue until the expected reply ids arrive or the item's
 * timeout runs out. The first failing item ends the task, and OnTaskDone then receives the success
 * flag and the items that were sent, together with their replies. RunTask stops any previous run
 * and waits for its thread before clearing the queues. Stop signals both m_areStop and
 * MsgRecvEvent so that waits end early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Eldeto.Common
{
    class MsgCmdManager
    {
        public static readonly MsgCmdManager Singleton = new MsgCmdManager();

        public object Var;
        /// <summary>
        /// By default OnCmdReady returns the message unchanged and OnTaskDone does nothing. With
        /// chained handlers, the value returned by the last added handler becomes the message.
        /// </summary>
        public CbOnCmdReady OnCmdReady = (pTmsgids, o) => { return o; };
        public CbOnTaskDone OnTaskDone = (success, queue) => { };

        /// <summary>
        /// True while no task is running, or while the running task has no items.
        /// </summary>
        private volatile bool m_isDone = true;

        private SyComPacker m_packer = SyComPacker.Singleton;
        private Dicts m_dicts = Dicts.Singleton;

        private ManualResetEvent m_areStop = new ManualResetEvent(false);
        /// <summary>
        /// Starts signalled, which means no task is running. RunTask resets it, and the worker sets
        /// it again in its finally block.
        /// </summary>
        private ManualResetEvent m_areTaskDone = new ManualResetEvent(true);

        private Queue<MsgCmdItem> m_queue = new Queue<MsgCmdItem>();
         private Queue<MsgCmdItem> m_queueDone = new Queue<MsgCmdItem>();


        private Thread m_thread;

        /// <summary>
        /// Passed to Reconnect. Only a successful connection sets MsgConnEvent; a failure does
        /// nothing here.
        /// </summary>
        private void cbOnConnect(bool success, Pub.SocketResult errId, string dns ="", string ip_port="")
	    {
            if (success)
            {
                Debug.Log("Connect To Server: '{0}' -- {1}", dns, ip_port);
			    MsgConnEvent.Set();
            }
	    }

        
        private MsgCmdManager()
	    {
            m_areTaskDone.Set();
        }



        /// <summary>
        /// Null arrays and null entries are skipped. Returns the queue length after adding.
        /// </summary>
        public int AddTask(MsgCmdItem[] task)
        {
            if (task != null)
            {
                foreach (var t in task)
                {
                    if (t!=null) m_queue.Enqueue(t);
                }
            }
            return m_queue.Count;
        }

        public int AddCmd(MsgCmdItem item)
        {
            return AddTask(new MsgCmdItem[]{item});
        }

        /// <summary>
        /// This overload waits 1000 ms for replies by default, not the constructor's 10000 ms.
        /// </summary>
        public int AddCmd(object msg, AckMsgHandler handler = null, int timeout = 1000, MsgCmdItem.CmdType cmdType = MsgCmdItem.CmdType.MSG)
        {
            return AddCmd(new MsgCmdItem(msg, handler, timeout, cmdType));
        }

        public void RunTask(MsgCmdItem[] task, object obj, bool forceTerminateLastTask = false)
        {
            // Without the force flag, a call made while m_areTaskDone is unsignalled is ignored.
            // WaitOne(0) only tests the event and does not block.
            if (!forceTerminateLastTask && !m_areTaskDone.WaitOne(0))
            {
                Debug.Log("Exit! (Last task is running...)");
                return;
            }

            Var = obj;
            // Signals the old worker to quit, then polls every 50 ms until it sets m_areTaskDone.
            // The loop also ends once m_thread is null, either because no task has run or because
            // the last worker has cleared it.
            Stop();
			do {} while (m_areTaskDone.WaitOne(50)==false && m_thread!=null);
            m_queue.Clear();
            m_queueDone.Clear();
            AddTask(task);
            isDoingTask = true;
            // Both events are reset only after the old worker is gone, so its stop signal does not
            // end the new run at once.
            m_areTaskDone.Reset();
            m_areStop.Reset();


            m_thread = new Thread(() =>
            {
                m_queueDone.Clear();
                bool success = true;

                // An empty task leaves runOk false, so the thread ends at once and OnTaskDone is
                // not called.
                bool runOk = m_queue.Count > 0;
                m_isDone = !runOk;

                MsgCmdItem item = null;

                try
                {
                    while (m_queue.Count > 0 )
                    {
                        Debug.Log("Task: cmds left = {0}", m_queue.Count);
        	            // 从队列抠出一条要发送的指令
                        item = m_queue.Dequeue();
                        // 发送并确认 和 回复超时检测
                        if (m_areStop.WaitOne(0) || !sendCmd(item)) 
                        {
                            m_queue.Clear();
                            success = false;
                            Debug.Log("m_areStop.WaitOne(0)={0}", m_areStop.WaitOne(0));
                            break;
                        };
                    }
                    // Even when every item succeeded, a stop that arrived during the last item
                    // marks the task as failed.
                    if (success) success = !m_areStop.WaitOne(0) && m_queue.Count == 0;

                }
                catch (System.Exception e)
                {
                    Debug.Log("pkt_thread exception: {0}", e.Message);
                    // The exception is recorded on the current item as an ErrTimeout, and the item
                    // is reported with the done items; the task has failed.
                    item.msgRecvAry.Add(new ErrTimeout(item.timeout, e.Message));
                    if (!m_queueDone.Contains(item)) m_queueDone.Enqueue(item);
                    success = false;
                }
                finally
                {
                    Debug.Log("Task Done. Running thread terminated.[{0}], success={1}", runOk, success);

                    if (runOk)
                    {
                        // A stopped task reports nothing. OnTaskDone runs only when the task had
                        // items and m_areStop is not set.
                        if (!m_areStop.WaitOne(0))
                        {
                            Debug.Log("OnTaskDone");
                            OnTaskDone(success, m_queueDone);    // cb
                        }
                    }
                    m_isDone = true;
                    isDoingTask = false;
                    m_areTaskDone.Set();
                    // Clearing this makes isRunning false and ends the wait loop in RunTask; a
                    // task started meanwhile keeps its own thread.
                    Interlocked.CompareExchange(ref m_thread, null, Thread.CurrentThread);
                }
                
            });
            m_thread.Start();
        }

        /// <summary>
        /// MsgRecvEvent is also set, so a worker waiting for replies wakes at once instead of at
        /// the end of its 50 ms slice.
        /// </summary>
        public void Stop()
        {
            Debug.Log("task stop event SET !");
            MsgRecvEvent.Set();
            m_areStop.Set();
        }

        /// <summary>
        /// Unlike Stop, this does not set MsgRecvEvent, so a waiting worker notices the stop only
        /// after its current 50 ms slice.
        /// </summary>
        public void StopTask()
        {
            m_areStop.Set();
        }

        ~MsgCmdManager()
        {
            Stop();
        }

        /// <summary>
        /// True from the moment a thread is created until that worker clears m_thread at the end of
        /// its run.
        /// </summary>
        public bool isRunning
        {
            get { return m_thread != null; }
        }

        public bool isDone
        {
            get { return m_isDone; }
        }

        /// <summary>
        /// Returns true for a local command, with its result in isDoneOk. Returns false for MSG and
        /// any other type, which go over the socket. A failed reconnect records a timeout error and
        /// queues the item as done itself.
        /// </summary>
        private bool doCmdLocal(MsgCmdItem item, out bool isDoneOk)
        {
            isDoneOk = false;
            switch (item.cmdType)
            {
                case MsgCmdItem.CmdType.MSG: return false;
                case MsgCmdItem.CmdType.CMD_SLEEP:
                    Thread.Sleep(item.timeout);  
                    isDoneOk = true;
                    break;
                case MsgCmdItem.CmdType.CMD_CONNECT:
                    CmdConnect cmd = (CmdConnect) item.msg;

                    MsgConnEvent.Reset();
                    if (!m_packer.Reconnect(cmd.host, cmd.port, cbOnConnect))
                    {
                        item.msgRecvAry.Add(new ErrTimeout(item.timeout, "Timeout!"));
                        m_queueDone.Enqueue(item);
                    }
                    else
                    {
                        isDoneOk = true;
                    }
                    break;
                default: return false;
            }
            return true;
        }

        private bool sendCmd(MsgCmdItem item)
        {
            if (item == null)
            {
                Debug.Log("<ERROR> MsgCmdItem is null !!!");
                return false;
            }

            Debug.Log("sendCmd: {0}", item);

            Pub.TMsgIds ids;
            // The message's full type name is used to look up its ids. An unknown type fails the
            // item with an ErrTimeout of -1 before anything is sent.
            if(!m_dicts.GetMsgIds(item.msg.GetType().FullName, out ids))
            {
                item.msgRecvAry.Add(new ErrTimeout(-1, "Msg Type Not Found!"));
                return false;
            }
            // With needPrepare set, OnCmdReady may replace the message just before it is sent.
            if (item.needPrepare)
            {
                Debug.Log("->->->{0}-{1},{2}", ids.idMain, ids.idSub, item.msg);
                item.msg = OnCmdReady(ids, item.msg);
                if (item.msg is WP_WPServer_ComeInRoom)
                {
                    var o = (WP_WPServer_ComeInRoom)item.msg;
                    Debug.Log("-->-->-->d={0}, c={1}", o.roomID, o.roomStation);
                }
            }



            bool isDoneOk;
            // Local commands end here and are not added to m_queueDone, except a failed connect,
            // which doCmdLocal adds itself.
            if (doCmdLocal(item, out isDoneOk)) return isDoneOk;

            // The item is recorded as done before sending, so it is reported even if the send or
            // the wait fails. The reset means only new replies fire the event, while replies
            // already queued are still found through the IsEmpty check.
            m_queueDone.Enqueue(item);
            MsgRecvEvent.Reset();

            Pub.TMsgTypeDelegate mtd;
            bool isSocketWriteOk = true;
            // A CmdNull is not written to the socket; it supplies its own type description for the
            // reply check.
            if (item.msg is CmdNull)
            {
                (item.msg as CmdNull).GetTypeBySelf(out mtd);
            }
            else
            {
                isSocketWriteOk = m_packer.SendMsg(item.msg);
                m_dicts.GetTypeFromIds(ids, out mtd);
            }
            return isSocketWriteOk && checkAcknowledge(item, mtd, ids);
        }

        private bool checkAcknowledge(MsgCmdItem item, Pub.TMsgTypeDelegate mtd, Pub.TMsgIds ids)
        {
            // A missing type description fails the item.
            if (mtd == null) return false;
            if (mtd.m_ackMsgIdsAry == null) return true;    // AckMsg 为 null 表示发完这条指令就完成，不需要应答

            Pub.TMsgTypeDelegate m;
            bool success = false;

            bool[] matched = new bool[mtd.m_ackMsgIdsAry.Length];

            int j = 0;
            // 应答检测，一组应答都被检测到或超时即止
            int cntOfTimes = item.timeout / 50 +
                (item.timeout % 50 > 0 ? 1 : 0);

            Debug.Log("cntOfTimes={0}", cntOfTimes);

            while (j < cntOfTimes && !Utils.AllOk(matched) && !m_areStop.WaitOne(0))
            {
                // Waits in 50 ms slices and counts only the slices that pass with the ack queue
                // empty. It leaves early when the event fires, when a stop is signalled, or when
                // replies are already queued.
                while (!MsgRecvEvent.WaitOne(50) && !m_areStop.WaitOne(0) && j < cntOfTimes)
                {
                    if (!MsgAckQueue.Singleton.IsEmpty) break;
                    j++;
                }
                // Each call consumes queued replies until all are matched. Replies that match
                // nothing are dropped.
                if (MsgAckQueue.Singleton.Find(mtd.m_ackMsgIdsAry, item.msgRecvAry, matched))
                {
                    success = true;
                    break;
                }
            }

            // A stop during the wait appends an AbortOperation marker to the replies.
            if (m_areStop.WaitOne(0))
            {
                item.msgRecvAry.Add(new AbortOperation());
            }

            // An empty ack array counts as success even when the wait timed out.
            if (mtd.m_ackMsgIdsAry.Length == 0)   // 声明无需应答
            {
                success = true;
            }
            else
            {
                // When a per-item handler is set, each expected reply of known type is handled in
                // turn. A matched reply is passed to the handler with the current result, and an
                // unmatched one gets a timeout error tagged with its index j. The loop stops at
                // the first false result.
                for (j = 0; j < mtd.m_ackMsgIdsAry.Length; j++)
                {
                    m_dicts.GetTypeFromIds(mtd.m_ackMsgIdsAry[j], out m);
                    if (m != null)
                    {
                        if (item.handler != null)
                        {
                            if (matched[j])
                            {
                                success = item.handler(success, mtd.m_ackMsgIdsAry[j], item.msgRecvAry);
                            }
                            else
                            {
                                item.msgRecvAry.Add(new ErrTimeout(j, "AcknowledgeMsg can NOT be found !"));
                            }
                        }
                    }
                    if (!success) break; 
                }
            }

            // A type-level handler, if one is registered, gives the final result.
            if (mtd.handler != null) return mtd.handler(success, ids, item.msgRecvAry); else return success;
        }



        /// <summary>
        /// Appends to the existing delegates, so the default callbacks stay in the chain.
        /// </summary>
        public void SetCallBacks(CbOnCmdReady onCmdReady, CbOnTaskDone onTaskDone)
        {
            OnCmdReady += onCmdReady;
            OnTaskDone += onTaskDone;
        }

        /// <summary>
        /// Set true by RunTask before the worker starts, and false in the worker's finally block.
        /// </summary>
        public bool IsDoingTask { get { return isDoingTask; } }
       private bool isDoingTask = false;
    }

}
