using System;
using System.Text;

namespace Eldeto
{
    /// <summary>
    /// Log output of the network layer (002) and of namespace Eldeto.*, written to the console.
    /// It sits in namespace Eldeto, so files inside Eldeto.* find it before UnityEngine.Debug,
    /// while the global UI files keep UnityEngine.Debug.
    /// </summary>
    public static class Debug
    {
        /// <summary>
        /// Log() output is written only while this is true; warnings and errors always are.
        /// </summary>
        public static bool LogInfo = true;

        /// <summary>
        /// When true, BaseModule hands every message to the UI handlers, even those a module
        /// has already handled (HallModule hooks most of them).
        /// </summary>
        public static bool _alwaysCallUiMsgHandler = true;

        private static readonly object s_lock = new object();

        public static void Log()
        {
            Write(Console.Out, LogInfo, "");
        }

        public static void Log(object obj)
        {
            Write(Console.Out, LogInfo, Convert.ToString(obj));
        }

        public static void Log(string format, params object[] args)
        {
            Write(Console.Out, LogInfo, Format(format, args));
        }

        /// <summary>
        /// Hex dump of data from offset; len 0 dumps to the end of the array.
        /// </summary>
        public static void Log(byte[] data, int offset, int len)
        {
            if (!LogInfo || data == null) return;
            if (len <= 0 || offset + len > data.Length) len = data.Length - offset;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < len; i++)
            {
                sb.Append(data[offset + i].ToString("X2")).Append(i % 16 == 15 ? '\n' : ' ');
            }
            Write(Console.Out, true, sb.ToString());
        }

        public static void LogWarning(object obj)
        {
            Write(Console.Out, true, "WARNING: " + obj);
        }

        public static void LogWarning(string format, params object[] args)
        {
            Write(Console.Out, true, "WARNING: " + Format(format, args));
        }

        public static void LogError(object obj)
        {
            Write(Console.Error, true, "ERROR: " + obj);
        }

        public static void LogError(string format, params object[] args)
        {
            Write(Console.Error, true, "ERROR: " + Format(format, args));
        }

        // A format with no arguments is printed as it is, so text holding braces stays intact.
        private static string Format(string format, object[] args)
        {
            if (format == null) return "";
            if (args == null || args.Length == 0) return format;
            try
            {
                return string.Format(format, args);
            }
            catch (FormatException)
            {
                return format + " " + string.Join(", ", args);
            }
        }

        private static void Write(System.IO.TextWriter w, bool enabled, string text)
        {
            if (!enabled) return;
            lock (s_lock)
            {
                w.WriteLine(text);
            }
        }
    }
}
