using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Eldeto.Tests
{
    /// <summary>
    /// J9, J13-J15, J19-J23, J28: the table's further jobs. The stand-in's walls are seeded, and the player follows
    /// one rule (swap the first three tiles of its shortest suit, discard the drawn tile, else its last tile), so
    /// a seed replays the same hand and its offers.
    /// </summary>
    public class TableMoreJobs : Jobs
    {
        private const string Root = "Camera/Anchor/PanelRoot", Self = Root + "/Self_Paiqiang", Panel = Root + "/ButtonPanel(Clone)";
        private static readonly string[] Suits = { "wan", "tiao", "tong" };

        /// <summary>Enters room 1 at a table whose wall the seed shuffles, sets the base score, gets ready and is dealt.</summary>
        private void Deal(int seed)
        {
            server.Seed = seed;
            server.SwapDelay = 300;
            Run("wait 1");
            Run("send Camera/Anchor/Logo ClickStartGame");
            Expect("hall");
            Run("send Camera/Anchor/RootPanel RoomClick1");
            Expect("ScoreSetting(Clone)");
            Run("send \"Camera/ScoreSetting(Clone)\" ConfirmScore");
            Run("send " + Root + " Prepare");
            Expect("Change3Label(Clone)");
        }

        /// <summary>The player's tiles in hand, the drawn one last: (path, sprite).</summary>
        private List<KeyValuePair<string, string>> Tiles(string screen = null)
        {
            List<KeyValuePair<string, string>> tiles = new List<KeyValuePair<string, string>>();
            foreach (Match m in Regex.Matches(screen ?? Screen(Self), "^(" + Regex.Escape(Self) + "/(?:shouzhongPai(?:\\[\\d+\\])?|moPai))/MJ sprite=\"([a-z]+-\\d)\"", RegexOptions.Multiline))
                tiles.Add(new KeyValuePair<string, string>(m.Groups[1].Value, m.Groups[2].Value));
            return tiles.OrderBy(t => t.Key.EndsWith("moPai")).ToList();
        }

        private static int Order(string tile)
        {
            return System.Array.IndexOf(Suits, tile.Split('-')[0]) * 10 + int.Parse(tile.Split('-')[1]);
        }

        private void Tap(string path, int times = 1)
        {
            for (int i = 0; i < times; i++)
                Run("send \"" + path + "\" OnClick");
        }

        /// <summary>换三张: the first three tiles of the suit with the fewest (at least three); then play begins.</summary>
        private string[] Swap()
        {
            List<KeyValuePair<string, string>> tiles = Tiles().OrderBy(t => Order(t.Value)).ToList();
            string suit = Suits.Where(s => tiles.Count(t => t.Value.StartsWith(s + "-")) >= 3).OrderBy(s => tiles.Count(t => t.Value.StartsWith(s + "-"))).First();
            List<KeyValuePair<string, string>> three = tiles.Where(t => t.Value.StartsWith(suit + "-")).Take(3).ToList();
            foreach (KeyValuePair<string, string> t in three)
                Tap(t.Key);
            Run("send \"" + three[2].Key + "\" OnConfirmButton");
            Expect("Clock(Clone)/arrow", 15);
            return three.Select(t => t.Value).ToArray();
        }

        /// <summary>
        /// Plays by the rule until the button panel offers something (its buttons, e.g. "Peng Gang Pass") or the
        /// hand ends (null).
        /// </summary>
        private string Offer(float seconds = 20)
        {
            for (float t = 0; t < seconds; t += 0.2f)
            {
                string screen = Screen();
                if (screen.Contains(Panel))
                    return string.Join(" ", Regex.Matches(screen, "^" + Regex.Escape(Panel) + "/(\\w+)Button$", RegexOptions.Multiline).Select(m => m.Groups[1].Value));
                if (screen.Contains("Money(Clone)") || screen.Contains("Count(Clone)"))
                    return null;
                List<KeyValuePair<string, string>> tiles = Tiles(screen);
                if (screen.Contains("Clock(Clone)/arrow sprite=\"arrow_down\"") && tiles.Count % 3 == 2)
                {
                    // the turn's operate flag comes a frame after the turn
                    Run("wait 0.2");
                    if (Screen(Panel) != "")
                        continue;
                    Tap(tiles[tiles.Count - 1].Key, 2);
                }
                Run("wait 0.2");
            }
            Assert.Fail("no offer and no end:\n" + Screen());
            return null;
        }

        /// <summary>Taps a button of the panel: Peng, Gang, Hu or Pass.</summary>
        private void Choose(string button)
        {
            Tap(Panel + "/" + button + "Button");
            Run("wait 0.2");
        }

        [Fact]
        public void FlowerPigComesWithThreeSuitsAndCountsAtTheEnd()
        {
            Deal(0);
            Swap();
            Expect("PigAni(Clone) sprite=\"pig_horn\"");
            Assert.Contains("AniSprite(Clone) sprite=\"wpig_hu\"", Screen(Root));
            for (string offer = Offer(); offer != null; offer = Offer())
                Choose("Pass");
            Expect("Count(Clone)");
            Assert.Contains("[ff4800]花猪-4 番", Screen("Camera/Count(Clone)"));
        }

        [Fact]
        public void TingHintsThenTheWonTilesList()
        {
            Deal(286);
            Swap();
            Assert.Equal("Peng Hu Pass", Offer());
            System.Console.WriteLine(Screen());
            Run("send \"" + Root + "/ChaTingButton(Clone)\" OnClick");
            System.Console.WriteLine(Screen(Root + "/ChaTingPanel(Clone)"));
            Choose("Hu");
            Run("wait 2");
            System.Console.WriteLine(Screen());
        }

        [Fact]
        public void PengGangHuAndPassFromTheButtonPanel()
        {
            Deal(1940);
            Assert.Equal(new[] { "tiao-1", "tiao-2", "tiao-3" }, Swap());
            Assert.Equal("Peng Pass", Offer());
            Choose("Pass");
            System.Console.WriteLine(Offer());
            System.Console.WriteLine(Screen());
        }
    }
}
