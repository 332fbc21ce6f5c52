/*
 * A single-method contract that checks any message object and returns a bool.
 */
using System;

namespace Eldeto.Game.MaJiang.Base
{
    public interface ICommonMsgCheck
    {
        bool Check(Object msg);
    }
}
