/*
 * Defines the fixed-layout records for account registration, profile changes, mobile check codes,
 * password recovery and mobile binding. Each record is laid out byte for byte with no padding, so
 * it can be copied whole to or from a message buffer. Text fields are inline byte arrays. Each
 * string property pins its array and passes it to MsgBuf.GetString or MsgBuf.SetString with that
 * array's own length constant, so the constant in every accessor must match the field it touches.
 * Types come in pairs whose second name carries a _Res or _Resp suffix; values go in through
 * constructors or setters and come out through Success and the text getters.
 */
using System.Runtime.InteropServices;

namespace Eldeto.Common
{
    // Register, modify info, phone check code, new password and mobile binding.
    // Results: iRes 0 is success, anything else a failure explained by FailInfo.

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WRServer_Register
    {
        /// <summary>
        /// With sequential layout and Pack = 1, the fields sit back to back in declared order:
        /// szLoginName at offset 0, then szPassword at USERINFO_ID_LEN, and so on. Reordering or
        /// resizing any field changes the bytes on the wire.
        /// </summary>
        public fixed byte szLoginName[base_def.USERINFO_ID_LEN];
        public fixed byte szPassword[base_def.USERINFO_PSW_LEN];
        public fixed byte szNickName[base_def.USERINFO_ID_LEN];
        /// <summary>
        /// bSex is stored exactly as the caller passes it; nothing here turns it into 0 or 1 the
        /// way the Sex setters of the fast-register replies do.
        /// </summary>
        public byte bSex;

        public WRServer_Register(string loginname, string password, string nickname, byte bsex)
        {
            // Each setter clears its whole buffer before writing, so a null or empty argument
            // leaves that field as all zero bytes instead of failing.
            bSex = bsex;
            LoginName = loginname;
            Password = password;
            NickName = nickname;
        }

        /// <summary>
        /// Setters change the struct in place; when called on a copy, such as an element read out
        /// of a collection, only that copy changes.
        /// </summary>
        public string LoginName
        {
            // The fixed statement pins the inline buffer so the pointer stays valid while MsgBuf
            // decodes it; every read decodes all USERINFO_ID_LEN bytes again and returns a new
            // string.
            get { fixed (byte* p = szLoginName) { return MsgBuf.GetString(p, base_def.USERINFO_ID_LEN); } }
            // SetString zeroes all USERINFO_ID_LEN bytes first, so writing "xy" after "abcdef"
            // leaves "xy" followed by zeros, not "xycdef". The encoder receives the same length as
            // its limit, and GBK takes two bytes for each Chinese character, so ten such
            // characters need twenty bytes.
            set { fixed (byte* p = szLoginName) { MsgBuf.SetString(p, base_def.USERINFO_ID_LEN, value); } }
        }

        public string Password
        {
            // Passwords use USERINFO_PSW_LEN, not the ID length; an accessor copied from a name
            // field without changing the constant would read or write the wrong number of bytes
            // for this buffer.
            get { fixed (byte* p = szPassword) { return MsgBuf.GetString(p, base_def.USERINFO_PSW_LEN); } }
            set { fixed (byte* p = szPassword) { MsgBuf.SetString(p, base_def.USERINFO_PSW_LEN, value); } }
        }

        public string NickName
        {
            get { fixed (byte* p = szNickName) { return MsgBuf.GetString(p, base_def.USERINFO_ID_LEN); } }
            set { fixed (byte* p = szNickName) { MsgBuf.SetString(p, base_def.USERINFO_ID_LEN, value); } }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WRServer_Register_Res
    {
        /// <summary>
        /// iRes fills the first four bytes, so szFailInfo begins at offset 4.
        /// </summary>
        public int iRes;
        public fixed byte szFailInfo[base_def.LOGIN_ERROR_INFO_LEN];

        public bool Success
        {
            // Only exactly 0 counts as success; a negative code such as the -1 written by
            // WRServer_Register_Custom_Res is a failure too.
            get { return iRes == 0; }
        }

        public string FailInfo
        {
            get { fixed (byte* p = szFailInfo) { return MsgBuf.GetString(p, base_def.LOGIN_ERROR_INFO_LEN); } }
            set { fixed (byte* p = szFailInfo) { MsgBuf.SetString(p, base_def.LOGIN_ERROR_INFO_LEN, value); } }
        }
    }

    /// <summary>
    /// Fast register: the server makes a new account with this password.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WRServer_Register_Fast
    {
        /// <summary>
        /// With a single field, this struct is exactly USERINFO_PSW_LEN bytes long.
        /// </summary>
        public fixed byte szPassword[base_def.USERINFO_PSW_LEN];

        public WRServer_Register_Fast(string psw)
        {
            // The constructor goes through the Password setter, which zero-fills the buffer and
            // then encodes the text.
            Password = psw;
        }

        public string Password
        {
            get { fixed (byte* p = szPassword) { return MsgBuf.GetString(p, base_def.USERINFO_PSW_LEN); } }
            set { fixed (byte* p = szPassword) { MsgBuf.SetString(p, base_def.USERINFO_PSW_LEN, value); } }
        }
    }

    /// <summary>
    /// The new account of a fast register; bSex 1 is male.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WRServer_Register_Fast_Res
    {
        /// <summary>
        /// The reply's order differs from the request's: iRes, two names, one sex byte, then the
        /// failure text, which therefore starts at 4 + 2 * USERINFO_ID_LEN + 1.
        /// </summary>
        public int iRes;
        public fixed byte szLoginName[base_def.USERINFO_ID_LEN];
        public fixed byte szNickName[base_def.USERINFO_ID_LEN];
        public byte bSex;
        public fixed byte szFailInfo[base_def.LOGIN_ERROR_INFO_LEN];

        public bool Success
        {
            get { return iRes == 0; }
        }

        public bool Sex
        {
            // Only a byte of exactly 1 reads as true; 0, or any other value such as 2, reads as
            // false.
            get { return bSex == 1; }
            // The setter writes only 0 or 1, so reading back after a write returns the same bool.
            set { bSex = (byte)(value ? 1 : 0); }
        }

        public string LoginName
        {
            get { fixed (byte* p = szLoginName) { return MsgBuf.GetString(p, base_def.USERINFO_ID_LEN); } }
            set { fixed (byte* p = szLoginName) { MsgBuf.SetString(p, base_def.USERINFO_ID_LEN, value); } }
        }

        public string NickName
        {
            get { fixed (byte* p = szNickName) { return MsgBuf.GetString(p, base_def.USERINFO_ID_LEN); } }
            set { fixed (byte* p = szNickName) { MsgBuf.SetString(p, base_def.USERINFO_ID_LEN, value); } }
        }

        public string FailInfo
        {
            get { fixed (byte* p = szFailInfo) { return MsgBuf.GetString(p, base_def.LOGIN_ERROR_INFO_LEN); } }
            set { fixed (byte* p = szFailInfo) { MsgBuf.SetString(p, base_def.LOGIN_ERROR_INFO_LEN, value); } }
        }
    }

    /// <summary>
    /// Fast register from a promotion channel (tgId).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WRServer_Register_TGIDFast
    {
        public fixed byte szPassword[base_def.USERINFO_PSW_LEN];
        /// <summary>
        /// The channel id reuses the login-name length, so it must fit in USERINFO_ID_LEN bytes
        /// once encoded as GBK.
        /// </summary>
        public fixed byte szTGID[base_def.USERINFO_ID_LEN];

        public WRServer_Register_TGIDFast(string psw, string tgId)
        {
            Password = psw;
            TGID = tgId;
        }

        public string Password
        {
            get { fixed (byte* p = szPassword) { return MsgBuf.GetString(p, base_def.USERINFO_PSW_LEN); } }
            set { fixed (byte* p = szPassword) { MsgBuf.SetString(p, base_def.USERINFO_PSW_LEN, value); } }
        }

        public string TGID
        {
            get { fixed (byte* p = szTGID) { return MsgBuf.GetString(p, base_def.USERINFO_ID_LEN); } }
            set { fixed (byte* p = szTGID) { MsgBuf.SetString(p, base_def.USERINFO_ID_LEN, value); } }
        }
    }

    /// <summary>
    /// This layout matches WRServer_Register_Fast_Res field for field, so a change to one of the
    /// two should be checked against the other.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WRServer_Register_TGIDFast_Res
    {
        public int iRes;
        public fixed byte szLoginName[base_def.USERINFO_ID_LEN];
        public fixed byte szNickName[base_def.USERINFO_ID_LEN];
        public byte bSex;
        public fixed byte szFailInfo[base_def.LOGIN_ERROR_INFO_LEN];

        public bool Success
        {
            get { return iRes == 0; }
        }

        public bool Sex
        {
            get { return bSex == 1; }
            set { bSex = (byte)(value ? 1 : 0); }
        }

        public string LoginName
        {
            get { fixed (byte* p = szLoginName) { return MsgBuf.GetString(p, base_def.USERINFO_ID_LEN); } }
            set { fixed (byte* p = szLoginName) { MsgBuf.SetString(p, base_def.USERINFO_ID_LEN, value); } }
        }

        public string NickName
        {
            get { fixed (byte* p = szNickName) { return MsgBuf.GetString(p, base_def.USERINFO_ID_LEN); } }
            set { fixed (byte* p = szNickName) { MsgBuf.SetString(p, base_def.USERINFO_ID_LEN, value); } }
        }

        public string FailInfo
        {
            get { fixed (byte* p = szFailInfo) { return MsgBuf.GetString(p, base_def.LOGIN_ERROR_INFO_LEN); } }
            set { fixed (byte* p = szFailInfo) { MsgBuf.SetString(p, base_def.LOGIN_ERROR_INFO_LEN, value); } }
        }
    }

    /// <summary>
    /// Register with a password through a mobile operator station (e.g. base_def.STATION_AnHuiDianXin).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WRServer_Register_Custom
    {
        public fixed byte szPassword[base_def.USERINFO_PSW_LEN];
        public fixed byte szLoginName[base_def.USERINFO_ID_LEN];
        public fixed byte szNickName[base_def.USERINFO_ID_LEN];
        /// <summary>
        /// iStation follows the three text fields, at offset USERINFO_PSW_LEN + 2 *
        /// USERINFO_ID_LEN.
        /// </summary>
        public int iStation;

        public WRServer_Register_Custom(string psw, string loginname, string nickname, int station)
        {
            // This type has no string properties. Its buffers are written here through direct
            // fixed statements, so after construction they can only be changed by pointer.
            iStation = station;
            fixed (byte* p = szPassword) { MsgBuf.SetString(p, base_def.USERINFO_PSW_LEN, psw); }
            fixed (byte* p = szLoginName) { MsgBuf.SetString(p, base_def.USERINFO_ID_LEN, loginname); }
            fixed (byte* p = szNickName) { MsgBuf.SetString(p, base_def.USERINFO_ID_LEN, nickname); }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WRServer_Register_Custom_Res
    {
        public int iRes;
        public fixed byte szFailInfo[base_def.LOGIN_ERROR_INFO_LEN];

        /// <summary>
        /// A failed register with its reason.
        /// </summary>
        public WRServer_Register_Custom_Res(string failInfo)
        {
            // -1 marks failure; this type has no Success property, so test iRes against 0
            // directly.
            iRes = -1;
            // A null or empty failInfo leaves the text as zero bytes, so the failure goes out with
            // an empty reason.
            fixed (byte* p = szFailInfo) { MsgBuf.SetString(p, base_def.LOGIN_ERROR_INFO_LEN, failInfo); }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Modify_Info
    {
        /// <summary>
        /// dwUserID fills bytes 0 to 3 and bSex fills byte 4, so szLoginName starts at offset 5.
        /// </summary>
        public uint dwUserID;
        public byte bSex;
        public fixed byte szLoginName[base_def.USERINFO_ID_LEN];
        public fixed byte szNickName[base_def.USERINFO_ID_LEN];
        public fixed byte szPassword[base_def.USERINFO_PSW_LEN];
        public fixed byte szOldPassword[base_def.USERINFO_PSW_LEN];

        /// <summary>
        /// The new password comes before the old one in both the parameters and the fields;
        /// swapping the two arguments puts each value in the other's buffer and raises no error.
        /// </summary>
        public WPServer_Modify_Info(uint uid, byte sex, string loginname, string nickname, string password, string oldpassword)
        {
            dwUserID = uid;
            bSex = sex;
            LoginName = loginname;
            NickName = nickname;
            Password = password;
            OldPassword = oldpassword;
        }

        public string LoginName
        {
            get { fixed (byte* p = szLoginName) { return MsgBuf.GetString(p, base_def.USERINFO_ID_LEN); } }
            set { fixed (byte* p = szLoginName) { MsgBuf.SetString(p, base_def.USERINFO_ID_LEN, value); } }
        }

        public string NickName
        {
            get { fixed (byte* p = szNickName) { return MsgBuf.GetString(p, base_def.USERINFO_ID_LEN); } }
            set { fixed (byte* p = szNickName) { MsgBuf.SetString(p, base_def.USERINFO_ID_LEN, value); } }
        }

        public string Password
        {
            get { fixed (byte* p = szPassword) { return MsgBuf.GetString(p, base_def.USERINFO_PSW_LEN); } }
            set { fixed (byte* p = szPassword) { MsgBuf.SetString(p, base_def.USERINFO_PSW_LEN, value); } }
        }

        public string OldPassword
        {
            get { fixed (byte* p = szOldPassword) { return MsgBuf.GetString(p, base_def.USERINFO_PSW_LEN); } }
            set { fixed (byte* p = szOldPassword) { MsgBuf.SetString(p, base_def.USERINFO_PSW_LEN, value); } }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Modify_Info_Res
    {
        public int iRes;
        public fixed byte szFailInfo[base_def.LOGIN_ERROR_INFO_LEN];

        public bool Success
        {
            get { return iRes == 0; }
            // This is the only reply here with a Success setter. True writes 0 and false writes 1,
            // so a failure set this way always reads back as code 1.
            set { iRes = value ? 0 : 1; }
        }

        public string FailInfo
        {
            get { fixed (byte* p = szFailInfo) { return MsgBuf.GetString(p, base_def.LOGIN_ERROR_INFO_LEN); } }
            set { fixed (byte* p = szFailInfo) { MsgBuf.SetString(p, base_def.LOGIN_ERROR_INFO_LEN, value); } }
        }
    }

    /// <summary>
    /// Asks for a check code sent to a mobile number.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_GetCheckCode
    {
        /// <summary>
        /// The mobile number is stored as text in MOBILE_NUMBER_LEN bytes; ASCII digits take one
        /// byte each in GBK.
        /// </summary>
        public fixed byte szMobile[base_def.MOBILE_NUMBER_LEN];

        public WPServer_GetCheckCode(string mobile)
        {
            Mobile = mobile;
        }

        public string Mobile
        {
            get { fixed (byte* p = szMobile) { return MsgBuf.GetString(p, base_def.MOBILE_NUMBER_LEN); } }
            set { fixed (byte* p = szMobile) { MsgBuf.SetString(p, base_def.MOBILE_NUMBER_LEN, value); } }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_GetCheckCode_Res
    {
        public int iRes;
        public fixed byte szFailInfo[base_def.LOGIN_ERROR_INFO_LEN];

        public WPServer_GetCheckCode_Res(string failInfo, bool success)
        {
            // Any false success gives code 1. The text is written in both cases, so a successful
            // reply can still carry a message.
            iRes = success ? 0 : 1;
            FailInfo = failInfo;
        }

        public bool Success
        {
            get { return iRes == 0; }
        }

        public string FailInfo
        {
            get { fixed (byte* p = szFailInfo) { return MsgBuf.GetString(p, base_def.LOGIN_ERROR_INFO_LEN); } }
            set { fixed (byte* p = szFailInfo) { MsgBuf.SetString(p, base_def.LOGIN_ERROR_INFO_LEN, value); } }
        }
    }

    /// <summary>
    /// Asks for a new password of the account bound to a mobile number, proven by its check code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_GetNewPassword
    {
        /// <summary>
        /// szCheckCode uses BIND_CODE_LEN, the same length as szVerifyCode in the binding request.
        /// </summary>
        public fixed byte szMobile[base_def.MOBILE_NUMBER_LEN];
        public fixed byte szCheckCode[base_def.BIND_CODE_LEN];
        /// <summary>
        /// iStation follows directly after the two text fields, at offset MOBILE_NUMBER_LEN +
        /// BIND_CODE_LEN.
        /// </summary>
        public int iStation;

        public WPServer_GetNewPassword(string mobile, string checkCode, int station)
        {
            iStation = station;
            Mobile = mobile;
            CheckCode = checkCode;
        }

        public string Mobile
        {
            get { fixed (byte* p = szMobile) { return MsgBuf.GetString(p, base_def.MOBILE_NUMBER_LEN); } }
            set { fixed (byte* p = szMobile) { MsgBuf.SetString(p, base_def.MOBILE_NUMBER_LEN, value); } }
        }

        public string CheckCode
        {
            get { fixed (byte* p = szCheckCode) { return MsgBuf.GetString(p, base_def.BIND_CODE_LEN); } }
            set { fixed (byte* p = szCheckCode) { MsgBuf.SetString(p, base_def.BIND_CODE_LEN, value); } }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_GetNewPassword_Res
    {
        public int iRes;
        /// <summary>
        /// szPassword comes right after iRes at offset 4, so the failure text starts at 4 +
        /// USERINFO_PSW_LEN.
        /// </summary>
        public fixed byte szPassword[base_def.USERINFO_PSW_LEN];
        public fixed byte szFailInfo[base_def.LOGIN_ERROR_INFO_LEN];

        /// <summary>
        /// The constructor fills only iRes and the failure text; Password is written separately
        /// through its own setter.
        /// </summary>
        public WPServer_GetNewPassword_Res(string failInfo, bool success)
        {
            iRes = success ? 0 : 1;
            FailInfo = failInfo;
        }

        public bool Success
        {
            get { return iRes == 0; }
        }

        public string Password
        {
            get { fixed (byte* p = szPassword) { return MsgBuf.GetString(p, base_def.USERINFO_PSW_LEN); } }
            set { fixed (byte* p = szPassword) { MsgBuf.SetString(p, base_def.USERINFO_PSW_LEN, value); } }
        }

        public string FailInfo
        {
            get { fixed (byte* p = szFailInfo) { return MsgBuf.GetString(p, base_def.LOGIN_ERROR_INFO_LEN); } }
            set { fixed (byte* p = szFailInfo) { MsgBuf.SetString(p, base_def.LOGIN_ERROR_INFO_LEN, value); } }
        }
    }

    /// <summary>
    /// Mobile binding; byOP 80 asks for a check code to be sent to Mobile.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Bind_Mobile_Req
    {
        /// <summary>
        /// byOP takes one byte and dwUserID starts right after it at offset 1. This unaligned
        /// layout holds only while Pack = 1 stays, because default packing would insert three
        /// padding bytes before the uint.
        /// </summary>
        public byte byOP;
        public uint dwUserID;
        public fixed byte szMobile[base_def.MOBILE_NUMBER_LEN];
        public fixed byte szOldMobile[base_def.MOBILE_NUMBER_LEN];
        public fixed byte szVerifyCode[base_def.BIND_CODE_LEN];

        public WPServer_Bind_Mobile_Req(byte op, uint userId, string mobile, string oldMobile, string verifyCode)
        {
            byOP = op;
            dwUserID = userId;
            Mobile = mobile;
            OldMobile = oldMobile;
            // The order of these setters does not matter, since each one clears and writes only
            // its own buffer.
            VerifyCode = verifyCode;
        }

        public string Mobile
        {
            get { fixed (byte* p = szMobile) { return MsgBuf.GetString(p, base_def.MOBILE_NUMBER_LEN); } }
            set { fixed (byte* p = szMobile) { MsgBuf.SetString(p, base_def.MOBILE_NUMBER_LEN, value); } }
        }

        public string OldMobile
        {
            get { fixed (byte* p = szOldMobile) { return MsgBuf.GetString(p, base_def.MOBILE_NUMBER_LEN); } }
            set { fixed (byte* p = szOldMobile) { MsgBuf.SetString(p, base_def.MOBILE_NUMBER_LEN, value); } }
        }

        public string VerifyCode
        {
            get { fixed (byte* p = szVerifyCode) { return MsgBuf.GetString(p, base_def.BIND_CODE_LEN); } }
            set { fixed (byte* p = szVerifyCode) { MsgBuf.SetString(p, base_def.BIND_CODE_LEN, value); } }
        }
    }

    /// <summary>
    /// bSuccess 1 is success; otherwise ResultInfo says why.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Bind_Mobile_Resp
    {
        /// <summary>
        /// bSuccess is a single byte, so szResultInfo begins at offset 1 rather than at 4 as in the
        /// replies with an int code.
        /// </summary>
        public byte bSuccess;
        public fixed byte szResultInfo[base_def.LOGIN_ERROR_INFO_LEN];

        /// <summary>
        /// No property wraps bSuccess; read and write that byte directly.
        /// </summary>
        public string ResultInfo
        {
            get { fixed (byte* p = szResultInfo) { return MsgBuf.GetString(p, base_def.LOGIN_ERROR_INFO_LEN); } }
            set { fixed (byte* p = szResultInfo) { MsgBuf.SetString(p, base_def.LOGIN_ERROR_INFO_LEN, value); } }
        }
    }
}
