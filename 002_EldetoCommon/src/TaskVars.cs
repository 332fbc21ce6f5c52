/*
 * Per-task data classes for registration, fast registration, info changes and table changes. The
 * type of the object held tells which task a result belongs to.
 */
namespace Eldeto.Common
{
    // Task variables: MsgCmdManager.Var holds one while a task runs; its type routes the result
    // in BaseModule.onTaskDone.

    public class VarFastReg
    {
        public string LoginName;
        public string NickName;
        public string Password;
        public string FailInfo;
        public bool Sex;

        public static VarFastReg Clone(VarFastReg v)
        {
            // MemberwiseClone makes a shallow copy. Because the fields are strings and a bool,
            // changing the copy leaves the original unchanged. A null argument returns null
            // instead of throwing.
            return v == null ? null : (VarFastReg)v.MemberwiseClone();
        }
    }

    public class VarReg
    {
        public string LoginName;
        public string NickName;
        public string Password;
        public string FailInfo;
        public bool Sex;

        public static VarReg Clone(VarReg v)
        {
            return v == null ? null : (VarReg)v.MemberwiseClone();
        }
    }

    public class VarModifyInfo
    {
    }

    public class VarChangeTable
    {
    }
}
