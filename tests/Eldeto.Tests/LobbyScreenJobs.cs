/*
 * Drives the lobby's own screens (profile, password, help, mall and login prize) through the Jobs
 * harness, checking both the printed screen and the server's Account objects. Each class seeds
 * saved prefs in its base constructor, and every test adds the matching account to server.Hall
 * before the start button is tapped, since that tap sends the saved login. Answers is the common
 * step: send a message, wait for a text, check it is in the named dialog, then close that dialog.
 * MallJobs is shared by a desktop and an Android subclass, and its constructor flag picks the
 * platform. Some tests replace the server's handling of one request type with server.On.
 */
using EldetoServer;
using Xunit;

namespace Eldeto.Tests
{
    /// <summary>J24, J25, J29 (and J26's guard): the lobby's own screens for a guest whose name and nickname are still GOLD*.</summary>
    public class LobbyScreenJobs : Jobs
    {
        /// <summary>
        /// Answers uses Ok unless told otherwise. The tests pass Result for the answers that follow
        /// the server's state, such as a taken name or a save.
        /// </summary>
        private const string Ok = "Camera/Dialog_OK(Clone)", Result = "Camera/Dialog_Result(Clone)";
        /// <summary>
        /// Roots of the profile panel and the password panel; every typed input path below is built
        /// under them.
        /// </summary>
        private const string Reg = "Camera/Anchor/Register", Pw = "Camera/Anchor/ModifyPW";

        /// <summary>
        /// The saved login matches the account that EnterLobby adds, and the guest marker makes the
        /// one-tap start log in as that guest.
        /// </summary>
        public LobbyScreenJobs() : base(false, "account=GOLD888", "pw=secret1", "_isGuestAccount=GuestAccount") { }

        /// <summary>
        /// The account must be on the server before the tap. The one-second wait lets the start
        /// screen run before Logo gets the message. The returned Account shows the server-side
        /// effect of later saves.
        /// </summary>
        private Account EnterLobby()
        {
            Account a = server.Hall.AddAccount("GOLD888", "secret1", "GOLD888");
            Run("wait 1");
            Run("send Camera/Anchor/Logo ClickStartGame");
            Expect("hall");
            return a;
        }

        /// <summary>Taps the button on the element, then the dialog must say the text; it is closed with OK.</summary>
        private void Answers(string path, string method, string text, string dialog = Ok)
        {
            Run("send " + path + " " + method);
            // Expect runs frames for up to 10 s, so server replies have time to arrive. The assert
            // after it also checks that the text sits in the given dialog and not elsewhere on the
            // screen.
            Expect(text);
            Assert.Contains(text, Screen(dialog));
            // Closing the dialog matters: Expect searches the whole screen, so a dialog left open
            // would let the next Answers pass on stale text.
            Run("send \"" + dialog + "\" DoSure");
        }

        /// <summary>
        /// Both fields are typed every time, so each check starts from known values. The quotes
        /// carry spaces and the empty nickname through the command.
        /// </summary>
        private void Fill(string login, string nickname)
        {
            Run("type " + Reg + "/u_login \"" + login + "\"");
            Run("type " + Reg + "/u_nickname \"" + nickname + "\"");
        }

