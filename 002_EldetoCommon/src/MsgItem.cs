namespace Eldeto.Common
{
    /// <summary>
    /// A message as the UI handlers get it: its ids and the message object (a struct, a local
    /// SCM* result, or the body bytes of a message not in Dicts).
    /// </summary>
    public class MsgItem
    {
        public byte idMain;
        public byte idSub;
        public object msg;

        public MsgItem(byte idMain, byte idSub, object msg)
        {
            this.idMain = idMain;
            this.idSub = idSub;
            this.msg = msg;
        }
    }
}
