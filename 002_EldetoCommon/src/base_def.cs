namespace Eldeto.Common
{
    // int C++ 32 bit, C# 16 bit, java 16 bit
    // uint C++ 32 bit, C# 32 bit, java 16 bit

    /// <summary>
    /// 基本定义
    /// </summary>
    public class base_def
    {
        // include Proj_Base.h
        public const int MAX_PKG_SIZE = 1024;//1024//4096
        public const int SOCKET_BUFFER = 10240;
        public const uint CONNECTION_TIMEOUT = 30;

        public const byte HALL_ID = 3;
        public const int SORT_ID = 338;

        //----------define.h
        public const int USERINFO_ID_LEN = 33; // 字符串最大长度
        /// <summary>
        /// Passwords share the ID length of 33. BANK_PSW_LEN below is 33 - 13 = 20.
        /// </summary>
        public const int USERINFO_PSW_LEN = USERINFO_ID_LEN; // 字符串最大长度
        public const int LOGIN_ERROR_INFO_LEN = 128;

        /** define in define.h
        */
        public const int SERIAL_NUMBER_LEN = 16; //字符串长度

        /** 角色相关字段长度 define in define.h.
        */
        public const int COMBO_NAME_LEN = 17; // 角色别名长度
        public const int COMBO_DUTY_LEN = COMBO_NAME_LEN; // 角色职权长度

        /*CS_NAME 范围 1-9,a-z,A-Z*/
        public const int CS_NAME_LEN = 64;

        //define in roomdefine_bank.h
        public const byte BANK_PSW_LEN = USERINFO_PSW_LEN - 13;// 保险箱密码最大长度

        // 常用定义
        public const int CONST_USERINFO_ID_LEN = USERINFO_ID_LEN; //字符串最大长度
        public const int CONST_USERINFO_PSW_LEN = USERINFO_ID_LEN; //字符串最大长度
        public const int CONST_BANK_PSW_LEN = BANK_PSW_LEN;// 保险箱密码最大长度

        /** 
        * 跨服务器传输的聊天消息最大数据长度，用于min聊天或用户交互信息（如放炮/发鲜花...）
        */
        public const int CHAT_DATA_LEN = 256;

        /** 
        * 用于广播发送对话区的定长列表，用于名人堂等
        */
        public const int CONST_LISTBUF_LEN = 1000; // 自u文件有缩小(600)至与redfine.h一致(1024)

        // define in gameprop.h
        public const int ITEM_EFFECT_NUM_MAX = 3;
        public const int ITEM_NAME_LEN = 32;
        public const int ITEM_DESCRIPTION_LEN = 128;

        #region 短息绑定相关
        /// <summary>
        /// 手机号长度
        /// </summary>
        public const int MOBILE_NUMBER_LEN = 16;

        /// <summary>
        /// 绑定款待码长度
        /// </summary>
        public const int BIND_CODE_LEN = 16;
        #endregion // 短息绑定相关

        /// <summary>
        /// define in cscfgdef.h
        /// </summary>
        public const int _MACHINE_LEN = 65; // MACHINE名称最大长度

        /// <summary>
        /// define in cscfgdef.h
        /// </summary>
        public const int _SERVER_NAME_LEN = 32; // 服务器名称最大长度

        /// <summary>
        /// define in cscfgdef.h
        /// </summary>
        public const int _DB_NAME_LEN = 16;

        /// <summary>
        /// define in cscfgdef.h
        /// </summary>
        public const int _DB_ID_LEN = 16;

        /// <summary>
        /// define in cscfgdef.h
        /// </summary>
        public const int _DB_PSW_LEN = 32;

        /// <summary>
        /// define in cscfgdef.h
        /// </summary>
        public const int _GAME_CLASS_LEN = 16;

        /// <summary>
        /// define in cscfgdef.h
        /// </summary>
        public const int _GAME_TYPE_LEN = 14;

        /// <summary>
        /// define in cscfgdef.h
        /// </summary>
        public const int _MONEY_NAME_LEN = 7;

        /// <summary>
        /// define in cscfgdef.h
        /// </summary>
        public const int _MONEY_UNIT_LEN = 7;

        /// <summary>
        /// define in cscfgdef.h
        /// </summary>
        public const int _SCORE_NAME_LEN = 5;

        /// <summary>
        /// define in cscfgdef.h
        /// </summary>
        public const int _SCORE_UNIT_LEN = 3;

        /// <summary>
        /// define in cscfgdef.h
        /// </summary>
        public const int _STR_LEN = _MONEY_UNIT_LEN * 18 + 1;//127

        public const int _MONEY_NAME_LEN_2 = 11;
        public const int _STR_LEN21 = 202;
        // end include Proj_Base.h

        // 用户状态标志  define.h
        public const byte USERDATA_IAMREADY = 0x80;// 点击准备按钮
        public const byte USERDATA_WATCHER = 0x40;
        public const byte USERDATA_PLAYING = 0x20;
        public const byte USERDATA_STOPEQUIP = 0x10;// 可以请求换台
        public const byte USERDATA_ALLOWWATCH = 0x08;
        public const byte USERDATA_STOPEQUIP_3 = 0x04;
        public const byte USERDATA_CUTTING = 0x02;
        public const byte USERDATA_NOTALLOWINVITE = 0x01;

        // 手机运营商
        public const int STATION_AnHuiYiDong = 424;
        public const int STATION_AnHuiDianXin = 426;

        /*************** 登陆反馈相关 ***************** define in roomdefine_error.h*/
        // 进入游戏服务器失败
        public const byte GS_HALL_COMEINROOM_FAIL_ALREADYUSER = 1;// 重复的用户
        public const byte GS_HALL_COMEINROOM_FAIL_NALLOW_SCORE_L = 2;// 房间要求分数低于下限
        public const byte GS_HALL_COMEINROOM_FAIL_NALLOW_SCORE_H = 3;// 房间要求分数高于上限
        public const byte GS_HALL_COMEINROOM_FAIL_NALLOW_RUNAWAY_H = 4;// 房间要求逃跑值高于上限
        public const byte GS_HALL_COMEINROOM_FAIL_NALLOW_CUT_H = 5;// 房间要求掉线值高于上限
        public const byte GS_HALL_COMEINROOM_FAIL_NALLOW_NETSPEED_H = 6;// 房间要求网速低于下限
        public const byte GS_HALL_COMEINROOM_FAIL_NALLOW_IP_H = 7;// 房间只允许本地IP进入
        public const byte GS_HALL_COMEINROOM_FAIL_USER_SCORE_L = 8;// 用户分数低于要求
        public const byte GS_HALL_COMEINROOM_FAIL_USER_SCORE_H = 9;// 用户分数高于要求
        public const byte GS_HALL_COMEINROOM_FAIL_USER_RUNAWAY_H = 10;// 用户逃跑值高于要求
        public const byte GS_HALL_COMEINROOM_FAIL_USER_CUT_H = 11;// 用户掉线值高于要求
        public const byte GS_HALL_COMEINROOM_FAIL_USER_NETSPEED_H = 12;// 用户网速低于要求
        public const byte GS_HALL_COMEINROOM_FAIL_USER_IP_H = 13;// 移动用户禁止入本房间
        public const byte GS_HALL_COMEINROOM_FAIL_PSW_FAIL = 14;// 密码错误
        public const byte GS_HALL_COMEINROOM_FAIL_YOURSCORE_L = 15;// 要求除本身积分外还有能力房间入门积分
        public const byte GS_HALL_COMEINROOM_FAIL_NOPLAYING = 16;// 只允许游戏用户进入游戏房间
        public const byte GS_HALL_COMEINROOM_FAIL_LOWPOINT = 17;// 本桌分数不够，不允许加入
        public const byte GS_HALL_COMEINROOM_FAIL_GAMEBEGIN = 18;// 游戏已经开始
        public const byte GS_HALL_COMEINROOM_FAIL_NOUSER = 19;// 您已经不在于该游戏中（可能超时）
        public const byte GS_HALL_COMEINROOM_FAIL_WATCHERSFULL = 20;// 观战者已满，不能加入
        public const byte GS_HALL_COMEINROOM_FAIL_QUENEING = 21;// 排队中此情况不允许进入
        public const byte GS_HALL_COMEINROOM_FAIL_MUST_QUENE = 22;// 排队模式，直接加入
        public const byte GS_HALL_COMEINROOM_FAIL_FULL = 23;// 非排队模式，游戏无空位，不能加入
        /// <summary>
        /// 255 is the catch-all code for an unknown failure reason.
        /// </summary>
        public const byte GS_HALL_COMEINROOM_FAIL_FAIL = 255;// 未知原因

        /////////////	锁定服务器	///////////////

        // define in roomdefine_bank.h
        public const byte PROP_BANK_DRAWMONEY_SUCCESS = 1;//取款成功
        public const byte PROP_BANK_DRAWMONEY_FAIL_MONEY_L = 2;// 取款失败,保险箱中的资金低于取款数值
        public const byte PROP_BANK_DRAWMONEY_FAIL_TESTROOM = 3;// 体验场不提供存取金
        public const byte PROP_BANK_DRAWMONEY_FAIL_PASSWORD = 4;// 密码错误
        public const byte PROP_BANK_SAVEMONEY_SUCCESS = 5;// 存储成功
        public const byte PROP_BANK_SAVEMONEY_FAIL_MONEY_L = 6;// 存入失败，您持有的资金低于存入金额
        public const byte PROP_BANK_SAVEMONEY_FAIL_TESTROOM = 7;// 存入失败，体验场不提供存取金
        public const byte PROP_BANK_SAVEMONEY_FAIL_PLAYING = 8;// 存入失败，游戏状态中不允许存入游戏币
        public const byte PROP_BANK_FAIL_FIRSTUSE_PSW_NULL = 9;// 第一次使用保险箱，设置密码
        public const byte PROP_BANK_CHGPSW_SUCCESS = 10;// 修改保险箱密码成功
        public const byte PROP_BANK_CHGPSW_FAIL_TESTROOM = 11;// 体验场不提供存取金
        public const byte PROP_BANK_CHGPSW_FAIL_OLD = 12;// 旧密码错误
        public const byte PROP_BANK_CHGPSW_FAIL_NEW_MIN_SIX = 13;// 新密码至少要6位
        public const byte PROP_BANK_CHGPSW_FAIL_NETBUSY = 14;// 网络数据繁忙
        public const byte PROP_BANK_DRAWMONEY_FAIL_PLAYING = 15;// 取款失败，游戏状态中不允许取光游戏币
        public const byte PROP_BANK_DRAWMONEY_FAIL_LOCKED = 16;// 取款失败，您的帐户已被锁定

        // 奖品定义，define in Hall_gamedata.h
        public const int TASK_TITLE_LEN = 16;// 任务面板标题长度
        public const int TASK_INFO_LEN = 32;/// 任务面板信息长度
        public const int TASK_PRISE_DESC = 32;/// 任务面板信息长度
        public const int MAX_PRISE_NUM = 3;///最大奖励项数


    }
}
