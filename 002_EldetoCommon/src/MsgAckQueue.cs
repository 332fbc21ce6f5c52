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

    /// <summary>
    /// Received replies are queued here. Add wakes the command thread, which drains the queue
    /// through Find.
    /// </summary>
    class MsgAckQueue
    {
        public static readonly MsgAckQueue Singleton = new MsgAckQueue();

        private Queue<MsgAck> m_queue = new Queue<MsgAck>();

        private MsgAckQueue()
        {
        }

        public int Add(MsgAck item)
        {
            m_queue.Enqueue(item);

            MsgRecvEvent.Set();

            return m_queue.Count;
        }


        // 在队列中搜索匹配的ID
        public bool Find(Pub.TMsgIds[] idsAry, ArrayList ary, bool[] idsAryMatched)
        {
            // A locally created array is not seen by the caller, so matches found across calls are
            // lost.
            if (idsAryMatched == null) idsAryMatched = new bool[idsAry.Length];

            while (!IsEmpty)
            {
                MsgAck item = Next();
                if (item != null)
                {
                    for (int i = 0; i < idsAry.Length; i++)
                    {
                        // A reply counts for every position whose ids are equal to it.
                        if (item.ids == idsAry[i])
                        {
                                idsAryMatched[i] = true;
                                ary.Add(item.msg);
                        }
                    }
                    // Returns after the first non-null reply. The result tells whether every
                    // expected id has been matched so far.
                    return Utils.AllOk(idsAryMatched);
                }

            }
            return false;
        }

        public MsgAck Next()
        {
            return IsEmpty ? null : m_queue.Dequeue();
        }

        public void Clear()
        {
            m_queue.Clear();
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