        [Fact]
        public void J24_MallSendsTheGuestToHisProfileWhichChecksInputAndSaves()
        {
            Account a = EnterLobby();
            server.Hall.AddAccount("taken1", "x");
            // Recharge opens the mall. The guest's buy of the first item is refused with a dialog
            // whose DoSure leads on to the profile screen.
            Run("send Camera/Anchor/RootPanel Recharge");
            Expect("30万金币");
            Answers("\"Camera/Mall(Clone)\"", "buy \"Camera/Mall(Clone)/main/goods_panel/raw_goods(Clone)[1]/price\"",
                "游客帐号或未修改初始密码的帐号不能购买", "Camera/Dialog_FillInfo(Clone)");
            Expect("RegisterInfo");
            string screen = Screen();
            // The profile starts filled with the guest login, the set-password label, the award
            // line and the nickname editor.
            Assert.Contains("u_login input=\"GOLD888\"", screen);
            Assert.Contains("Label_pw label=\"设置密码\"", screen);
            Assert.Contains("u_Label_award label=\"完善资料即可领取金币奖励！\"", screen);
            Assert.Contains("Nickname_edit", screen);

            // Checks run one per failing input: nothing changed, a 2-character login, a login with
            // a space, an empty nickname, a 1-character nickname, and a changed login with an
            // unchanged nickname.
            Answers(Reg, "ModifyData", "您还没有修改任何资料");
            Fill("ab", "GOLD888");
            Answers(Reg, "ModifyData", "用户名长度应为4-16个字符");
            Fill("wang 01", "GOLD888");
            Answers(Reg, "ModifyData", "用户名只能由汉字、字母、数字和下划线组成");
            Fill("wang01", "");
            Answers(Reg, "ModifyData", "昵称不能为空");
            Fill("wang01", "王");
            Answers(Reg, "ModifyData", "昵称长度应为4-16个字符");
            Fill("wang01", "GOLD888");
            Answers(Reg, "ModifyData", "用户名和昵称需要同时修改");
            // taken1 was added at the start of the test, so only the server can refuse it.
            Fill("taken1", "小王");
            Answers(Reg, "ModifyData", "帐号已存在", Result);
            // Another GOLD-form login is refused by the server, and the assert after it shows the
            // account name did not change.
            Fill("GOLD999", "小王");
            Answers(Reg, "ModifyData", "帐号不能修改", Result);
            Assert.Equal("GOLD888", a.Name);

            Fill("wang01", "小王");
            // The woman checkbox is what turns Sex into 0 and the head picture into female_pic
            // below.
            Run("send " + Reg + "/u_womanCheckbox OnClick");
            Answers(Reg, "ModifyData", "保存成功！", Result);
            Assert.Equal("wang01", a.Name);
            Assert.Equal("小王", a.Nick);
            Assert.Equal(0, a.Sex);
            screen = Screen();
            Assert.Contains("u_login input=\"wang01\"", screen);
            Assert.Contains("headPic sprite=\"female_pic\"", screen);
            // Once saved, the nickname editor and the award line are gone from the profile.
            Assert.DoesNotContain("Nickname_edit", screen);
            Assert.DoesNotContain("u_Label_award", screen);
        }

        [Fact]
        public void J25_GuestSetsThenChangesHisPassword()
        {
            Account a = EnterLobby();
            // This lobby button opens the profile screen directly, without going through the mall.
            Run("send Camera/Anchor/RootPanel ComepleteInfo");
            Expect("RegisterInfo");
            Run("send " + Reg + " DoModifyPW");
            Expect("modifyPwScene");
            // A guest who never set a password sees only the set panel, with no old-password
            // field.
            Assert.Contains(Pw + "/setPanel/SetPW_Input", Screen());
            Assert.DoesNotContain("OldPw_Input", Screen());

            Answers(Pw, "DoModify", "请输入密码");
            // Each pair is an input and the refusal it must get. One of them reuses the login
            // name.
            foreach (string[] bad in new[] { new[] { "new pass", "密码不能包含空格" }, new[] { "GOLD888", "密码不能与用户名相同" },
                new[] { "密码abcdef", "密码不能包含汉字或全角字符" }, new[] { "abc", "密码长度应为6-16位" } })
            {
                Run("type " + Pw + "/setPanel/SetPW_Input \"" + bad[0] + "\"");
                Answers(Pw, "DoModify", bad[1]);
            }
            // This input has no spaces, so it needs no quotes.
            Run("type " + Pw + "/setPanel/SetPW_Input newpass1");
            Answers(Pw, "DoModify", "保存成功！", Result);
            Expect("RegisterInfo");
            // After the first save the password is in the server's account, and the profile label
            // switches from setting to changing.
            Assert.Equal("newpass1", a.Password);
            Assert.Contains("Label_pw label=\"修改密码\"", Screen());

            Run("send " + Reg + " DoModifyPW");
            Expect("modifyPwScene");
            // The second time, the modify panel with old and new fields replaces the set panel.
            Assert.DoesNotContain("SetPW_Input", Screen());
            Run("type " + Pw + "/ModifyPanel/OldPw_Input newpass1");
            Run("type " + Pw + "/ModifyPanel/NewPw_Input newpass1");
            // The new password equal to the old one is refused on the screen, in the Ok dialog.
            Answers(Pw, "DoModify", "新密码不能与原密码相同");
            Run("type " + Pw + "/ModifyPanel/OldPw_Input wrong12");
            Run("type " + Pw + "/ModifyPanel/NewPw_Input newpass2");
            // A wrong old password is refused by the server, and the stored password stays
            // newpass1.
            Answers(Pw, "DoModify", "原密码错误", Result);
            Assert.Equal("newpass1", a.Password);
            // Only the old field is retyped. The new field still holds newpass2 from the earlier
            // attempt, so that is the value saved.
            Run("type " + Pw + "/ModifyPanel/OldPw_Input newpass1");
            Answers(Pw, "DoModify", "保存成功！", Result);
            Expect("RegisterInfo");
            Assert.Equal("newpass2", a.Password);
        }

