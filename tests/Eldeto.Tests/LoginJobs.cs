/*
 * Login paths from the start screen into the lobby, and lobby basics, through the Jobs harness.
 * LoginJobs uses the default constructor with no saved prefs, so the start button registers a new
 * guest and other paths type their input. LobbyJobs seeds a saved login, so one tap logs in.
 * Verification codes are read back from server.Hall.CheckCode and typed like a user would.
 */
using Xunit;

namespace Eldeto.Tests
{
    /// <summary>J1-J6: from the first screen into the lobby, against the servers' stand-in.</summary>
    public class LoginJobs : Jobs
    {
        /// <summary>
        /// Dialog for checks the screen makes on its own input. Server refusals and notices come in
        /// DialogConnecting instead.
        /// </summary>
        private const string Dialog = "Camera/Dialog_OK(Clone)";

        /// <summary>
        /// The one-second wait lets the start screen run before it gets the first message.
        /// </summary>
        private void StartWith(string method, string path = "Camera/Anchor/Logo")
        {
            Run("wait 1");
            Run("send " + path + " " + method);
        }

        [Fact]
        public void GuestStartRegistersAndReachesTheLobby()
        {
            // With no saved account, the start button registers a guest. Its name starts with
            // GOLD, and the server then holds a user under id 10001.
            StartWith("ClickStartGame");
            Expect("hall");
            Expect("UserName label=\"GOLD");
            Assert.NotNull(server.Hall.Find(10001u));
        }

        [Fact]
        public void AccountLoginChecksInputAndRefusesAWrongPassword()
        {
            server.Hall.AddAccount("alice", "secret", "爱丽丝");
            StartWith("ClickJYLogin");
            Expect("JYLogin");
            // Empty fields are refused at once, without frames, so the dialog can be checked
            // straight after the send.
            Run("send Camera/Anchor/Login DoLoginAction");
            Assert.Contains("请输入帐号", Screen(Dialog));
            Run("send \"" + Dialog + "\" DoSure");
            Run("type Camera/Anchor/Login/u_Login_input alice");
            Run("send Camera/Anchor/Login DoLoginAction");
            Assert.Contains("请输入密码", Screen(Dialog));
            Run("send \"" + Dialog + "\" DoSure");

            // A wrong password is refused by the server. Confirming that dialog returns to the
            // login scene.
            Run("type Camera/Anchor/Login/u_Password_input wrong");
            Run("send Camera/Anchor/Login DoLoginAction");
            Expect("帐号或密码错误");
            Run("send \"Camera/DialogConnecting(Clone)\" DoSure");
            Expect("JYLogin");

            // Both fields are typed again before the correct login.
            Run("type Camera/Anchor/Login/u_Login_input alice");
            Run("type Camera/Anchor/Login/u_Password_input secret");
            Run("send Camera/Anchor/Login DoLoginAction");
            Expect("hall");
            Expect("UserName label=\"爱丽丝\"");
        }

        [Fact]
        public void BoundMobileLoginPassesTheSecurityCheck()
        {
            // The last argument binds a phone number to the account, which sends the login through
            // the verify screen.
            server.Hall.AddAccount("bob", "secret", "鲍勃", 1, 20000, "13800000001");
            StartWith("ClickJYLogin");
            Expect("JYLogin");
            Run("type Camera/Anchor/Login/u_Login_input bob");
            Run("type Camera/Anchor/Login/u_Password_input secret");
            Run("send Camera/Anchor/Login DoLoginAction");
            Expect("已绑定手机");
            Run("send \"Camera/DialogConnecting(Clone)\" DoSure");
            Expect("verify");
            Assert.Contains("label=\"13800000001\"", Screen("Camera/Anchor/Verify"));

            Run("send Camera/Anchor/Verify GetMobileCode");
            Expect("验证码已发送");
            Run("send \"" + Dialog + "\" DoSure");
            // The code is taken from the server and typed into the verify page.
            Run("type Camera/Anchor/Verify/page0/Input_mobile_code " + server.Hall.CheckCode("13800000001"));
            Run("send Camera/Anchor/Verify SubmitMobileCode");
            Expect("hall");
        }

        [Fact]
        public void PhoneLoginRefusesABadNumberThenLogsInWithTheCode()
        {
            // The phone-login button is a child of the logo and takes OnClick.
            StartWith("OnClick", "Camera/Anchor/Logo/PhoneLogin");
            Expect("PhoneNumberLogin");
            // A malformed number is refused by the screen before any request. A well-formed one
            // gets a code from the server.
            Run("type Camera/Anchor/VerifyPhone/phone 2380000000");
            Run("send Camera/Anchor/VerifyPhone clickVeriyCode");
            Assert.Contains("手机号码不符合规则", Screen(Dialog));
            Run("send \"" + Dialog + "\" DoSure");

            Run("type Camera/Anchor/VerifyPhone/phone 13900000002");
            Run("send Camera/Anchor/VerifyPhone clickVeriyCode");
            Expect("获得验证码成功");
            Run("send \"" + Dialog + "\" DoSure");
            Run("type Camera/Anchor/VerifyPhone/verifyCode " + server.Hall.CheckCode("13900000002"));
            Run("send Camera/Anchor/VerifyPhone clickLogin");
            Expect("hall");
        }
    }

    /// <summary>J2/J6/J17/J30: a saved account logs in with one tap; the lobby.</summary>
    public class LobbyJobs : Jobs
    {
        /// <summary>
        /// The saved login matches the account added in EnterLobby.
        /// </summary>
        public LobbyJobs() : base(false, "account=carol", "pw=secret") { }

        private void EnterLobby()
        {
            server.Hall.AddAccount("carol", "secret", "卡罗尔", 2, 123456);
            Run("wait 1");
            Run("send Camera/Anchor/Logo ClickStartGame");
            Expect("hall");
        }

        [Fact]
        public void LobbyShowsNameCoinsOnlineCountAndRoomBoards()
        {
            EnterLobby();
            Expect("CoinLabel label=\"123456\"");
            Expect("RootPanel/g3/label sprite="); // the boards come with the room configuration, after the coins
            string screen = Screen();
            Assert.Contains("UserName label=\"卡罗尔\"", screen);
            Assert.Contains("header sprite=\"female\"", screen);
            // The online count must be four digits starting with 10.
            Assert.Matches("OnlinePlayer label=\"10\\d\\d\"", screen);
            // All three room boards show the empty sprite.
            for (int g = 1; g <= 3; g++)
                Assert.Contains("RootPanel/g" + g + "/label sprite=\"empty\"", screen);
        }

        [Fact]
        public void MuteTogglesAndQuitDialogEndsTheProgram()
        {
            EnterLobby();
            // Each Mute toggles the button sprite between muted and mute.
            Run("send Camera/Anchor/RootPanel Mute");
            Assert.Contains("sprite=\"muted\"", Screen("Camera/Anchor/RootPanel/mute"));
            Run("send Camera/Anchor/RootPanel Mute");
            Assert.Contains("sprite=\"mute\"", Screen("Camera/Anchor/RootPanel/mute"));

            // The lobby's Quit uses the same confirm dialog as the start screen, and confirming
            // ends the program.
            Run("send Camera/Anchor/RootPanel Quit");
            Expect("确定要退出游戏吗");
            Run("send \"Camera/Dialog(Clone)\" DoSure");
            Run("wait 2");
            Assert.True(HasQuit);
        }
    }
}
