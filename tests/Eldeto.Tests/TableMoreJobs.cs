using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Eldeto.Tests
{
    /// <summary>
    /// J9, J13-J15, J19-J23, J28: the table's further jobs. The stand-in's walls are seeded and the player keeps to
    /// one rule (SwapThree; then discard the drawn tile, else the last tile in hand), so a seed replays the same
    /// hand with the same offers.
    /// </summary>
    public class TableMoreJobs : TableJobs
    {
        private const string Panel = Root + "/ButtonPanel(Clone)";

        /// <summary>A table whose wall the seed shuffles: entered, dealt, three tiles swapped, play begun.</summary>
        private void Deal(int seed)
        {
            server.Seed = seed;
            EnterRoom();
            GetDealt();
            SwapThree();
            Expect("Clock(Clone)/arrow", 15);
        }

        private void Tap(string path, int times = 1)
        {
            for (int i = 0; i < times; i++)
                Run("send \"" + path + "\" OnClick");
        }

        /// <summary>
        /// Plays until the button panel offers something (its buttons, e.g. "Peng Gang Pass") or the hand ends
        /// (null). Discards the tile pick chooses from the tiles in hand, by default the rule's (the drawn tile,
        /// else the last).
        /// </summary>
        private string Offer(System.Func<List<KeyValuePair<string, string>>, KeyValuePair<string, string>> pick = null, float seconds = 20)
        {
            for (float t = 0; t < seconds; t += 0.2f)
            {
                string screen = Screen();
                if (screen.Contains(Panel))
                    return string.Join(" ", Regex.Matches(screen, "^" + Regex.Escape(Panel) + "/(\\w+)Button$", RegexOptions.Multiline).Select(m => m.Groups[1].Value));
                if (screen.Contains("Money(Clone)") || screen.Contains(Sheet))
                    return null;
                List<KeyValuePair<string, string>> tiles = Tiles();
                if (screen.Contains("Clock(Clone)/arrow sprite=\"arrow_down\"") && tiles.Count % 3 == 2)
                {
                    // the turn's operate flag comes a frame after the turn
                    Run("wait 0.1");
                    if (Screen(Panel) != "")
                        continue;
                    Tap((pick ?? (l => l[l.Count - 1]))(tiles).Key, 2);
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
        public void FlowerPigComesWithThreeSuitsAndGoesWithTheThird()
        {
            Deal(4);
            Expect("PigAni(Clone) sprite=\"pig_horn\""); // three suits in hand
            Assert.Contains("AniSprite(Clone) sprite=\"wpig_hu\"", Screen(Root));
            string third = Tiles().GroupBy(t => t.Value.Split('-')[0]).OrderBy(g => g.Count()).First().Key;
            // discards the third suit first, passing every offer, to the end of the hand
            for (string offer = Offer(l => l.Where(t => t.Value.StartsWith(third + "-")).DefaultIfEmpty(l[l.Count - 1]).Last()); offer != null; offer = Offer())
                Choose("Pass");
            Assert.DoesNotContain("PigAni", Screen(Root)); // two suits left: the server took the pig away
            // at the end the seat still holding three suits pays every other seat 2 fan
            Expect(Sheet + "/Text(Clone)[3]/Label_2");
            string sheet = Screen(Sheet);
            Assert.Contains("Text(Clone)/Label_2 label=\"[ffffff]花猪-6 番\"", sheet);
            Assert.Contains("Text(Clone)[2]/Label_2 label=\"[ff4800]下叫0 番\"", sheet);
            Assert.Contains("Text(Clone)[2]/Label_5 label=\"[ff4800]赢 2 番\"", sheet);
        }

        [Fact]
        public void PengGangHuAndPassFromTheButtonPanel()
        {
            Deal(504);
            Assert.Equal("Peng Gang Pass", Offer()); // a discarded tiao-3, three in hand
            Choose("Peng");
            Expect(Hand + "/pengPai[2]/Sprite sprite=\"tiao-3_h\"");
            Assert.Equal("Gang Pass", Offer()); // the fourth tiao-3 is in hand
            Choose("Pass");
            Assert.Equal("Gang Pass", Offer()); // four tong-2 with the drawn one, or add tiao-3
            Choose("Gang"); // two kongs: the one wanted is tapped in hand
            Tap(Tiles().First(t => t.Value == "tiao-3").Key); // tiao-3 added to the peng, the drawn tong-2 joins the hand
            // on the kong's frame, before the replacement draw, no drawn tile is left beside the hand
            List<KeyValuePair<string, string>> tiles = FrameShowing("gangPai[3]/Sprite sprite=\"tiao-3\"");
            Assert.DoesNotContain(tiles, t => t.Key == Hand + "/moPai");
            Assert.Equal(4, tiles.Count(t => t.Value == "tong-2"));
            Assert.DoesNotContain("pengPai", Screen(Hand));
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal("Gang Pass", Offer());
                Choose("Pass");
            }
            Assert.Equal("Peng Pass", Offer());
            Choose("Pass");
            Assert.Equal("Gang Pass", Offer()); // the four tong-2 in hand
            Tap(Panel + "/GangButton"); // concealed: three backs
            tiles = FrameShowing("gangPai[7]/Sprite sprite=\"gang_back\"");
            Assert.DoesNotContain(tiles, t => t.Key == Hand + "/moPai");
            Assert.Equal(7, tiles.Count); // 13 less two kongs' three
            Assert.Contains("gangPai[6]/Sprite sprite=\"tong-2\"", Screen(Hand));
            Assert.Equal("Peng Pass", Offer());
            Choose("Peng");
            Assert.Equal("Peng Pass", Offer());
            Choose("Peng");
            Assert.Equal("Hu Pass", Offer());
            Choose("Hu"); // a discarded tiao-7: all pungs (对对胡), 4 fan
            Expect("HuAni(Clone)");
            ExpectMatch("score\\(Clone\\)(\\[\\d\\])?/New Game Object sprite=\"add\"\n.*sprite=\"4\"\n.*sprite=\"0\"\n.*sprite=\"0\"");
            Run("wait 2"); // the score popups rise, fade and go
            Assert.DoesNotContain("score(Clone)", Screen());
        }

        /// <summary>Runs one frame at a time until the hand shows the text; the tiles in hand on that frame.</summary>
        private List<KeyValuePair<string, string>> FrameShowing(string text)
        {
            for (int i = 0; i < 90 && !Screen(Hand).Contains(text); i++)
                Run("wait 0.034");
            Assert.Contains(text, Screen(Hand));
            return Tiles();
        }

        [Fact]
        public void TingHintsThenTheWonTilesList()
        {
            Deal(513);
            Assert.Equal("Peng Gang Pass", Offer()); // a discarded tiao-9, three in hand
            Choose("Gang"); // the kong on a discard
            Expect(Hand + "/gangPai[3]/Sprite sprite=\"tiao-9\"");
            Assert.Equal("Peng Pass", Offer());
            Choose("Peng");
            Assert.Equal("Hu Pass", Offer()); // a discarded tiao-2 wins
            Tap(Root + "/ChaTingButton(Clone)"); // 查听: the tiles it waits on
            Assert.Contains("ChaTingPanel(Clone)/TingPai(Clone)/Sprite sprite=\"tiao-2\"", Screen(Root));
            Tap(Root + "/ChaTingButton(Clone)");
            Assert.DoesNotContain("ChaTingPanel", Screen(Root));
            Choose("Hu");
            ExpectMatch("Background sprite=\"btn_chahu\"");
            Tap(Regex.Match(Screen(Root), "(\\S+)/Background sprite=\"btn_chahu\"").Groups[1].Value); // 查胡
            Expect("HuPaiPanel(Clone)");
            string won = Screen(Root + "/HuPaiPanel(Clone)");
            Assert.Contains("UserHuPai(Clone)[2]/UserName label=\"GOLD10001\"", won);
            Assert.Contains("UserHuPai(Clone)[2]/HuPai(Clone)/Sprite sprite=\"tiao-2\"", won);
            Assert.Contains("UserHuPai(Clone)[2]/HuPai(Clone)/Arrow sprite=\"hu_arrow_right\"", won); // 北风 on the right gave it
            Assert.Contains("UserHuPai(Clone)[2]/HuPai(Clone)/Label label=\"1\"", won); // 平胡, 1 fan
            Assert.DoesNotContain("UserHuPai(Clone)[3]/HuPai", won);
        }

        [Fact]
        public void AutoPlayOnLetsTheServerPlayAndOffGivesTheTurnBack()
        {
            server.BotDelay = 250; // the client keeps up with the table
            Deal(7);
            Run("send Camera/Anchor/TopBar RobotClick Camera/Anchor/TopBar");
            Expect("Camera/Robot(Clone)/self");
            ExpectMatch(Regex.Escape(Root) + "/self_dachu_pai/dachuPai\\[2\\]", 15); // three tiles played for the player
            Assert.DoesNotContain(Panel, Screen());

            Run("send Camera/Anchor/TopBar RobotClick Camera/Anchor/TopBar");
            Assert.DoesNotContain("Robot(Clone)", Screen());
            Run("wait 1"); // a turn the server was already playing ends
            for (int i = 0; i < 50 && !(Screen("Camera/Clock(Clone)").Contains("arrow_down") && Tiles().Count == 14); i++)
                Run("wait 0.2");
            string river = Screen(Root + "/self_dachu_pai");
            Run("wait 1.5");
            Assert.Equal(14, Tiles().Count); // the turn waits for the player
            Tap(Hand + "/moPai", 2);
            ExpectMatch(Regex.Escape(Root) + "/self_dachu_pai/dachuPai\\[" + Regex.Matches(river, "dachuPai(\\[\\d+\\])?/Sprite").Count + "\\]");
        }

        [Fact]
        public void ChatPhraseShowsInABubbleAndASeatAnswers()
        {
            EnterRoom();
            Expect(Price);
            Run("send Camera/Anchor/TopBar ChatClick Camera/Anchor/TopBar");
            Run("wait 0.1");
            Assert.Contains("Text/Label(Clone)[3] label=\"你这牌打得也太好了！\"", Screen("Camera/Chat(Clone)"));
            Run("send Camera/Anchor/TopBar ChatClick Camera/Anchor/TopBar"); // the button toggles the list
            Assert.Equal("", Screen("Camera/Chat(Clone)"));
            Run("send Camera/Anchor/TopBar ChatClick Camera/Anchor/TopBar");
            Run("wait 0.1");
            Run("send \"Camera/Chat(Clone)\" OnChatSelect \"Camera/Chat(Clone)/Text/Label(Clone)[3]\"");
            Assert.Equal("", Screen("Camera/Chat(Clone)"));
            Assert.Contains("Speak(Clone)/pre_self label=\"你这牌打得也太好了！\"", Screen());
            Expect("pre_right label=\"大家好，很高兴见到各位！\""); // 北风, on the right, answers
            Run("wait 3.5");
            Assert.DoesNotContain("Speak(Clone)", Screen()); // bubbles go after three seconds
        }

        [Fact]
        public void TopBarMutesSlidesAndShowsTheClock()
        {
            EnterRoom();
            string bar = "Camera/Anchor/TopBar";
            Run("send " + bar + " SoundClick " + bar + "/button_sound");
            Assert.Contains(bar + "/button_mute", Screen(bar));
            Assert.DoesNotContain(bar + "/button_sound", Screen(bar));
            Run("send " + bar + " SoundClick " + bar + "/button_mute");
            Assert.Contains(bar + "/button_sound", Screen(bar));

            Run("send " + bar + " HideClick " + bar + "/button_get"); // slides the bar down
            Assert.Contains(bar + "/button_push", Screen(bar));
            Assert.DoesNotContain(bar + "/button_get", Screen(bar));
            Run("send " + bar + " HideClick " + bar + "/button_push");
            Assert.Contains(bar + "/button_get", Screen(bar));

            string now = System.DateTime.Now.ToString("HHmm");
            string clock = string.Concat(Regex.Matches(Screen(bar + "/clock"), "sprite=\"(\\d)\"").Select(m => m.Groups[1].Value));
            Assert.True(clock == now || clock == System.DateTime.Now.ToString("HHmm"), clock);
        }

        [Fact]
        public void AnotherPlayersInfoPanelOpensAndCloses()
        {
            EnterRoom();
            string seats = Root + "/UserHeader/";
            Expect(seats + "pre_left/name");
            Tap(seats + "pre_left/head");
            string info = Screen(seats + "pre_left/PanelUserInfo");
            Assert.Contains("UserName label=\"南风\"", info);
            Assert.Contains("Coin label=\"100000\"", info);
            Assert.Contains("Win label=\"胜率：", info);
            Assert.Contains("Sex sprite=\"man\"", info);
            Tap(seats + "pre_against/head"); // one panel at a time
            Assert.Equal("", Screen(seats + "pre_left/PanelUserInfo"));
            Assert.Contains("Sex sprite=\"woman\"", Screen(seats + "pre_against/PanelUserInfo"));
            Tap(seats + "pre_against/head");
            Assert.Equal("", Screen(seats + "pre_against/PanelUserInfo"));
        }

        [Fact]
        public void TreasureBoxCountsDownOpensAndGivesItsPrize()
        {
            EnterLobby();
            EldetoServer.Account me = server.Hall.Find(10001u);
            me.BoxPlayed = EldetoServer.Hall.BoxSeconds - 7; // seven seconds of play to go
            int coins = me.Coins;
            Run("send Camera/Anchor/RootPanel RoomClick1");
            Expect("game");
            GetDealt();
            ExpectMatch("TimeLabel label=\"00:0[1-7]\"");
            Run("send Camera/Anchor/TreasureBox OnBoxClick");
            ExpectMatch("再玩[1-7]秒即可打开宝箱，获得1000金币");
            Expect("BoxSprite sprite=\"game_time_box_open\"", 12);
            Run("send Camera/Anchor/TreasureBox OnBoxClick");
            Expect("恭喜您获得1000金币！");
            Assert.Contains("BoxSprite sprite=\"game_time_box_close\"", Screen("Camera/Anchor/TreasureBox"));
            Assert.Equal(coins + 1000, me.Coins);
        }

        [Fact]
        public void OfflineReentryBringsTheTableBack()
        {
            Deal(7);
            Assert.Equal("Peng Pass", Offer());
            string[] hand = Tiles().Select(t => t.Value).ToArray();
            server.BotDelay = 3000; // the hand goes on slowly while the player is away
            foreach (EldetoServer.Connection c in server.Connections)
                c.Close();
            Expect("网络连接已断开，请重新登录");
            Run("send \"Camera/Dialog_OK(Clone)\" DoSure");
            Expect("StartGame");
            Run("wait 1");
            Run("send Camera/Anchor/Logo ClickStartGame"); // logs in again: the lobby takes him back to his table
            Expect("game", 15);
            server.BotDelay = 50;
            Expect(Hand + "/shouzhongPai[12]");
            Assert.Equal(hand, Tiles().Select(t => t.Value).Take(13).ToArray()); // the server played only drawn tiles for him
            string table = Screen(Root);
            Assert.Contains("UserHeader/game_left/name label=\"南风\"", table);
            foreach (string river in new[] { "self_dachu_pai", "right_dachu_Pai", "against_dachuPai", "left_dachu_pai" })
                Assert.Contains(Root + "/" + river + "/", table);
            ExpectMatch("remain label=\"剩余牌数：\\d+\"");

            // and play goes on: his next drawn tile is his to play
            int played = Regex.Matches(Screen(Root + "/self_dachu_pai"), "/Sprite ").Count;
            Expect("Clock(Clone)/arrow sprite=\"arrow_down\"", 15);
            Expect(Hand + "/moPai/MJ");
            Assert.Equal(14, Tiles().Count);
            Tap(Hand + "/moPai", 2);
            ExpectMatch(Regex.Escape(Root) + "/self_dachu_pai/dachuPai\\[" + played + "\\]");
            Assert.Equal(13, Tiles().Count);
        }

        [Fact]
        public void ChangeDeskSeatsThePlayerAtAnotherTable()
        {
            EnterRoom();
            Expect(Price + "/Score/score1/Label");
            Run("send \"" + Price + "\" ScoreChange \"" + Price + "/Score/score3\"");
            Run("send \"" + Price + "\" ConfirmScore"); // 500 a fan at this table
            Run("send Camera/Anchor/ChangeDesk OnClick");
            Assert.Contains("target sprite=\"change_desk_press\"", Screen("Camera/Anchor/ChangeDesk"));
            Expect(Accept + "/Number/Score label=\"100\""); // the new table's first seat set its score
            Run("send " + Accept + " Accept");
            Expect("base_score label=\"100枚/番\"");
            string seats = Screen(Root + "/UserHeader");
            Assert.Contains("pre_right/name label=\"北风\"", seats);
            Assert.Contains("pre_right/prepared", seats); // the seats there are ready
            Assert.Contains("m_TimeLabel label=\"15秒\"", Screen("Camera/Anchor/PrepareLeaveTime")); // the ready countdown starts again
            Expect("target sprite=\"change_desk\"", 3); // the button comes back after two seconds

            // once a hand is under way the button does nothing
            Run("send " + Root + " Prepare");
            Expect("Camera/Change3Label(Clone)");
            Run("send Camera/Anchor/ChangeDesk OnClick");
            Run("wait 1");
            Assert.Contains("target sprite=\"change_desk\"", Screen("Camera/Anchor/ChangeDesk"));
            Assert.Equal(13, Tiles().Count);
        }
    }
}