        [Fact]
        public void J29_HelpTabsAndFeedback()
        {
            EnterLobby();
            const string Help = "Camera/Anchor/Help", Question = Help + "/main/content_question";
            Run("send Camera/Anchor/RootPanel HelpClick");
            Expect("help");
            string screen = Screen();
            // The rule tab opens selected (its sprite ends in _1), with only its content shown.
            Assert.Contains("Top/rule sprite=\"rule_1\"", screen);
            Assert.Contains("main/content_rule", screen);
            Assert.DoesNotContain("content_question", screen);

            // OnTabClick gets the tab's own path as its argument.
            Run("send " + Help + " OnTabClick " + Help + "/Top/about");
            Assert.Contains("版权所有", Screen(Help + "/main/content_about"));
            Run("send " + Help + " OnTabClick " + Help + "/Top/question");
            // After the switch the chosen tab's sprite ends in _1, the others in _2, and only the
            // chosen content stays.
            screen = Screen();
            Assert.Contains("Top/question sprite=\"question_1\"", screen);
            Assert.Contains("Top/rule sprite=\"rule_2\"", screen);
            Assert.DoesNotContain("content_rule", screen);
            Assert.DoesNotContain("content_about", screen);

            Answers(Help, "SendQuestion", "您还没有填写内容！");
            // 501 characters is one over the 500 limit, so the counter reports 1 over (the
            // bracketed parts are colour codes).
            Run("type " + Question + "/Input_1 " + new string('好', 501));
            Expect("已超出[9e3432]1[5d5a5a]字");
            Answers(Help, "SendQuestion", "字数超出了500字，请精简一下吧。");
            Run("type " + Question + "/Input_1 \"牌局太慢了 请加快\"");
            Run("type " + Question + "/Input_2 13800000000");
            // The feedback text is 9 characters (5 + space + 3), and 500 − 9 = 491 left.
            Expect("还可以输入[9e3432]491[5d5a5a]字");
            Answers(Help, "SendQuestion", "感谢您的宝贵意见!");
            // A sent question clears the input field.
            Assert.Contains("Input_1 input=\"\"", Screen(Question));

            Run("send " + Help + " OnBack");
            Expect("hall");
        }
    }

    /// <summary>A registered account whose initial password was changed, in the lobby's mall.</summary>
    public abstract class MallJobs : Jobs
    {
        /// <summary>
        /// Both paths carry their own quotes for send commands. Screen and Expect add quotes
        /// themselves, so callers strip them with Trim('"').
        /// </summary>
        protected const string Mall = "\"Camera/Mall(Clone)\"";
        protected const string Panel = "\"Camera/Anchor/RootPanel/LoginRewards/Handler/RewardsLoginPanel(Clone)\"";

