using System;
using System.IO;
using System.Linq;
using System.Text;
using EldetoPlayer;
using UnityEngine;
using Xunit;

// The engine stand-in and the network core are process-wide singletons: no test runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Eldeto.Tests
{
    /// <summary>The player as the program starts it, with fresh PlayerPrefs; helpers that read the screen.</summary>
    public class Jobs : IDisposable
    {
        protected readonly Player player;
        private readonly string m_prefs = Path.GetTempFileName();

        public Jobs()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            player = new Player(Path.Combine(AppContext.BaseDirectory, "Resources"), m_prefs, false);
            player.Start();
        }

        public virtual void Dispose()
        {
            File.Delete(m_prefs);
        }

        protected string Screen(string path = null)
        {
            return string.Join("\n", player.Show(path));
        }

        /// <summary>Runs frames until the screen shows the text (or the scene is the one named), at most the given seconds.</summary>
        protected bool WaitFor(string text, float seconds = 10)
        {
            for (float t = 0; t < seconds; t += 0.2f)
            {
                if (player.Scene == text || Screen().Contains(text))
                    return true;
                player.Wait(0.2f);
            }
            return false;
        }
    }

    public class StartScreenJobs : Jobs
    {
        [Fact]
        public void QuitDialogCancelsThenQuits()
        {
            player.Wait(1);
            Assert.Contains("Camera/Anchor/Logo", Screen());
            player.Send("Camera/Anchor/Logo", "QuitGame");
            player.Wait(0.5f);
            Assert.Contains("确定要退出游戏吗", Screen("Camera/Dialog(Clone)"));
            player.Send("Camera/Dialog(Clone)", "DoCancel");
            player.Wait(0.5f);
            Assert.Null(player.Find("Camera/Dialog(Clone)"));
            Assert.False(player.HasQuit);

            PlayerPrefs.SetString("cache_name", "someone");
            player.Send("Camera/Anchor/Logo", "QuitGame");
            player.Wait(0.5f);
            player.Send("Camera/Dialog(Clone)", "DoSure");
            player.Wait(2);
            Assert.True(player.HasQuit);
            Assert.Equal("", PlayerPrefs.GetString("cache_name")); // GlobalInit.OnApplicationQuit ran
        }
    }
}
