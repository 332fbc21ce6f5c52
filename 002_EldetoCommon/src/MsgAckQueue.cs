/*
 * Keeps received reply messages with their ids in one process-wide FIFO queue. Add enqueues under
 * a lock on m_queue and then sets MsgRecvEvent, so a thread waiting for replies wakes up. Find
 * drains the queue one item at a time through Next and collects the messages whose ids match the
 * expected set.
 */
using System.Collections;
using System.Collections.Generic;

namespace Eldeto.Common
{
    internal class MsgAck
    {
        public Pub.TMsgIds ids;
        public object msg;

        public MsgAck(Pub.TMsgIds ids, object msg)
        {
            this.ids = ids;
            this.msg = msg;
        }
    }

    class MsgAckQueue
    {
        public static readonly MsgAckQueue Singleton = new MsgAckQueue();

        private Queue<MsgAck> m_queue = new Queue<MsgAck>();

        private MsgAckQueue()
        {
        }

        /// <summary>
        /// Returns the queue length as counted inside the lock, right after this item was added.
        /// The event is set only after the lock is released.
        /// </summary>
        public int Add(MsgAck item)
        {
            int count;
            lock (m_queue)
            {
                m_queue.Enqueue(item);
                count = m_queue.Count;
            }

            MsgRecvEvent.Set();

            return count;
        }


        // 在队列中搜索匹配的ID
        public bool Find(Pub.TMsgIds[] idsAry, ArrayList ary, bool[] idsAryMatched)
        {
            // When no array is passed, a new one is made here, so matches are tracked only within
            // this call.
            if (idsAryMatched == null) idsAryMatched = new bool[idsAry.Length];

            while (!IsEmpty)
            {
                MsgAck item = Next();
                // Next returns null when the queue was emptied between the IsEmpty check and the
                // dequeue, and such a null is skipped.
                if (item != null)
                {
                    for (int i = 0; i < idsAry.Length; i++)
                    {
                        // If the same ids appear twice in idsAry, one reply matches both entries
                        // and its msg is added to ary once for each.
                        if (item.ids == idsAry[i])
                        {
                                idsAryMatched[i] = true;
                                ary.Add(item.msg);
                        }
                    }
                    // Returns once every expected id has been matched; otherwise goes on with the
                    // next queued reply.
                    if (Utils.AllOk(idsAryMatched)) return true;
                }

            }
            // Reached when the queue runs out before all ids are matched. Flags already set and
            // messages already added stay in the caller's arrays for the next call.
            return false;
        }

        public MsgAck Next()
        {
            lock (m_queue)
            {
                return IsEmpty ? null : m_queue.Dequeue();
            }
        }

        public void Clear()
        {
            lock (m_queue)
            {
                m_queue.Clear();
            }
        }

        public bool IsEmpty
        {
            get { return (m_queue.Count <= 0); }
        }

        public int Count
        {
            get { return m_queue.Count; }
        }
    }
}
