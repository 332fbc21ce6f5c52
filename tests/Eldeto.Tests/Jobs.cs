using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using EldetoServer;
using Xunit;

// The servers' stand-in and the network core keep process-wide state: no test runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Eldeto.Tests
{
    /// <summary>
    /// A user at the program: the player, started as a fresh program (its own load context, so the game's
    /// statics start anew), typed commands, and the servers' stand-in started on free loopback ports.
    /// </summary>
    public class Jobs : IDisposable
    {
        protected readonly Server server = new Server();
        protected readonly string m_prefs = Path.GetTempFileName();
        private readonly StringWriter m_out = new StringWriter();
        private readonly object m_player;
        private readonly MethodInfo m_execute;

        private class Program : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name)
            {
                string file = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                bool own = name.Name == "Player" || name.Name == "Eldeto" || name.Name == "UnityEngine";
                return own ? LoadFromAssemblyPath(file) : null;
            }
        }

        public Jobs() : this(false) { }

        /// <summary>prefs: the saved PlayerPrefs the program starts with, "key=value" each.</summary>
        protected Jobs(bool android, params string[] prefs)
        {
            foreach (string p in prefs)
                File.AppendAllText(m_prefs, p.Substring(0, p.IndexOf('=')) + "\ts\t" + p.Substring(p.IndexOf('=') + 1) + "\n");
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            server.BotDelay = 50;
            server.Start(0, 0, 7);
            Environment.SetEnvironmentVariable("ELDETO_SERVER", "127.0.0.1:" + server.Port);
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + server.HttpPort);
            Type type = new Program().LoadFromAssemblyName(new AssemblyName("Player")).GetType("EldetoPlayer.Player");
            m_player = Activator.CreateInstance(type, Path.Combine(AppContext.BaseDirectory, "Resources"), m_prefs, android);
            type.GetField("Out").SetValue(m_player, m_out);
            m_execute = type.GetMethod("Execute");
            type.GetMethod("Start").Invoke(m_player, null);
        }

        public virtual void Dispose()
        {
            Run("quit");
            server.Stop();
            File.Delete(m_prefs);
        }

        /// <summary>One typed command; what the player printed.</summary>
        protected string Run(string command)
        {
            m_out.GetStringBuilder().Clear();
            m_execute.Invoke(m_player, new object[] { command });
            return m_out.ToString();
        }

        protected bool HasQuit
        {
            get { return (bool)m_player.GetType().GetProperty("HasQuit").GetValue(m_player); }
        }

        protected string Screen(string path = null)
        {
            return Run(path == null ? "show" : "show \"" + path + "\"");
        }

        protected string Scene
        {
            get { return Run("scene").Trim(); }
        }

        /// <summary>Runs frames until the screen shows the text (or the scene is the one named), at most the given seconds.</summary>
        protected void Expect(string text, float seconds = 10)
        {
            for (float t = 0; t < seconds; t += 0.2f)
            {
                if (Scene == text)
                {
                    Run("wait 0.1"); // a user sees a scene once its first frame has run
                    return;
                }
                if (Screen().Contains(text))
                    return;
                Run("wait 0.2");
            }
            Assert.Fail("no \"" + text + "\" in scene " + Scene + ":\n" + Screen());
        }
    }

    public class StartScreenJobs : Jobs
    {
        public StartScreenJobs() : base(false, "cache_name=someone") { }

        [Fact]
        public void QuitDialogCancelsThenQuits()
        {
            Run("wait 1");
            Assert.Contains("Camera/Anchor/Logo", Screen());
            Run("send Camera/Anchor/Logo QuitGame");
            Assert.Contains("确定要退出游戏吗", Screen("Camera/Dialog(Clone)"));
            Run("send \"Camera/Dialog(Clone)\" DoCancel");
            Run("wait 0.5");
            Assert.Equal("", Screen("Camera/Dialog(Clone)"));

            Run("send Camera/Anchor/Logo QuitGame");
            Run("send \"Camera/Dialog(Clone)\" DoSure");
            Run("wait 2");
            Assert.True(HasQuit);
            Assert.DoesNotContain("cache_name", File.ReadAllText(m_prefs)); // GlobalInit.OnApplicationQuit ran
        }
    }
}
