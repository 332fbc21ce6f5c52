using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Eldeto.Tests
{
    /// <summary>The table's steps a user takes, shared by the table's job tests (it holds no tests, so that a class deriving from it runs only its own).</summary>
    public class TableJobs : Jobs
    {
        protected const string Root = "Camera/Anchor/PanelRoot", Hand = Root + "/Self_Paiqiang";
        protected const string Price = "Camera/ScoreSetting(Clone)", Accept = "Camera/ScoreAccept", Sheet = "Camera/Count(Clone)";

        public TableJobs()
        {
            server.SwapDelay = 0; // the client's swap animation is cut short unless a test looks at it
        }

        /// <summary>A guest from the first screen into the lobby.</summary>
        protected void EnterLobby()
        {
            Run("wait 1");
            Run("send Camera/Anchor/Logo ClickStartGame");
            Expect("RootPanel/g1/label sprite="); // the rooms are known
        }

        /// <summary>From the first screen to the table of a level-1 room.</summary>
        protected void EnterRoom()
        {
            EnterLobby();
            Run("send Camera/Anchor/RootPanel RoomClick1");
            Expect("game");
        }

        /// <summary>Takes the base score the dialog offers first, gets ready and waits for the deal and the prompt to swap three.</summary>
        protected void GetDealt()
        {
            Expect(Price + "/Score/score1/Label");
            Run("send \"" + Price + "\" ConfirmScore");
            Run("send " + Root + " Prepare");
            Expect("Camera/Change3Label(Clone)");
        }

        /// <summary>The player's tiles in hand (path of the tile, its sprite), the drawn tile last.</summary>
        protected List<KeyValuePair<string, string>> Tiles()
        {
            return Regex.Matches(Screen(Hand), "^(\\S+)/MJ sprite=\"([a-z]+-\\d)\"", RegexOptions.Multiline)
                .Select(m => new KeyValuePair<string, string>(m.Groups[1].Value, m.Groups[2].Value)).ToList();
        }

        /// <summary>Taps three tiles of a suit that has three and confirms; the tiles given.</summary>
        protected string[] SwapThree()
        {
            var three = Tiles().GroupBy(t => t.Value.Split('-')[0]).First(g => g.Count() >= 3).Take(3).ToList();
            foreach (var t in three)
                Run("send " + t.Key + " OnClick");
            Assert.Contains("Camera/ConfirmButton(Clone)", Screen());
            Run("send " + three[2].Key + " OnConfirmButton");
            return three.Select(t => t.Value).ToArray();
        }

        /// <summary>Discards each drawn tile (tapped twice) and passes every claim until the score sheet shows.</summary>
        protected void PlayToTheEnd()
        {
            for (int i = 0; i < 300; i++)
            {
                string screen = Screen();
                if (screen.Contains(Sheet))
                    return;
                if (screen.Contains("ButtonPanel"))
                    Run("send " + Root + " PassAction");
                else if (screen.Contains("arrow sprite=\"arrow_down\"") && screen.Contains(Hand + "/moPai"))
                {
                    Run("send " + Hand + "/moPai OnClick");
                    Run("send " + Hand + "/moPai OnClick");
                }
                Run("wait 0.2");
            }
            Assert.Fail("the hand did not end:\n" + Screen());
        }

        /// <summary>Runs frames until the screen matches the pattern, at most the given seconds.</summary>
        protected void ExpectMatch(string pattern, float seconds = 10)
        {
            for (float t = 0; t < seconds && !Regex.IsMatch(Screen(), pattern); t += 0.2f)
                Run("wait 0.2");
            Assert.Matches(pattern, Screen());
        }
    }

    /// <summary>J7, J8, J10-J12, J16, J18: a room entered from the lobby and a hand at the table, against the servers' stand-in.</summary>
    public class HandJobs : TableJobs
    {
        [Fact]
        public void RoomLevelNeedsCoinsThenOpensTheTableOfFour()
        {
            EnterLobby();
            Run("send Camera/Anchor/RootPanel RoomClick2"); // a guest's 20000 coins are below level 2's 100000
            Assert.Equal("hall", Scene);
            Assert.Contains("您的金币不足，无法进入该房间", Screen("Camera/Dialog_OK(Clone)"));
            Run("send \"Camera/Dialog_OK(Clone)\" DoSure");

            Run("send Camera/Anchor/RootPanel RoomClick1");
            Expect("game");
            Expect("pre_right/name label=\"北风\"");
            string seats = Screen(Root + "/UserHeader");
            Assert.Contains("pre_self/name label=\"" + server.Hall.Find(10001u).Nick + "\"", seats);
            Assert.Contains("pre_left/name label=\"南风\"", seats);
            Assert.Contains("pre_against/name label=\"东风\"", seats);
            Assert.Equal(4, server.Tables.Players(1));
        }

        [Fact]
        public void BaseScoreIsSetAcceptedOrRefusedAndReadyStartsTheHand()
        {
            EnterRoom();
            Expect(Price + "/Score/score1/Label");
            string offer = Screen(Price);
            Assert.Contains("score2/Label label=\"200\"", offer);
            Assert.Contains("time3/Label label=\"30\"", offer);
            Run("send \"" + Price + "\" ScoreChange \"" + Price + "/Score/score2\"");
            Run("send \"" + Price + "\" TimeChange \"" + Price + "/Time/time2\"");
            Run("send \"" + Price + "\" ConfirmScore");
            Run("wait 0.3");
            Assert.Equal("", Screen(Price));
            Assert.Contains("base_score label=\"200枚/番\"", Screen("Camera/Anchor/TopBar"));
            Assert.Matches("m_TimeLabel label=\"1\\d秒\"", Screen("Camera/Anchor/PrepareLeaveTime"));

            // at a table found by changing desk its first seat has set the score: accept it, or refuse and leave
            Run("send Camera/Anchor/ChangeDesk OnClick");
            Expect(Accept + "/Number/Score label=\"100\"");
            Assert.Contains("Number/Time label=\"15\"", Screen(Accept));
            Run("send " + Accept + " Accept");
            Run("wait 0.3");
            Assert.Equal("", Screen(Accept));
            Assert.Contains("base_score label=\"100枚/番\"", Screen("Camera/Anchor/TopBar"));
            Run("wait 2"); // a desk change at most every 2 s
            Run("send Camera/Anchor/ChangeDesk OnClick");
            Expect(Accept + "/Number/Score");
            Run("send " + Accept + " UnAccept");
            Expect("RootPanel/g1/label sprite=");

            Run("send Camera/Anchor/RootPanel RoomClick1");
            Expect("game");
            GetDealt();
            Assert.Contains("DiceAni(Clone)", Screen(Root));
        }

        [Fact]
        public void DealDiceAndSwapThreeTiles()
        {
            server.SwapDelay = 9500;
            EnterRoom();
            GetDealt();
            Assert.Equal(13, Tiles().Count(t => t.Key.Contains("shouzhongPai")));
            Assert.Matches("DiceAni\\(Clone\\) sprite=\"d[1-6]\"", Screen(Root));
            Assert.Contains("remain label=\"剩余牌数：55\"", Screen("Camera/Anchor/TopBar"));
            Assert.Equal(13, Regex.Matches(Screen(Root + "/against_Paiqiang"), "sprite=\"mj_back\"").Count);

            // a tile of another suit after the first is refused; three of one suit bring the confirm button
            var first = Tiles().GroupBy(t => t.Value.Split('-')[0]).First(g => g.Count() >= 3).First();
            var other = Tiles().First(t => t.Value.Split('-')[0] != first.Value.Split('-')[0]);
            Run("send " + first.Key + " OnClick");
            Run("send " + other.Key + " OnClick");
            Run("send " + first.Key + " OnClick");
            Assert.DoesNotContain("ConfirmButton", Screen());

            string[] given = SwapThree();
            Expect("Camera/Change3Cards(Clone)/u_Bottom");
            Assert.Contains("Change3Cards(Clone)/u_Top", Screen());
            ExpectMatch("mj3 sprite=\"[a-z]+-\\d\"", 10); // the heap that came to the player turns to the three tiles received
            string[] got = Regex.Matches(Screen("Camera/Change3Cards(Clone)"), "mj\\d sprite=\"([a-z]+-\\d)\"").Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(3, got.Length);
            List<string> hand = Tiles().Select(t => t.Value).ToList();
            foreach (string t in got)
                Assert.Contains(t, hand);
            Assert.NotEqual(given.OrderBy(t => t), got.OrderBy(t => t));
        }

        [Fact]
        public void DrawAndDiscardByTapOrDrag()
        {
            server.BotDelay = 500;
            EnterRoom();
            GetDealt();
            SwapThree();
            Expect("arrow sprite=\"arrow_down\"", 15);
            Expect(Hand + "/moPai/MJ");
            Assert.Matches("u_Time_Label label=\"1\\d\"", Screen("Camera/Clock(Clone)"));
            string wall = Regex.Match(Screen("Camera/Anchor/TopBar"), "剩余牌数：(\\d+)").Groups[1].Value;
            string drawn = Tiles().Last().Value;

            Run("send " + Hand + "/moPai OnClick");
            Run("send " + Hand + "/moPai OnClick");
            Expect("self_dachu_pai/dachuPai/Sprite sprite=\"" + drawn + "\"");
            Assert.Equal(13, Tiles().Count);
            Expect("arrow sprite=\"arrow_right\"");
            Expect("arrow sprite=\"arrow_down\"", 15);
            Assert.NotEqual(wall, Regex.Match(Screen("Camera/Anchor/TopBar"), "剩余牌数：(\\d+)").Groups[1].Value);

            // drag up 30 px plays the tile pressed
            string tile = Tiles()[0].Value;
            Run("send " + Hand + "/shouzhongPai OnPress true");
            Run("send " + Hand + "/shouzhongPai OnDrag 0,20");
            Assert.DoesNotContain("dachuPai[1]", Screen(Root + "/self_dachu_pai"));
            Run("send " + Hand + "/shouzhongPai OnDrag 0,20");
            Run("send " + Hand + "/shouzhongPai OnPress false");
            Expect("self_dachu_pai/dachuPai[1]/Sprite sprite=\"" + tile + "\"");
        }

        [Fact]
        public void ScoreSheetAndContinueReadiesTheNextHand()
        {
            EnterRoom();
            GetDealt();
            SwapThree();
            PlayToTheEnd();
            Expect(Sheet + "/Text(Clone)[3]/Label_6");
            string sheet = Screen(Sheet);
            Assert.Contains("Label_1 label=\"[ffffff]东风\"", sheet);
            Assert.Contains("Text(Clone)[2]/Label_1 label=\"[ff4800]" + server.Hall.Find(10001u).Nick + "\"", sheet);
            Assert.Matches("Label_5 label=\"\\[ff4800\\](赢|输) -?\\d+ 番\"", sheet);

            Run("send \"" + Sheet + "\" ClickContinue");
            Run("wait 0.3");
            Assert.Equal("", Screen(Sheet));
            Assert.Empty(Tiles());
            Assert.Contains("Camera/Anchor/PrepareButton", Screen());
            Run("send " + Root + " Prepare");
            Expect("Camera/Change3Label(Clone)");
            Assert.Contains("remain label=\"剩余牌数：55\"", Screen("Camera/Anchor/TopBar"));
        }

        [Fact]
        public void LeavingTheTableAsksThenReturnsToTheLobby()
        {
            EnterRoom();
            GetDealt();
            Run("send Camera/Anchor/TopBar LeaveClick Camera/Anchor/TopBar");
            Assert.Contains("牌局正在进行中，确定要离开吗？", Screen("Camera/Dialog(Clone)"));
            Run("send \"Camera/Dialog(Clone)\" DoCancel");
            Run("wait 0.5");
            Assert.Equal("game", Scene);

            Run("send Camera/Anchor/TopBar LeaveClick Camera/Anchor/TopBar");
            Run("send \"Camera/Dialog(Clone)\" DoSure");
            Expect("hall");
            Expect("CoinLabel label=\"");
            Run("wait 0.5");
            Assert.Equal(0, server.Tables.Players(1));
        }
    }
}