        /// <summary>
        /// The changed-password pref is what lets this account buy, where the guest above is
        /// refused.
        /// </summary>
        protected MallJobs(bool android) : base(android, "account=dave", "pw=secret1", "ModifyInitialPW=hasModify") { }

        protected Account EnterLobbyAndMall()
        {
            // The account starts with 50000 coins, which the mall label and the later draws are
            // checked against.
            Account a = server.Hall.AddAccount("dave", "secret1", "大卫", 1, 50000);
            Run("wait 1");
            Run("send Camera/Anchor/Logo ClickStartGame");
            Expect("hall");
            // The login prize panel must have appeared before the mall is opened. Desktop tests
            // later draw from it.
            Expect(Panel.Trim('"'));
            Run("send Camera/Anchor/RootPanel Recharge");
            Expect("128万金币");
            string mall = Screen(Mall.Trim('"'));
            Assert.Contains("Top/content/money label=\"50000\"", mall);
            Assert.Contains("raw_goods(Clone)[1]/number label=\"30万金币\"", mall);
            Assert.Contains("raw_goods(Clone)[1]/price/hot", mall);
            // The first item is bought. What follows depends on the platform, so each subclass
            // checks it.
            Run("send " + Mall + " buy \"Camera/Mall(Clone)/main/goods_panel/raw_goods(Clone)[1]/price\"");
            return a;
        }
    }

    /// <summary>J26 on a desktop platform and J27.</summary>
    public class MallAndRewardsJobs : MallJobs
    {
        /// <summary>
        /// false selects the desktop platform path.
        /// </summary>
        public MallAndRewardsJobs() : base(false) { }

        [Fact]
        public void J26_DesktopBuyPaysNothingAndTheLobbyStillHearsTheServer()
        {
            Account a = EnterLobbyAndMall();
            Run("wait 3"); // the mall asks for the coins every 2 s after a buy
            // On desktop the buy shows no dialog and leaves the coins unchanged.
            Assert.DoesNotContain("Dialog", Screen());
            Assert.Contains("money label=\"50000\"", Screen(Mall.Trim('"')));
            // Drawing the prize after leaving the mall adds 1500 (50000 → 51500) on screen and in
            // the server account. This shows the lobby still exchanges messages with the server.
            Run("send " + Mall + " OnBack");
            Run("send " + Panel + " OnClickDraw");
            Expect("CoinLabel label=\"51500\"");
            Assert.Equal(51500, a.Coins);
        }

        [Fact]
        public void J27_LoginPrizeIsShownAndDrawn()
        {
            // The mall is not needed here, so the lobby is entered directly and the prize panel is
            // awaited.
            Account a = server.Hall.AddAccount("dave", "secret1", "大卫", 1, 50000);
            Run("wait 1");
            Run("send Camera/Anchor/Logo ClickStartGame");
            Expect("DayList0/DaySprite sprite=\"day_1_cur\"");
            string panel = Screen(Panel.Trim('"'));
            // The panel shows day one's icon, a count sprite on a later day and a waiting icon on
            // the next day.
            Assert.Contains("DayList0/IconSprite sprite=\"anim_icon_1\"", panel);
            Assert.Contains("DayList5/NumSpriteList1 sprite=\"2\"", panel);
            Assert.Contains("DayList1/IconSprite sprite=\"icon_draw_wait\"", panel);
            Run("send " + Panel + " OnClickDraw");
            Expect("CoinLabel label=\"51500\"");
            // Drawing gives 1500 coins and closes the panel.
            Assert.DoesNotContain("RewardsLoginPanel", Screen());
            Assert.Equal(51500, a.Coins);

            // the prize of the day is taken: back in the lobby (5 s after the list came, so it is asked again) no panel comes
            Run("send Camera/Anchor/RootPanel HelpClick");
            // Five seconds in the help screen, then back to the lobby; 2.5 s more covers the
            // renewed request and its reply.
            Expect("help");
            Run("wait 5");
            Run("send Camera/Anchor/Help OnBack");
            Expect("hall");
            Run("wait 2.5");
            Assert.DoesNotContain("RewardsLoginPanel", Screen());
        }

