using System;
using System.Collections.Generic;

namespace Eldeto.Common
{
    /// <summary>
    /// Registry of the message types: full type name -> ids and reply ids, ids -> type. WrMsgs
    /// fills it when it is first used.
    /// </summary>
    public class Dicts
    {
        public static readonly Dicts Singleton = new Dicts();

        private readonly Dictionary<string, Pub.TMsgTypeDelegate> m_byName = new Dictionary<string, Pub.TMsgTypeDelegate>();
        private readonly Dictionary<Pub.TMsgIds, Pub.TMsgTypeDelegate> m_byIds = new Dictionary<Pub.TMsgIds, Pub.TMsgTypeDelegate>();

        private Dicts()
        {
            WrMsgs.RegisterAll(this);
        }

        public bool AddItem(string name, Pub.TMsgIds ids, AckMsgHandler handler, params Pub.TMsgIds[] ackMsgIdsAry)
        {
            return AddItem(name, FindType(name), ids, handler, ackMsgIdsAry);
        }

        internal bool AddItem(Type type, Pub.TMsgIds ids, params Pub.TMsgIds[] ackMsgIdsAry)
        {
            return AddItem(type.FullName, type, ids, null, ackMsgIdsAry);
        }

        /// <summary>
        /// Refused when the ids already belong to another type, so that incoming ids map to one
        /// type only.
        /// </summary>
        private bool AddItem(string name, Type type, Pub.TMsgIds ids, AckMsgHandler handler, Pub.TMsgIds[] ackMsgIdsAry)
        {
            if (string.IsNullOrEmpty(name)) return false;
            lock (m_byName)
            {
                Pub.TMsgTypeDelegate other;
                if (m_byIds.TryGetValue(ids, out other) && other.name != name)
                {
                    Debug.LogWarning("Dicts: ids {0} of {1} already belong to {2}", ids, name, other.name);
                    return false;
                }
                if (m_byName.TryGetValue(name, out other)) m_byIds.Remove(other.ids);

                Pub.TMsgTypeDelegate mtd = new Pub.TMsgTypeDelegate();
                mtd.name = name;
                mtd.type = type;
                mtd.ids = ids;
                mtd.handler = handler;
                mtd.m_ackMsgIdsAry = ackMsgIdsAry;
                m_byName[name] = mtd;
                m_byIds[ids] = mtd;
            }
            return true;
        }

        public bool GetMsgIds(string fullName, out Pub.TMsgIds ids)
        {
            Pub.TMsgTypeDelegate mtd;
            lock (m_byName)
            {
                if (fullName != null && m_byName.TryGetValue(fullName, out mtd))
                {
                    ids = mtd.ids;
                    return true;
                }
            }
            ids = new Pub.TMsgIds();
            return false;
        }

        public bool GetTypeFromIds(Pub.TMsgIds ids, out Pub.TMsgTypeDelegate mtd)
        {
            lock (m_byName)
            {
                return m_byIds.TryGetValue(ids, out mtd);
            }
        }

        // every message type, the props structs of 001 included, is compiled into this assembly
        private static Type FindType(string name)
        {
            return typeof(Dicts).Assembly.GetType(name);
        }
    }
}
