/*
 * Static logging gate over Unity's Debug output. The DEBUG flag switches console logging.
 * MobileFileLog switches buffered writes to a log file on the Android sdcard, and LogToFile
 * batches text into hourly files under the desktop application-data folder. Each file path keeps
 * its own StringBuilder and last-flush tick count. A path flushes only when a call arrives five
 * seconds or more after its last flush, so text appended inside that window waits in memory for a
 * later call.
 */
using System;
using System.IO;
using System.Text;
using Eldeto.Common;
using Eldeto.Game.Utility.Convert;
using UnityEngine;


public class DebugManager
{
    /// <summary>
    /// When false, console logging, LogToBase and desktop LogToFile do nothing, but Log(string)
    /// still writes the mobile file if MobileFileLog is set.
    /// </summary>
    public static bool DEBUG = false;
    public static bool MobileFileLog = false;


    public static void Log(string tag, object msg)
    {
        if (DEBUG == false)
        {
            return;
        }

        Debug.Log(tag + "  --->:" + msg);
    }

    /// <summary>
    /// Pending desktop text and the tick count of its last flush, shared by every LogToFile call;
    /// lastTime starts at 0, so the first call flushes at once.
    /// </summary>
    static StringBuilder builder;
    static long lastTime;

    public static void Log(string msg)
    {
         if (DEBUG)
        {
            Debug.Log(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:ffff") +"---" +msg);
        }
         if (MobileFileLog)
         {
             LogToMobile(msg);
         }

    }
    public static void Log(object msg)
    {
        if (DEBUG)
        {
            Debug.Log(msg);
        }
    }
    public static void LogErr(object msg)
    {
        if (DEBUG)
        {
            Debug.LogError(msg);
        }
    }
    public static void LogWarning(object msg)
    {
        if (DEBUG)
        {
            Debug.LogWarning(msg);
        }
    }

    public static void LogToFile(string text)
    {
        // On phones, file logging goes through Log(string), so it follows DEBUG and MobileFileLog
        // rather than writing the desktop folder.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Log(text);
            return;
        }
        if (!DEBUG)
            return;

        text = Environment.NewLine + Environment.NewLine + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:ffff") + "-------------------------" + Environment.NewLine + text;

        if (builder == null)
        {
            builder = new StringBuilder();
        }

        // A tick is 100 ns, so 5,000,000 ticks is five seconds; calls within that span of the last
        // flush only append.
        if (DateTime.Now.Ticks - lastTime < 5 * 1000 * 1000)
        {
            builder.Append(text);
            return;
        }


        lastTime = DateTime.Now.Ticks;


        // Buffered text goes before the current text, so entries stay in call order within the
        // file.
        text = builder.ToString() + text;
        builder = new StringBuilder();



        var path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        path = Path.Combine(path, "Unity3dLogFenrorex");
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        // Files are named by date and hour, so all flushes within the same hour append to one
        // file.
        path = Path.Combine(path, DateTime.Now.ToString("yyyy-MM-dd_HH")+ ".txt");

        File.AppendAllText(path, text);
    }


    public static void LogToBase(string msg)
    {
        if (DEBUG)
        {
            Log(msg);
            // The same message is also handed to HallModule.Singleton, not only the console.
            HallModule.Singleton.Log(msg);
        }
    }

    public static void LogToBase(byte[] data,int offset,int len)
    {
        if (DEBUG)
        {
            // The console gets len bytes from offset as hex, while HallModule receives the whole
            // array.
            Log(BitConverterUtility.BytesToHexString(data, offset, len));
            HallModule.Singleton.Log(data);
        }
    }


    /// <summary>
    /// Mobile counterparts of builder and lastTime, batching the same way for the sdcard file.
    /// </summary>
    static StringBuilder M_builder;
    static long M_lastTime;
    private static void LogToMobile(string text)
    {
        if (!MobileFileLog)
        {
            return;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            text = Environment.NewLine + Environment.NewLine + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:ffff") + "-------------------------" + Environment.NewLine + text;

            if (M_builder == null)
            {
                M_builder = new StringBuilder();
            }

            if (DateTime.Now.Ticks - M_lastTime < 5 * 1000 * 1000)
            {
                M_builder.Append(text);
                return;
            }


            M_lastTime = DateTime.Now.Ticks;


            text = M_builder.ToString() + text;
            M_builder = new StringBuilder();
            // Any I/O failure is swallowed, and the batch already taken out of M_builder is not
            // written.
            try
            {

                var path = "/sdcard/";
                path = Path.Combine(path, "fenrorex_log");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                path = Path.Combine(path, DateTime.Now.ToString("yyyy-MM-dd_HH") + ".txt");

                File.AppendAllText(path, text);
            }catch
            {

            }
        }
    }
}