        [Fact]
        public void J27_AListComingAfterTheHandlerGaveUpIsLeftAndTheLobbyAsksAgain()
        {
            Account a = server.Hall.AddAccount("dave", "secret1", "大卫", 1, 50000);
            // Counts the prize-list requests; Interlocked is used because the handler runs off the
            // test thread.
            int asked = 0;
            server.On<Eldeto.Common.WPServer_ReqLoginPriseInfo>((c, m) =>
            {
                if (System.Threading.Interlocked.Increment(ref asked) == 1) // the first answer is 3 s late
                    System.Threading.Tasks.Task.Delay(3000).ContinueWith(t => server.Hall.SendLoginPrize(c, a));
                else
                    server.Hall.SendLoginPrize(c, a);
            });
            Run("wait 1");
            Run("send Camera/Anchor/Logo ClickStartGame");
            Expect("hall");
            // Four seconds is past the 3 s delay, so the late list has arrived and must not open
            // the panel.
            Run("wait 4");
            Assert.DoesNotContain("RewardsLoginPanel", Screen());
            // Returning to the lobby asks again. That second answer is immediate, so the panel
            // appears and exactly two requests were made.
            Run("send Camera/Anchor/RootPanel HelpClick");
            Expect("help");
            Run("send Camera/Anchor/Help OnBack");
            Expect("hall");
            Expect(Panel.Trim('"'));
            Assert.Equal(2, asked);
        }

        [Fact]
        public void J27_AfterASkippedItemTheFirstDrawIsAPlainFetch()
        {
            Account a = server.Hall.AddAccount("dave", "secret1", "大卫", 1, 50000);
            int acks = 0;
            // An item already marked accepted is added to the list the server sends.
            var taken = new Eldeto.Common.SpecialTimeAwardRespUnit { category = 2, atype = 101 };
            taken.Items.Add(new Eldeto.Common.PriseCfgValSpec { iValue = 1000, Accepted = true });
            server.On<Eldeto.Common.WPServer_ReqLoginPriseInfo>((c, m) => server.Hall.SendLoginPrize(c, a, taken));
            // Counts fetch-acknowledge messages from the client.
            server.On<Eldeto.Common.WPServer_FetchPriseAck>((c, m) => System.Threading.Interlocked.Increment(ref acks));
            Run("wait 1");
            Run("send Camera/Anchor/Logo ClickStartGame");
            Expect(Panel.Trim('"'));
            Run("send " + Panel + " OnClickDraw");
            // The draw still pays 1500, yet no acknowledge message was sent.
            Expect("CoinLabel label=\"51500\"");
            Assert.Equal(51500, a.Coins);
            Assert.Equal(0, acks);
        }
    }

    /// <summary>J26 on Android: the pay path goes to the Java side, which answers unpaid.</summary>
    public class AndroidMallJobs : MallJobs
    {
        /// <summary>
        /// true selects the Android pay path.
        /// </summary>
        public AndroidMallJobs() : base(true) { }

        [Fact]
        public void J26_AndroidPayIsAnsweredUnpaid()
        {
            Account a = EnterLobbyAndMall();
            // The unpaid answer shows a pay-failure dialog.
            Expect("支付失败");
            Assert.Contains("支付失败", Screen("Camera/Dialog_OK(Clone)"));
            Run("send \"Camera/Dialog_OK(Clone)\" DoSure");
            // 2.5 s is past the mall's 2 s coin request. The coins stay 50000 on the server and on
            // screen.
            Run("wait 2.5");
            Assert.Equal(50000, a.Coins);
            Assert.Contains("money label=\"50000\"", Screen(Mall.Trim('"')));
        }
    }
}
