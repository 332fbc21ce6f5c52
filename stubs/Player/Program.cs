// Stand-in for Unity's player executable: loads StartGame, runs about 30 frames a second and reads commands from stdin.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace EldetoPlayer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Console.OutputEncoding = new UTF8Encoding(false);
            Console.InputEncoding = new UTF8Encoding(false);
            string prefs = Environment.GetEnvironmentVariable("ELDETO_PREFS");
            Player player = new Player(Path.Combine(AppContext.BaseDirectory, "Resources"),
                string.IsNullOrEmpty(prefs) ? Path.Combine(Directory.GetCurrentDirectory(), "eldeto-prefs.txt") : prefs,
                Environment.GetEnvironmentVariable("ELDETO_PLATFORM") == "Android");
            // Command output alone goes to stdout; whatever the game writes to the console goes to stderr.
            player.Out = Console.Out;
            Console.SetOut(Console.Error);

            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();

            player.Start();
            Stopwatch clock = Stopwatch.StartNew();
            while (!player.HasQuit)
            {
                string line;
                int left = (int)(Player.FrameTime * 1000 - clock.ElapsedMilliseconds);
                // Unlike Unity's player, whose frames go on whatever the input, every queued
                // command runs before the next frame, so a burst of stdin lines holds frames back
                // until the queue empties.
                if (lines.TryTake(out line, Math.Max(left, 0)))
                {
                    player.Execute(line);
                    continue;
                }
                if (lines.IsCompleted)
                {
                    player.Quit();
                    break;
                }
                if (clock.ElapsedMilliseconds >= Player.FrameTime * 1000)
                {
                    clock.Restart();
                    player.RunFrame();
                }
            }
            player.Out.Flush();
            Environment.Exit(0);
            return 0;
        }
    }
}
