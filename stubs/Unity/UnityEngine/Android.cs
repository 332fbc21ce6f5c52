// Stand-in for Unity's AndroidJavaClass/AndroidJavaObject: answers the Java calls the game makes, as this machine's
// "Java side": version code 1 and no update service (the newest version is not known, -1), no channel info,
// statistics ignored, pay always unpaid.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal readonly string className;

        internal AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            // pay / AliPay(info, objectName, callback): the Java side answers through UnitySendMessage, here with a failure.
            if ((methodName == "pay" || methodName == "AliPay") && args.Length >= 3)
            {
                string target = Convert.ToString(args[1]), callback = Convert.ToString(args[2]);
                string answer = methodName == "AliPay" ? "resultStatus={6001};memo={支付失败};result={}" : "支付失败";
                EngineHost.QueueOnFrame(delegate
                {
                    GameObject go = GameObject.Find(target);
                    if (go != null)
                        go.SendMessage(callback, answer);
                });
            }
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            object r = null;
            if (methodName == "getCurrentVersionCode")
                r = 1;
            else if (methodName == "getNewVersionCode")
                r = -1;
            else if (typeof(ReturnType) == typeof(string))
                r = "";
            return r == null ? default(ReturnType) : (ReturnType)r;
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            object r = typeof(FieldType) == typeof(AndroidJavaObject) ? new AndroidJavaObject(className + "." + fieldName) : null;
            return (FieldType)r;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
